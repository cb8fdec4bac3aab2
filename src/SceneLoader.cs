/*
 * Makes sure a list of prefab-based objects exists in the scene, reusing copies already present or
 * kept from earlier scenes before creating new ones. A SceneLoader runs its list all at once in
 * Awake, in Start or on the second Update, according to loadType. With OnDemand, callers instead
 * step through the list with LoadNextObject and can show nextLoadObjectName as progress. Objects
 * that persist across scenes go into a static list shared by every SceneLoader, so a later scene
 * can find them by name even while they are inactive.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One entry in the load list. If prefab is empty, it is filled by loading resourcePath +
/// resourceName from Resources. instance holds whatever copy was found or created.
/// </summary>
[System.Serializable]
public class ScenePrefab
{
	public GameObject prefab = null;
	public string resourceName = string.Empty;
	public string resourcePath = string.Empty;
	public bool persistAcrossScenes = true;
	public bool isActiveOnSceneStart = true;
	public Transform targetTransform = null;
	public GameObject instance = null;
	public Transform parent = null;
}

public class SceneLoader : MonoBehaviour
{
	public ScenePrefab[] prefabList = null;
	/// <summary>
	/// Static, so it outlives scenes and is shared by all loaders. It is created on first use in
	/// InitializePrefab.
	/// </summary>
	public static List<GameObject> permanentObjectList { get; private set; }
	/// <summary>
	/// Position of the next entry for LoadNextObject. Both Awake and Start reset it to 0, and
	/// LoadAllObjects never advances it.
	/// </summary>
	public int loadIndex { get; private set; }
	
	public enum LoadType {Awake, Start, Update, OnDemand}
	public LoadType loadType = LoadType.Start;
	private int frameCount = 0;
	
	void Awake ()
	{
		loadIndex = 0;
		if (loadType == LoadType.Awake)
		{
			LoadAllObjects();
		}
	}
	
	void Start ()
	{
		loadIndex = 0;
		if (loadType == LoadType.Start)
		{
			LoadAllObjects();
		}
	}
	
	void Update ()
	{
		// frameCount is 0 on the first Update, so the Update load type runs once, on the second
		// frame.
		if (loadType == LoadType.Update && frameCount == 1)
		{
			LoadAllObjects();
		}
		frameCount++;
	}
	
	/// <summary>
	/// Name of the entry LoadNextObject will handle next, or an empty string once the list is used
	/// up. It uses the prefab's name if one is set, otherwise resourceName, which is the same rule
	/// InitializePrefab uses for its search.
	/// </summary>
	public string nextLoadObjectName
	{
		get
		{
			if (loadIndex < prefabList.Length)
			{
				if (prefabList[loadIndex].prefab)
				{
					return prefabList[loadIndex].prefab.name;
				}
				else
				{
					return prefabList[loadIndex].resourceName;
				}
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Initializes one entry per call and returns false only when loadIndex has passed the end of
	/// the list.
	/// </summary>
	public bool LoadNextObject ()
	{
		if (loadIndex >= prefabList.Length)
		{
			//all out of objects to load
			return false;
		}
		else
		{
			InitializePrefab(prefabList[loadIndex]);
			
			loadIndex++;
			
			return true;
		}
	}
	
	public void LoadAllObjects ()
	{
		foreach (ScenePrefab scenePrefab in prefabList)
		{
			InitializePrefab(scenePrefab);
		}
	}
	
	void InitializePrefab( ScenePrefab scenePrefab )
	{
		if (permanentObjectList == null)
		{
			permanentObjectList = new List<GameObject>();
		}
		//try to find a prefab because it's faster by name
		string prefabName = scenePrefab.resourceName;
		if (scenePrefab.prefab)
		{
			prefabName = scenePrefab.prefab.name;
		}
		// GameObject.Find only sees active objects, so inactive persistent copies are looked for
		// in permanentObjectList below.
		GameObject activeGameObject = GameObject.Find(prefabName);
		// Logged only when the entry already points at one object and the name search finds a
		// different one. The found object then takes its place.
		if (activeGameObject && scenePrefab.instance && activeGameObject != scenePrefab.instance)
		{
			Debug.LogError("SceneLoader - InitializePrefab found DUPLICATE instances: " + activeGameObject.name + " " +  activeGameObject.GetInstanceID() + " | " + scenePrefab.instance.name + " " + scenePrefab.instance.GetInstanceID());
		}
		if (activeGameObject)
		{
			scenePrefab.instance = activeGameObject;
			Debug.Log("SceneLoader: found existing active object '" + activeGameObject.name + "'");
		}
		else
		{
			//look in the permanent object list
			foreach (GameObject permanentGameObject in permanentObjectList)
			{
				// Every match is assigned, so if several objects share the name, the last one in
				// the list wins.
				if (permanentGameObject.name == prefabName)
				{
					scenePrefab.instance = permanentGameObject;
					Debug.Log("SceneLoader: found existing inactive object '" + permanentGameObject.name + "'");
				}
			}
		}
		
		if (scenePrefab.instance == null)
		{
			//prefab could not be found by name. instantiate it
			if (scenePrefab.prefab == null)
			{
				// For example, resourcePath "Prefabs/" and resourceName "HUD" load Resources path
				// "Prefabs/HUD". The path is joined with no separator added, so it must end with
				// its own slash.
				scenePrefab.prefab = Resources.Load(scenePrefab.resourcePath + scenePrefab.resourceName) as GameObject;
			}
			
			if (scenePrefab.prefab)
			{
				scenePrefab.instance = Instantiate(scenePrefab.prefab) as GameObject;
			}
			else
			{
				Debug.LogError("SceneLoader: Unable to load '" + scenePrefab.resourcePath + scenePrefab.resourceName + "'");
				return;
			}
			
			if (scenePrefab.instance == null)
			{
				Debug.LogError("Scene Loader could nopt instantiate "+scenePrefab);
			}
			
			// Strips the "(Clone)" suffix that Instantiate adds, so that searches by name find
			// this copy in later scenes.
			scenePrefab.instance.name = scenePrefab.instance.name.Replace ("(Clone)", string.Empty);
		}
		
		if (scenePrefab.parent)
		{
			scenePrefab.instance.transform.parent = scenePrefab.parent;
		}
		
		if (scenePrefab.persistAcrossScenes)
		{
			// Applied to the root, because DontDestroyOnLoad only works on root objects. An
			// instance given a parent keeps that whole hierarchy alive.
			DontDestroyOnLoad(scenePrefab.instance.transform.root.gameObject);
			//add instance to the permanent object list so it can be found again
			if (!permanentObjectList.Contains(scenePrefab.instance))
			{
				permanentObjectList.Add (scenePrefab.instance);
			}
		}
		
		// Runs for found and newly created objects alike, so every load resets the active state
		// and, below, the position, scale and rotation.
		scenePrefab.instance.SetActive(scenePrefab.isActiveOnSceneStart);
		if (scenePrefab.targetTransform)
		{
			scenePrefab.instance.transform.position = scenePrefab.targetTransform.position;
			scenePrefab.instance.transform.localScale = scenePrefab.targetTransform.localScale;
			scenePrefab.instance.transform.rotation = scenePrefab.targetTransform.rotation;
		}
	}
}
