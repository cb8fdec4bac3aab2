/*
 * Plays a list of cameras one after another, each for its own duration, with optional black fades
 * at the start and end of each scene. Start hides every camera and activates the first, so
 * sceneArray needs at least one entry. Update measures time since the current scene began, starts
 * the fade-out once per scene, and on expiry advances currentScene, either switching cameras or
 * loading the configured level after the last scene.
 */
using UnityEngine;

public class CinematicController : MonoBehaviour {

	[System.Serializable]
	public class CinematicScene{
		public GameObject camera;
		public float sceneDuration;
		public float fadeInDuration;
		public float fadeOutDuration;

	}

	public CinematicScene[] sceneArray;
	public string LevelNameToLoadOnFinish;

	int currentScene ;
	float sceneStartTime;
	bool hasFadedOut = false;

	// Use this for initialization
	void Start () {
		for(int i = 0; i < sceneArray.Length; i++){
			sceneArray[i].camera.SetActive(false);
		}
		ActivateCamera(0);
	}

	void ActivateCamera(int i){
		sceneArray[i].camera.SetActive(true);
		sceneStartTime = Time.time;
		// DontRequireReceiver lets cameras with no StartCinematic handler be used.
		sceneArray[i].camera.SendMessage("StartCinematic", SendMessageOptions.DontRequireReceiver);
		currentScene = i;
		if(sceneArray[i].fadeInDuration != 0)
			CameraFade.StartAlphaFade( Color.black, true, sceneArray[i].fadeInDuration, -1, null );

		// Cleared here so each new scene can trigger its own fade-out once.
		hasFadedOut = false;
	}

	void DeactivateCamera(int i){
		sceneArray[i].camera.SendMessage("EndCinematic", SendMessageOptions.DontRequireReceiver);
		sceneArray[i].camera.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
			// After the last scene currentScene stays equal to the array length, so this stops
			// indexing past the end and loading the level again every frame.
			if(currentScene == sceneArray.Length)
				return;
			
			float timeInScene = Time.time - sceneStartTime;
			// With sceneDuration 10 and fadeOutDuration 2, the fade-out starts once timeInScene
			// passes 8.
			if(sceneArray[currentScene].fadeOutDuration != 0 && timeInScene > ( sceneArray[currentScene].sceneDuration - sceneArray[currentScene].fadeOutDuration ) && hasFadedOut == false ) {
				hasFadedOut = true;
				CameraFade.StartAlphaFade( Color.black, false, sceneArray[currentScene].fadeOutDuration * 2.1f, -1, null );
			}

			if(timeInScene >= sceneArray[currentScene].sceneDuration){
				currentScene ++;
				if(currentScene == sceneArray.Length) {
					if(LevelNameToLoadOnFinish != string.Empty)
						LoadWithIndicator.Load(LevelNameToLoadOnFinish);

				} else {

					//ChangeCamera
					for(int i = 0; i < sceneArray.Length; i++){
						if(i == currentScene) {
							ActivateCamera(i);
						}else if(sceneArray[i].camera.activeInHierarchy ) {
							DeactivateCamera(i);
						}
					}
				}
			}
	}
}
