using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BandAid : Equipment {
	public static BandAid bInstance; //Band aid instance
	public bool canRotate; //checks if band aid can rotate
	private Quaternion rot; //Temporary quarternion to store rotation
	public GameObject clock; //Reference to clock used for decay animation
	public GameObject clockPrefab; //Clock prefab
	public Transform currentScratch; //Current scratch object store
	public GameObject band_help;
	public GameObject bandScreen;
	public bool shouldWaitForAnimation;
	public bool showHelpIcon;
	// Use this for initialization
	void Start () {
		bInstance = this;
		shouldReturnToPosition = false;
		clock = Instantiate(Resources.Load ("Clock")) as GameObject;
		clock.SetActive (false);
		shouldWaitForAnimation = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(canRotate)
		{
			RotateToStracth();
		}

		ReturnToOriginalPosition ();

		SetToScrathes ();

		if (showHelpIcon) {

			if(BandAidHelpIcons.instance != null)
			{
				BandAidHelpIcons.instance.canAnimate = true;
			}

			band_help.SetActive (true);
		} else {
			band_help.SetActive (false);
			if(BandAidHelpIcons.instance != null)
			{
				BandAidHelpIcons.instance.canAnimate = false;
			}
		}

	}

	/// <summary>
	/// Actions to perform when band aid is on collision with scratch
	/// </summary>
	/// <param name="collision">Collision.</param>
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Scratches") {
			
			Debug.Log(collision.gameObject.name);
			currentScratch = collision.transform;
			rot = collision.transform.rotation;
			transform.position = currentScratch.transform.position;
			canRotate = true;
		
			StartCoroutine(ShowBandAidScene());
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable = true;
			shouldWaitForAnimation = true;

			///Updating help icon
			if(collision.gameObject.name.Contains("1"))
			{
				BandAidHelpIcons.instance.UpdateList(1);
			}
			else if(collision.gameObject.name.Contains("2"))
			{
				BandAidHelpIcons.instance.UpdateList(2);
			}
		}
	}
	
	IEnumerator ShowBandAidScene() {
		yield return new WaitForSeconds (0.5f);
		ProcedureManager.instance.bandScreen.SetActive (true);
		yield return null;
	}

	public void BandAidActive(Texture2D band)
	{
		renderer.material.mainTexture = band;
		clock.SetActive (true);

		clock.GetComponentInChildren<ClockScript> ().bandAid = this;

		Destroy (currentScratch.gameObject);

	}

	/// <summary>
	/// Actions to perform when BandAid is on collision with the start point
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "BandAidPosition") {
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			shouldWaitForAnimation = false;
		}
	}
	/// <summary>
	/// Rotate to the scratch
	/// </summary>
	void RotateToStracth()
	{
		transform.rotation = Quaternion.Lerp (transform.rotation, rot, Time.deltaTime * 5);
	}

	/// <summary>
	/// Move to the scratch
	/// </summary>
	void SetToScrathes()
	{
		if (currentScratch != null) {
		     gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,currentScratch.position,Time.deltaTime*2);
		}
	}
}
