/*
 * Keeps a list of help icons and, every frame, shows all of them when canAnimate is true (BandAid
 * sets it) or hides them all otherwise. UpdateList drops the icon of a scratch that was just
 * covered, so only icons for open scratches come back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BandAidHelpIcons : MonoBehaviour {

	public List<GameObject> helpIcons;

	public static BandAidHelpIcons instance;
	public bool canAnimate;
	private bool itemRemoved;

	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {

		ShowIcons ();
	
	}
	public void UpdateList(int scratchNumber)
	{
		foreach(GameObject icon in helpIcons)
		{
			icon.SetActive(false);
		}
		
		if (scratchNumber == 1) {
			helpIcons.RemoveAt (0);

			itemRemoved = true;

		} else if (scratchNumber == 2) {
			// itemRemoved records that an earlier removal shifted the list. After scratch 1
			// removes index 0, scratch 2's icon has moved to index 0. Without that earlier removal
			// it is still at index 1.
			if(itemRemoved)
			{
				helpIcons.RemoveAt (0);
			}
			else{
				helpIcons.RemoveAt (1);
				itemRemoved = true;
			}
		}
	}

	public void ShowIcons()
	{
		if (canAnimate) {

			foreach(GameObject icon in helpIcons)
			{
				icon.SetActive(true);
			}
		}
		else {

			foreach(GameObject icon in helpIcons)
			{
				icon.SetActive(false);
			}
		}
	}
}
