/*
 * Animates the clip board in and out and ticks one checklist entry. Other scripts set tickName.
 * ClipScaleUp shows the background, plays the scale-up animation and one second later activates
 * and plays the tick named by tickName. ClipScaleDown plays the reverse, then hides the background
 * and the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClipBoardScript : MonoBehaviour {

	private static ClipBoardScript clipInstance;
	public string tickName;

	public GameObject tick1;
	public GameObject tick2;
	public GameObject tick3;
	public GameObject tick4;
	public GameObject tick5;
	public GameObject BG;

	private static Dictionary<string, int> dd;

	// Use this for initialization
	public static ClipBoardScript getInstance() { 
				
				return clipInstance;
		}
	void Start () {
		clipInstance = this;
	}

	public void ClipScaleUp()
	{
			// The 0.5 passed here is unused; both coroutines wait a fixed one second.
			StartCoroutine (ClipBoardUp (0.5f));
	}

	public void ClipScaleDown()
	{
			StartCoroutine(ClipBoardDown(0.5f));
	}

	IEnumerator ClipBoardUp(float seconds)
	{
			BG.SetActive (true);
			gameObject.GetComponent<Animation>().animation.Play ("Pad_ScaleUP");
			yield return new WaitForSeconds (1); 
			TickAction (tickName);
	}

	IEnumerator ClipBoardDown (float seconds)
	{
			gameObject.GetComponent<Animation>().animation.Play ("Pad_ScaleDown");
			yield return new WaitForSeconds (1); 
			// Deactivating the board ends any coroutine running on it, so this is the last step.
			BG.SetActive (false);
			gameObject.SetActive (false);	
	}

	private void TickAction(string str)
	{
		// Only Tick_1 to Tick_5 do anything; any other name, including an unset one, shows no
		// tick.
		switch (str) 
		{
		case "Tick_1":
			tick1.SetActive(true);
			tick1.GetComponent<TickAnim>().Play();
			break;
			
		case "Tick_2":
			tick2.SetActive(true);
			tick2.GetComponent<TickAnim>().Play();
			break;
			
		case "Tick_3":
			tick3.SetActive(true);
			tick3.GetComponent<TickAnim>().Play();
			break;
			
		case "Tick_4":
			tick4.SetActive(true);
			tick4.GetComponent<TickAnim>().Play();
			break;
			
		case "Tick_5":
			tick5.SetActive(true);
			tick5.GetComponent<TickAnim>().Play();
			break;
		}
	}
}
