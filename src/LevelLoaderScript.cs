using UnityEngine;

/// <summary>
/// Routes the doctor half: it fills GameProperties for the patient and loads the map, the
/// patient's treatment scene and then the X-ray scene.
/// </summary>
public class LevelLoaderScript {

	public static readonly LevelLoaderScript instance = new LevelLoaderScript();

	public static bool isCharacterLoaded = false;

	public GameObject character;

	public static void SetProcedureData(bool isBoy, bool isFever, bool isArm) {
		GameProperties.characterName = isBoy ? "Boy" : "Girl";
		GameProperties.currentProcedure = isFever ? "Fever" : "Splinters";
		GameProperties.nextProcedure = isArm ? "Arm" : "Leg";
		GameProperties.bandAidsRemoved = 0;
		// A fever treatment sets this to skip the fracture; a new patient starts without it,
		// and gets a new look when it is first shown.
		PlayerPrefs.SetInt("SkipXray", 0);
		isCharacterLoaded = false;
	}

	/// <summary>
	/// Levels 1 to 8 give each of the eight patients once: boy or girl, fever or wound, arm or leg.
	/// </summary>
	public static void SetLevelData(int level) {
		int i = level - 1;
		SetProcedureData((i & 1) == 0, (i & 2) == 0, (i & 4) == 0);
	}

	public static void LoadMapScene(bool isForward) {
		MapManager.isForward = isForward;
		SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
	}

	public void LoadCharecter() {
		character = Object.Instantiate(Resources.Load(GameProperties.IsGirl ? "Girl" : "Boy")) as GameObject;
	}

	/// <summary>
	/// Loads the treatment scene, or the X-ray scene when the treatment scene is already loaded.
	/// </summary>
	public void LoadProcedureLevel() {
		string sceneName = GameProperties.currentProcedure == "Fever" ? "FeverScene" : "ProcedureScene";
		if (Application.loadedLevelName == sceneName) {
			sceneName = "XrayScene";
		}
		SceneTransitionManager.StartFadeToNextScreen(sceneName, false);
	}
}
