/*
 * Runs the splash screen: it fades in from black over 2 seconds, then 4 seconds after the first
 * Update it leaves once for NextLevelName. It goes either through SceneTransitionManager's fade or
 * straight to the scene loader.
 */
using UnityEngine;

public class SplashSceneController : MonoBehaviour
{
	public string NextLevelName = "IntroScene";
	
	// Use this for initialization
	void Start ()
	{
		Camera.main.transparencySortMode = TransparencySortMode.Perspective;
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		
		//minimal fade in just in case
		CameraFade.StartAlphaFade( Color.black, true, 2, 0, null);
	}
	
	float fadeOutTime = 4;
	
	bool hasFaded = false;
	bool isRunning = false;
	float startTime;
	
	public bool fadeOut = true;
	// Update is called once per frame
	void Update () 
	{
		if (!isRunning)
		{
			isRunning = true;
			// The clock starts on the first Update rather than in Start, and the time spent in
			// between is not counted.
			startTime = Time.time;
		}
		
		
		if (!hasFaded && (Time.time - startTime) > fadeOutTime)
		{
			// hasFaded makes sure the transition is requested only once.
			hasFaded = true;
			
			if (fadeOut)
			{
				// The activity indicator is started only on the faded path.
				Handheld.StartActivityIndicator();
				SceneTransitionManager.StartFadeToNextScreen (NextLevelName);
			}
			else
			{
				LoadWithIndicator.Load(NextLevelName);
			}
		}
	}
}
