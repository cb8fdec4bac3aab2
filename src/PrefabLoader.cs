/*
 * Keeps one instance of a prefab from Resources: Awake loads it, and Reload instantiates a new one
 * before destroying the old, optionally copying the old one's position and rotation.
 */
using UnityEngine;

public class PrefabLoader : MonoBehaviour {
	public GameObject prefabInstance { get; private set; }

	public string resourcesPath;
	public string defaultPrefabName;
	
	public bool randomize;

	protected virtual void Awake () {
		Reload(false, false);
	}
	
	public virtual void Reload(bool transferPosition = false, bool transferEulers = false) {
		GameObject prefab;
		
		if (randomize)
		{
			GameObject[] prefabs = Resources.LoadAll<GameObject>(resourcesPath);
			// The int overload of Range excludes its maximum, so any index from 0 to Length-1 can
			// be picked; an empty folder gives null.
			prefab = prefabs.Length > 0 ? prefabs[UnityEngine.Random.Range(0, prefabs.Length)] : null;
			if (!prefab) {
				Debug.LogError("PrefabLoader: load random object failed");
				return;
			}
		}else
		{
			prefab = PrefabSelection.Load(resourcesPath, defaultPrefabName);
			if(!prefab) {
				Debug.LogError("PrefabLoader: could not load "+resourcesPath+":"+defaultPrefabName);
				return;
			}
		}
		GameObject newInstance = Instantiate(prefab) as GameObject;
		if (!newInstance) {
			Debug.LogError("PrefabLoader: could not instantiate "+resourcesPath+":"+defaultPrefabName);
			return;
		}
		// Only a replacement copies the old transform; any failure above returned early and left
		// the old instance in place.
		if (prefabInstance) {
			if (transferPosition)
			{
				newInstance.transform.position = prefabInstance.transform.position;
			}
			if (transferEulers)
			{
				newInstance.transform.eulerAngles = prefabInstance.transform.eulerAngles;
			}
			Destroy(prefabInstance);
		}
		prefabInstance = newInstance;
	}
}
