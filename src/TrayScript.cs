/*
 * Slides the tray between startPoint and endPoint. Update eases it toward endPoint while canMoveIn
 * is set and toward startPoint while canMoveOut is set. The Process coroutine moves it inward for
 * 0.25 seconds and then switches to outward motion.
 */
using UnityEngine;
using System.Collections;

public class TrayScript : MonoBehaviour
{
	public static TrayScript instance = null;
	public Transform startPoint;
	public Transform endPoint;

	public GameObject[] bonePieces;

	public bool canMoveIn = false;
	public bool canMoveOut = false;
	// Use this for initialization
	void Start ()
	{
		instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//Animations inTray for now - for the future, animation for fast forwarded xray
		MoveIn();
		MoveOut();
	}
	//Animations in and out
	void MoveIn()
	{
		if (canMoveIn)
		{
			transform.position =Vector3.Lerp (transform.position, endPoint.position, Time.deltaTime*3f);
		}	
	}
	
	void MoveOut()
	{
		if (canMoveOut)
		{
			transform.position =Vector3.Lerp (transform.position, startPoint.position, Time.deltaTime*2f);
		}	
	}
	
	/// <summary>
	/// Must be run through StartCoroutine; canMoveOut is left set, so the tray keeps easing toward
	/// startPoint afterwards.
	/// </summary>
	public IEnumerator Process()
	{
		//Move in
		canMoveIn = true;
		canMoveOut = false;
		//Do machine process here
		yield return new WaitForSeconds(.25f);
		//After process is done, move out tray
		canMoveOut = true;
		canMoveIn = false;
		yield return null;
	}

	public void ActivateBonePieces(string name)
	{
		// Activates only the first piece with a matching name; if no name matches, nothing
		// changes.
		for(int i=0; i < bonePieces.Length;i++)
		{
			if(bonePieces[i].name == name)
			{
				bonePieces[i].SetActive(true);
				break;
			}
		}
	}
}
