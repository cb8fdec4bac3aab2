/*
 * Sets its GameObject active on each Update while isShown is true; nothing here turns it off
 * again.
 */
using UnityEngine;

public class TrayItemComponent : MonoBehaviour {

	//Used in Tray Script
	public bool isShown=false;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(isShown)
		{
			gameObject.SetActive(true);
		}
	}
}
