/*
 * Manages scene changes as one object that outlives scenes: it fades out, loads the next scene
 * behind an optional overlay, and fades the new scene in. Static fields hold the instance, the
 * init flag and a transition counter, so the state carries across scenes. In the free edition
 * every fourth transition is sent to "AdScene", and the real destination is saved in PlayerPrefs
 * under postAdSceneKey. Callers use the static StartFadeToNextScreen, which creates a manager if
 * none exists yet.
 */
using UnityEngine;
using System.Collections;

public class SceneTransitionManager : MonoBehaviour
{
	public float fadeInTime = 1.0f;
	public float fadeOutTime = 1.0f;
	public Color fadeInColor = Color.black;
	public Color fadeOutColor = Color.black;
	
	public const string postAdSceneKey = "PostAdScene";
	
	/// <summary>
	/// With the default of 4, the 4th, 8th, 12th and later transitions go to the ad scene.
	/// </summary>
	public static int transitionsPerAd = 4;
	
	static SceneTransitionManager instance = null;
	
	public GameObject loadingOverlayPrefab;
	public GameObject loadingOverlayObject;
	
	bool isSceneLoading = false;
	
	static bool hasInitialized = false;
	
	bool needsFadeIn = false;
	bool hasUpdated = false;
	
	static int transitionsCount = 0;
	
	void Start ()
	{		
		// A manager placed in a later scene only passes its fade settings to the surviving
		// instance and then destroys itself.
		if (instance != null && instance != this)
		{
			//allow the inspector settings to change, or the editor will be stale
			instance.fadeInTime = this.fadeInTime;
			instance.fadeInColor = this.fadeInColor;
			instance.fadeOutTime = this.fadeOutTime;
			instance.fadeOutColor = this.fadeOutColor;
			
			Destroy(gameObject);
		}
		else 
		{
			Init();
		}
	}
	
	public void Init()
	{
		// The static guard makes repeat calls from Start, OnLevelWasLoaded and
		// StartFadeToNextScreen do nothing after the first.
		if (hasInitialized)
			return;
		
		instance = this;
		hasInitialized = true;
		
		DontDestroyOnLoad(instance.gameObject);
				
		if (loadingOverlayPrefab && instance.loadingOverlayObject == null)
		{
			instance.loadingOverlayObject = Instantiate(instance.loadingOverlayPrefab) as GameObject;
			DontDestroyOnLoad(instance.loadingOverlayObject.gameObject);
			instance.loadingOverlayObject.SetActive(false);
		}
	}
	
	void OnLevelWasLoaded (int level)
	{
		//in case the manager has not been started yet
		Init();
		
		// Only sets a flag here; Update starts the fade-in once a scene is active whose name does
		// not contain "load".
		needsFadeIn = true;
		
		if (loadingOverlayObject)
		{
			loadingOverlayObject.SetActive(false);
		}
		
		isSceneLoading = false;
	}
	
	void Update()
	{
		// Both branches do the same fade-in. Any scene with "load" in its name, in any letter
		// case, waits without a fade-in until the real scene arrives.
		if (!hasUpdated && needsFadeIn && !Application.loadedLevelName.ToLower().Contains ("load"))
		{
			hasUpdated = true;
			
			CameraFade.StartAlphaFade( fadeInColor, true, fadeInTime, -1, null);
			needsFadeIn = false;
		}
		else if (needsFadeIn && !Application.loadedLevelName.ToLower().Contains ("load"))
		{
			needsFadeIn = false;
			
			CameraFade.StartAlphaFade( fadeInColor, true, fadeInTime, -1, null);
		}
	}
		
	IEnumerator LoadNextLevel(string sceneName)
	{
		if (loadingOverlayObject)
		{
			loadingOverlayObject.SetActive(true);
			
			// The short wait lets the overlay show before the faded screen is cleared at once,
			// using a duration of 0.
			yield return new WaitForSeconds(.1f);

			CameraFade.StartAlphaFade( Color.clear, true, 0f, -1, null);
		}
		
		LoadWithIndicator.Load(sceneName);
	}
	
	public static void StartFadeToNextScreen( string sceneName, bool forceSkipAdScene = false )
	{
		if (instance == null)
		{
			Debug.Log ("SceneTransitionManager not found.   Creating default instance.");
			
			GameObject gameObject = new GameObject();
			
			gameObject.AddComponent<SceneTransitionManager>();
			
			SceneTransitionManager newInstance = gameObject.GetComponent<SceneTransitionManager>();
			
			newInstance.Init();
		}
		
		// Requests made while a load is running are dropped, and the flag clears only in
		// OnLevelWasLoaded. transitionsCount counts only the requests that are accepted.
		if (!instance.isSceneLoading)
		{
			instance.isSceneLoading = true;
			
			transitionsCount++;
			
			if (!forceSkipAdScene && FreeVsPaidManager.isFreeVersion && (transitionsCount % transitionsPerAd) == 0)
			{
				PlayerPrefs.SetString(postAdSceneKey, sceneName);
				
				CameraFade.StartAlphaFade(instance.fadeOutColor, false, instance.fadeOutTime, 0, () => { instance.StartCoroutine( instance.LoadNextLevel( "AdScene" ) ); } );
			}
			else
			{	
				CameraFade.StartAlphaFade(instance.fadeOutColor, false, instance.fadeOutTime, 0, () => { instance.StartCoroutine( instance.LoadNextLevel( sceneName ) ); } );
			}
		}
	}
}
