using UnityEngine;

/// <summary>
/// Reads the edition state from FreeVsPaidManager and the IAP state from IapInterface.
/// </summary>
public class EditionManagerInterface {

	public static bool isUnlocked {
		get {
			return !FreeVsPaidManager.isFreeVersion;
		}
	}

	public static bool isIapInitialized {
		get {
			return IapInterface.isInitialized;
		}
	}
}
