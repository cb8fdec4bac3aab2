using UnityEngine;

public class FreeVsPaidStorageAsset : MonoBehaviour {
	
	const string resourceName = "FreeVsPaidSettings";
	const string assetPath = @"Assets/Resources/FreeVsPaidSettings.prefab";
	
	// The load function for this asset
	public static FreeVsPaidStorageAsset Load() {
		FreeVsPaidStorageAsset retVal = null;
		
		GameObject prefab = Resources.Load( resourceName ) as GameObject;
		if (prefab!=null) {
			GameObject instance = Instantiate(prefab) as GameObject;
			retVal = instance.GetComponent<FreeVsPaidStorageAsset>();
		}
		
		if (retVal == null) {
			Debug.Log( "Free Vs Paid storage not found.  Creating new..." );
			GameObject instance = new GameObject();
			instance.name = "FreeVsPaidStorageAsset";
			retVal = instance.AddComponent<FreeVsPaidStorageAsset>();
		}
		
		return retVal;
	}
	
	public static void Save( FreeVsPaidStorageAsset settings ) {
#if UNITY_EDITOR
		bool isPrefab = false;
		#pragma warning disable 219
		GameObject prefab = UnityEditor.PrefabUtility.CreatePrefab(assetPath , settings.gameObject );
		#pragma warning restore 219
		if (isPrefab) {
			settings.gameObject.tag = "EditorOnly";
		}
		UnityEditor.PrefabUtility.ReplacePrefab(settings.gameObject, prefab );
#endif
	}
	
	
	public bool isFreeVersion = false;
	public string freeAppendString = "Free";
}
