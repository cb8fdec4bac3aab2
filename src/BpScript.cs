/*
 * BP cuff that the player drags onto the patient. Entering the BpTarget trigger makes it glide to
 * snapPosition, and the touch hint appears one second later. Entering BPStartPoint puts it back
 * and calls ReplaceGameObject. The help icon and glow ring show only while it is picked and not
 * yet at the target. ResetPosition, which BpBandScript calls after the fifth check, plays
 * particles, shows the ticks, sets the clip board tick to Tick_4 and sends the cuff home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BpScript : Equipment {

	public bool canSnapToTip;
	public Animator animator;
	public int canAnimator;
	public GameObject bp_help;

	public GameObject target;
	public Transform snapPosition;
	public bool shouldSnap;
	public GameObject bpHelpTrigger;
	public bool isTriggerPointShown;

	public static BpScript instance = null;
	// Use this for initialization
	void Start () {
		instance = this;

		shouldReturnToPosition = false;

		canReplaceImage = true;

	}
	
	// Update is called once per frame
	void Update () {
	
		// Returning is skipped while snapping, so the two lerps don't pull the cuff in opposite
		// directions.
		if (!shouldSnap) {
			ReturnToOriginalPosition ();
		}
		SnapMachine ();


		if (isPicked && !isCollidedAtTarget) {

			bp_help.SetActive (true);
			glowRing.SetActive (true);
		} else {

			bp_help.SetActive (false);
			glowRing.SetActive (false);
		}
	}

	void SnapMachine()
	{
		if (shouldSnap) {
			transform.position = Vector3.Lerp (transform.position, snapPosition.position, Time.deltaTime * 2);

			// Nothing in this class resets isTriggerPointShown, so only the first snap starts the
			// hint coroutine.
			if(!isTriggerPointShown)
			{
				isTriggerPointShown = true;
				StartCoroutine(ShowTouchLocation());
			}
		}
	}
	IEnumerator ShowTouchLocation()
	{
		yield return new WaitForSeconds (1f);
		bpHelpTrigger.SetActive (true);
		yield return null;
	}

	/// <summary>
	/// Triggers the enter.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other)
	{
		Debug.Log (other.name);

		if (other.name == "BpTarget") {
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable = true;
			shouldSnap = true;
			isCollidedAtTarget = true;
		

		} else if (other.name == "BPStartPoint") {
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			shouldSnap = false;

			ReplaceGameObject();

			isCollidedAtTarget = false;
		}
	}

	public void ResetPosition()
	{
		ParticleCreator.instance.CreateParticle ();
		gameObject.GetComponent<MouseDrag>().isDraggable = false;
		shouldReturnToPosition = true;
		// Clearing shouldSnap lets Update run ReturnToOriginalPosition again.
		shouldSnap = false;

		bigTick.SetActive (true);
		smallTick.SetActive (true);

		smallTickScript.SmallTick ();

		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript> ().tickName = "Tick_4";
	}
}
