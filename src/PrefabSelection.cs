/*
 * Saves a chosen prefab name per resource path in PlayerPrefs and loads that prefab from
 * Resources, falling back to a default name.
 */
using UnityEngine;

public class PrefabSelection : MonoBehaviour {
	public static string GetSelectedPrefabName(string path, string defaultName) {
		string selectedPrefabName = PlayerPrefs.GetString(path);
		if (selectedPrefabName == string.Empty) {
			return defaultName;
		}else
		{
			return selectedPrefabName;
		}
	}
	
	public static GameObject Load(string path, string defaultName) {
		string selectedPrefabName = PlayerPrefs.GetString(path);
		
		// The resource path is the key followed directly by the saved name. For example, path
		// "Cars/" with saved "Red" loads "Cars/Red".
		GameObject prefab = Resources.Load(path + selectedPrefabName) as GameObject;
		
		// When the selection is not found, the default is tried. Null is returned if that fails
		// too.
		if (prefab == null) {
			Debug.Log("PrefabSelection: Load() resource not found '" + path + selectedPrefabName + "'.  Loading default...");
			prefab = Resources.Load(path + defaultName) as GameObject;
			if (prefab == null) {
				Debug.LogError("PrefabSelection: Load() unable to load default resource '" + path + defaultName + "'");
			}
		}
		
		return prefab;
	}
	
	public static void Save(string path, string name) {
		PlayerPrefs.SetString(path, name);
	}
}
