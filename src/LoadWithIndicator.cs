using UnityEngine;
using System.Collections;

public class LoadWithIndicator : MonoBehaviour {
	static LoadWithIndicator instance;
	
	public static void Load( string levelName ) {
		
		if (instance==null) {
			GameObject tmpGameObject = new GameObject();
			tmpGameObject.name = "LoadWithIndicatorInstance";
			tmpGameObject.AddComponent<LoadWithIndicator>();
			
			instance = tmpGameObject.GetComponent<LoadWithIndicator>();
			DontDestroyOnLoad(tmpGameObject);
		}
		instance.StartCoroutine( LoadThread(levelName) );
	}
	
	static IEnumerator LoadThread( string levelName ) {
		#if UNITY_ANDROID || UNITY_IPHONE
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		#endif

		yield return new WaitForSeconds(0.01f);
		
		Application.LoadLevel( levelName );
	}
	
	void OnLevelWasLoaded(int level) {
		#if UNITY_ANDROID || UNITY_IPHONE
		Handheld.StopActivityIndicator();
		#endif
	}
}
