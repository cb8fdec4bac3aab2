/*
 * Keeps one persistent object that records the current and previous scene names; Escape quits on
 * the first scene it saw and otherwise reloads the previous one.
 */
using UnityEngine;

public class BackButtonSingleton : MonoBehaviour {

	private static string lastLevelName;

	private static string currentLevelName;

	private static string titleLevelName;

	private static BackButtonSingleton instance = null;
	public static BackButtonSingleton Instance { 
		get { return instance; }
	}

	void Awake(){
		// A later copy destroys itself, so only the first instance and its title scene survive.
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		currentLevelName = titleLevelName = Application.loadedLevelName;
		
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void OnLevelWasLoaded(int level){
		// The previous name is recorded only once a current one is known.
		if(currentLevelName != string.Empty){
			lastLevelName = currentLevelName;
		}
		currentLevelName = Application.loadedLevelName;
	}
	
	void Update () {	
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			if(Application.loadedLevelName == titleLevelName)
		    Application.Quit();
			else
			LoadWithIndicator.Load(lastLevelName);
		}
	}
}
