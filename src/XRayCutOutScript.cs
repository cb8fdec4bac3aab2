/*
 * Lets the player drag the X-ray image within screen bounds. Its first contact with XRayTarget
 * destroys the hand icon, and one second later it shows the back and right buttons and sets
 * alreadyMovedToPos. Clicking while the directions are up hides them, plays the audio clip if
 * there is one and does the same steps at once.
 */
using UnityEngine;
using System.Collections;

//##--Script fro XRay Scene--##
public class XRayCutOutScript : MonoBehaviour
{
	public Transform targetPoint;
	
	public bool canLerp=false;
	public bool alreadyMovedToPos = false;

	public GameObject UIBackButton;
	public GameObject joyStick;
	public GameObject rightButton;

	public GameObject handIcon;
	public GameObject directionsGameObject;

	// Use this for initialization
	void Start ()
	{
		GameProperties.currentProcedure = "XRay";
	}
	
	// Update is called once per frame
	void Update () {
	}
		
	void OnTriggerEnter(Collider other)
	{
		//Start moving the xray image to target position once collided
		if(other.gameObject.name == "XRayTarget" && !alreadyMovedToPos)
		{
			canLerp = true;
			Destroy(handIcon);
			StartCoroutine(ResetLerp());
		}
	}
	
	void OnMouseDown()
	{
		HideDirections();
	}
	
	void OnMouseDrag()
	{
		// Bounds span y from -5 to 5 and x across ±widthOrtho, with the left edge reaching 1.2
		// times further, then pull in by five times the local scale on each side. At 1080 by 1920
		// with scale 0.2, x stays within -2.375 to 1.8125 and y within -4 to 4.
		float widthOrtho = Screen.width * 5f / Screen.height;
		float xBoundMin = -widthOrtho*1.2f + transform.localScale.x*5f;
		float xBoundMax = widthOrtho - transform.localScale.x*5f;

		float yBoundMin = -5f + transform.localScale.z*5f;
		float yBoundMax = 5f - transform.localScale.z*5f;

		Vector3 mouseInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.position =new Vector3
			(
			Mathf.Clamp(mouseInWorld.x, xBoundMin, xBoundMax),
			Mathf.Clamp(mouseInWorld.y, yBoundMin, yBoundMax),
			transform.position.z
			);
	}
		
	void MoveToTarget()
	{
		transform.position = Vector3.Lerp(transform.position, targetPoint.position, 2f * Time.deltaTime);
	}

	public void HideDirections()
	{
		if(directionsGameObject != null && directionsGameObject.activeSelf == true)
		{
			if(audio)
			{
				audio.Play();
			}
			directionsGameObject.SetActive(false);
			UIBackButton.SetActive(true);
			rightButton.SetActive(true);
			canLerp= false;
			alreadyMovedToPos = true;
			Destroy(handIcon);
		}
	}
	
	IEnumerator ResetLerp()
	{
		yield return new WaitForSeconds(1f);
		UIBackButton.SetActive(true);
		rightButton.SetActive(true);
		canLerp= false;
		alreadyMovedToPos = true;
		yield return null;
	}
}
