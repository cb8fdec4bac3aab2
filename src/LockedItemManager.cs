/*
 * Returns the first locked item whose saved PlayerPrefs value exactly equals its nonzero
 * requirement, or null.
 */
using UnityEngine;

public class LockedItemManager : MonoBehaviour 
{
	public LockedItem[] lockedItemArray;
	
	public LockedItem GetCurrentMatchedUnlock()
	{
		foreach(LockedItem li in lockedItemArray)	
		{
			if(PlayerPrefs.GetFloat(li.prefsKey) == li.amountNeeded && li.amountNeeded != 0)
			{
				return li;	
			}
		}
		return null;
	}
}
