/*
 * Creates a single manager on first access to decide whether the game runs as the free edition; a
 * stored purchase flag in PlayerPrefs takes priority, and otherwise the edition is read from a
 * settings prefab that is loaded and then destroyed.
 */
using UnityEngine;

public class FreeVsPaidManager : MonoBehaviour {
	const string unlockPrefsKey = "IsUnlockedViaIAP";
	
	static FreeVsPaidManager _instance;
	
	static FreeVsPaidManager instance {
		get {
			if (_instance == null)
				CreateInstance();
			return _instance;
		}
	}
	
	bool _isFreeVersion;
	public static bool isFreeVersion {
		get {
			return instance._isFreeVersion;	
		}
	}
	
	static void CreateInstance() {
		GameObject thisGameObject = new GameObject();
		thisGameObject.name = "FreeVsPaidManager";
		FreeVsPaidManager mgr = thisGameObject.AddComponent<FreeVsPaidManager>();
		mgr.Init();
	}
	
	void Init() {
		_instance = this;
		RefreshFreeVsPaidState();
	}
	
	void RefreshFreeVsPaidState() {
		// GetInt returns 0 when the key is absent, so only a stored 1 counts as unlocked.
		bool prefsValue = PlayerPrefs.GetInt( unlockPrefsKey ) == 1;
		if (prefsValue) {
			_isFreeVersion = false;
		} else {
			FreeVsPaidStorageAsset asset = FreeVsPaidStorageAsset.Load();
			_isFreeVersion = asset.isFreeVersion;
			Destroy( asset.gameObject );
		}
	}
	
	void OnDestroy() {
		_instance = null;	
	}
	
	public static void SetToPaidVersion() {
		PlayerPrefs.SetInt( unlockPrefsKey, 1 );
		instance.RefreshFreeVsPaidState();		
	}
}
