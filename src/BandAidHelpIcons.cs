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
	public void UpdateList(int num)
	{
		foreach(GameObject obj in helpIcons)
		{
			obj.SetActive(false);
		}
		
		if (num == 1) {
			helpIcons.RemoveAt (0);

			itemRemoved = true;

		} else if (num == 2) {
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

			foreach(GameObject obj in helpIcons)
			{
				obj.SetActive(true);
			}
		}
		else {

			foreach(GameObject obj in helpIcons)
			{
				obj.SetActive(false);
			}
		}
	}
}
