/*
 * Runs the thermometer through two contacts: touching ThermometerTarget snaps it toward
 * snapPosition, and its tip touching ThermometreSnapPoint sets the child animator's canAnimate.
 * ThermometerTipScript.StartWaiting on the child then calls StartTemperaturReading, which clears
 * canAnimate, shows the reading and starts a 10-second wait. When the wait ends, the ticks and
 * Tick_1 are set, endAnimation is raised and the thermometer is sent back. Touching the holder
 * clears endAnimation and parks it.
 */
using UnityEngine;
using System.Collections;

//##Script for Thermometer##
public class ThermometerScript : Equipment
{
	public bool canSnapToTip;
	//Animation param variables
	public Animator animator;
	public int canAnimator;

	public GameObject therm_help;
	public GameObject therm_Read;
	public Transform snapPosition;
	public bool shouldSnap = false;
	
	
	// Use this for initialization
	void Start ()
	{
		shouldReturnToPosition = false;
		animator = GetComponentInChildren<Animator>();
		canAnimator = Animator.StringToHash("canAnimate");
		canReplaceImage = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ReturnToOriginalPosition();
		SnapMachine();
		//Turning on and off Game Instructions - ring beside the item - when collided at target, don't show it
		if(isPicked && !isCollidedAtTarget)
		{
			therm_help.SetActive(true);
			glowRing.SetActive(true);
		}
		else 
		{
			therm_help.SetActive(false);
			glowRing.SetActive(false);
		}
	}
	
	
		
	void SnapMachine(){
		if(shouldSnap)
		{
			transform.position =Vector3.Lerp (transform.position,snapPosition.position, Time.deltaTime*2f);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		//Default bhhavior - When it collides with the "true" game object
		if(other.name=="ThermometerTarget" && !shouldReturnToPosition)
		{
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable=true;
			shouldSnap=true;
			isCollidedAtTarget = true;
		}
		//When it collides with it's holder
		else if(other.name=="ThermometerStartPoint")
		{
			//Reset default animation
			animator.SetBool("endAnimation", false);
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
			isCollidedAtTarget = false;
		}
		//When the tip collides
		else if(other.name=="ThermometreSnapPoint")
		{
			//Start animation for Thermometer holding
			animator.SetBool("canAnimate", true);
			// Setting the flag here as well keeps the help object and glow ring hidden while the
			// tip animation plays.
			isCollidedAtTarget = true;
		}
	}

	public void StartTemperaturReading()
	{
		animator.SetBool("canAnimate", false);
		// The reading lasts 10 seconds of scaled time, since WaitForSeconds follows
		// Time.timeScale.
		StartCoroutine(CountWaitTime());
		therm_Read.SetActive(true);
	}

	IEnumerator CountWaitTime()
	{

		yield return new WaitForSeconds(10f);
		//ADD PARTICLE with big tick
		ParticleCreator.instance.CreateParticle();
		gameObject.GetComponent<MouseDrag>().isDraggable=false;
		//Default animation retun
		animator.SetBool("endAnimation",true);
		shouldReturnToPosition = true;
		bigTick.SetActive(true);
		smallTick.SetActive(true);
		smallTickScript.SmallTick();
		shouldSnap=false;
		
		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_1";
		Debug.Log("Leaving coroutine");

	}

}
