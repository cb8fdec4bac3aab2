/*
 * Holds data for one unlockable item; it counts as unlocked once the PlayerPrefs float under
 * prefsKey reaches amountNeeded, never when the key is empty.
 */
using UnityEngine;

public class LockedItem : MonoBehaviour {

	public GameObject	target;
	public LockedItem   dependency;
	public string 		prefsKey;
	public float 		amountNeeded;
	public string 		title;
	public string		details;
	public Texture		texture;
	public bool			mustBeInAppPurchased;

	private bool isUnlocked{
		get{
			return (prefsKey == string.Empty ? false : PlayerPrefs.GetFloat(prefsKey) >= amountNeeded);
		}
	}
}
