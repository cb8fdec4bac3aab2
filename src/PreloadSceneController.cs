using UnityEngine;
using System;
using System.Collections;

public class PreloadSceneController : MonoBehaviour {
	public string nextLevelName = "TitleScene";
	private SceneLoader sceneLoader;
	private TextMesh loadingText;
	private TextMesh loadingItemText;
	private TextMesh loadingDetailsText;
	private float startTime = -1;
	
	private string loadPhase = "Starting loader";
	
	private bool hasLoaded;
	private int frameCount;
	
	private float lastTimeStamp;
	private float lastDelta;
	void FixedUpdate()
	{
		if (loadingDetailsText)
		{
			loadingDetailsText.text = loadPhase + "\n" + GetLoadTimeString();
		}
		if (loadingItemText && sceneLoader && sceneLoader.loadIndex < sceneLoader.prefabList.Length)
		{
			loadingItemText.text = "[" + (sceneLoader.loadIndex+1) + "/" + sceneLoader.prefabList.Length + "] " + sceneLoader.nextLoadObjectName;
		}
		if (!hasLoaded && frameCount>0)
		{
			hasLoaded = true;
			StartCoroutine(LoadCoroutine());
		}
		frameCount++;
	}
	
	private string GetLoadTimeString()
	{
		if (startTime==-1)
		{
			// first frame -- save for later.
			startTime = totalSeconds;
		}
		string durationString = (totalSeconds-startTime).ToString("N2");
		string lastDeltaString = lastDelta.ToString("N2");
		return durationString + " - " + lastDeltaString;
	}
	
	private float totalSeconds {
		get {
			return Time.realtimeSinceStartup;
		}
	}
	
	private void SetDeltaTime()
	{
		float tempTime = totalSeconds;
		float deltaTime = tempTime-lastTimeStamp;
		lastTimeStamp = tempTime;
		lastDelta = deltaTime;
	}
	
	private IEnumerator UpdateLoadPhaseCoroutine(string phaseText) {
		SetDeltaTime();
		loadPhase = phaseText;
		Debug.Log("PreloadSceneController - " + loadPhase + " - " + (totalSeconds - startTime).ToString("N2") + " - " + lastDelta.ToString("N2"));
		yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(0.025f);
		yield return new WaitForEndOfFrame();
	}
	
	private IEnumerator LoadCoroutine() {
		yield return new WaitForEndOfFrame();
		SetDeltaTime();
		SetDeltaTime();
		
		if (loadingDetailsText==null)
		{
			GameObject foundObject = GameObject.Find("LoadingDetailsText");
			if (foundObject)
			{
				loadingDetailsText = foundObject.GetComponent<TextMesh>();
			}else
			{
				Debug.LogError("PreloadSceneController: Missing loasing details text!");
			}
		}
		
		yield return StartCoroutine(UpdateLoadPhaseCoroutine("Initializing scene loader"));
		if (sceneLoader==null) {
			sceneLoader = FindObjectOfType(typeof(SceneLoader)) as SceneLoader;
		}
		yield return new WaitForSeconds(0.2f);
		
		yield return StartCoroutine(UpdateLoadPhaseCoroutine("Initializing loading item text"));
		if (loadingItemText==null)
		{
			GameObject foundObject = GameObject.Find("LoadingItemText");
			if (foundObject)
			{
				loadingItemText = foundObject.GetComponent<TextMesh>();
			}else
			{
				Debug.LogError("PreloadSceneController: Missing loasing details text!");
			}
		}
		bool hasMoreObjects = true;
		while (sceneLoader && hasMoreObjects) {
			yield return StartCoroutine(UpdateLoadPhaseCoroutine("Preload resource"));
			#if UNITY_IPHONE || UNITY_ANDROID
			// show iPhone OS style loading indicator
			Handheld.StartActivityIndicator();
			#endif
			
			hasMoreObjects = sceneLoader.LoadNextObject();
			#if UNITY_IPHONE || UNITY_ANDROID
			Handheld.StopActivityIndicator();
			#endif

		}
		
		yield return StartCoroutine(UpdateLoadPhaseCoroutine("Complete!"));
		SceneTransitionManager.StartFadeToNextScreen(nextLevelName, false);
	}
}
