/*
 * A cloth the player drags aside. Once a drag moves the mouse more than 0.5 pixels, the hint dot
 * hides, the forward button goes away and the cloth eases toward dotEndPoint every frame. Reaching
 * ClothEnd stops it, and two seconds later isClothDragged is set and the cross button appears.
 * Setting pullback moves it back at 10 units per second until it reaches ClothStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClothScript : MonoBehaviour {

	public GameObject forwardButton;
	public Transform dotStartPoint;
	public Transform dotEndPoint;
	public GameObject dot;
	bool onlyOnce;
	public static ClothScript instance;
	bool canDotAnimate = false;
	public bool pullback;

	Vector3 initPos;
	Vector3 curPos;
	Vector3 off;

	public bool isClothDragged;

	Vector3 startPos;
	Vector3 endPos;

	// Use this for initialization
	void Start () {
		forwardButton.SetActive (true);
		instance = this;
		
	}

	void OnMouseDown()
	{
		startPos = Input.mousePosition;
		Debug.Log (gameObject.name);
	}

	void OnMouseDrag()
	{
		endPos = Input.mousePosition;

		// Both points come from Input.mousePosition, so the distance is in screen pixels. onlyOnce
		// makes only the first such drag start the slide.
		if(Vector3.Distance(startPos,endPos) > 0.5f)
		{
			dot.SetActive(false);
			
			if (!onlyOnce) {
				
				onlyOnce = true;					
				canDotAnimate = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (canDotAnimate) {
			
			forwardButton.SetActive (false);
			UpdatePosition ();	
		}

		if (pullback) {
			transform.position = Vector3.MoveTowards(transform.position, dotStartPoint.position, Time.deltaTime*10);
		}
	}

	void UpdatePosition()
	{
		// Each frame covers 0.5*deltaTime of the remaining gap, so the cloth slows as it nears the
		// end and relies on the ClothEnd trigger to stop.
		transform.position = Vector3.Lerp (transform.position, dotEndPoint.position, 0.5f * Time.deltaTime);
	}


	void OnTriggerEnter(Collider other)
	{
		if (other.name == "ClothEnd") {
			canDotAnimate = false;
			StartCoroutine(StartWaiting());
		}

		if(other.name == "ClothStart")
		{
			pullback = false;
		}
	}

	IEnumerator StartWaiting()
	{
		yield return new WaitForSeconds (2);
		isClothDragged = true;
		PickupManager.instance.crossButton.SetActive (true);
		yield return null;
	}

	public void CoverUp()
	{

	}

	public void UnCover()
	{
	
	}

}
