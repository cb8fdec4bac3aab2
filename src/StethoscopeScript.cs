/*
 * Drives the stethoscope through pick-up, reading and return. While it is carried and not at the
 * target, Update shows the help object and glow ring. Touching StethTarget snaps it toward
 * snapPosition, shows the reading and starts a 7-second timer; when the timer ends it awards the
 * ticks, marks the clipboard and is sent back. Touching its holder parks it at the start position
 * and clears the carry flags.
 */
using UnityEngine;
using System.Collections;

//##----Script for Stethoscope----##
public class StethoscopeScript : Equipment
{
	public GameObject steth_help;
	public GameObject steth_Read;
	public bool shouldSnap = false;
	public Transform snapPosition;

	// Use this for initialization
	void Start ()
	{
		shouldReturnToPosition = false;
		canReplaceImage = true;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		ReturnToOriginalPosition();
		SnapMachine();
		if(isPicked && !isCollidedAtTarget)
		{
			steth_help.SetActive(true);
			glowRing.SetActive(true);
		}
		else 
		{
			steth_help.SetActive(false);
			glowRing.SetActive(false);
		}
	}

	void SnapMachine(){
		if(shouldSnap)
		{
			// Moves a fraction of the remaining distance each frame, so it eases in without ever
			// landing exactly: at 60 fps that is about 3.3% per frame.
			transform.position =Vector3.Lerp (transform.position, snapPosition.position, Time.deltaTime*2f);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		//When it collides with a target game object
		if(other.name=="StethTarget")
		{
			Debug.Log("collided at target and snap true");
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable=true;

			// Only an entry while not already snapping starts the timer, so one runs at a time.
			if(!shouldSnap)
				StartCoroutine(StartAnimator());
			steth_Read.SetActive(true);
			isCollidedAtTarget = true;
			shouldSnap =true;
		}
		//When it collides with the it's holdr
		else if(other.name == "StethoscopeStartPoint")
		{
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
			isCollidedAtTarget = false;
		}
	}
	
	/// <summary>
	/// Keeps re-pinning the stethoscope to its start position for as long as it rests inside the
	/// holder trigger.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		//When it collides with the it's holdr
		if(other.name=="StethoscopeStartPoint")
		{
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isCollidedAtTarget = false;
		}
	}
	
	IEnumerator StartAnimator()
	{
		Debug.Log("Collided");
		yield return new WaitForSeconds(7f);
		
		//ADD PARTICLE with big tick
		ParticleCreator.instance.CreateParticle();
		ResetColliderPosition();
		gameObject.GetComponent<MouseDrag>().isDraggable=false;
		shouldReturnToPosition = true;
		Debug.Log("Leaving coroutine");
		bigTick.SetActive(true);
		smallTick.SetActive(true);
		smallTickScript.SmallTick();
		// Each tool writes its own name here: thermometer Tick_1, tonic Tick_2, stethoscope
		// Tick_3, syringe Tick_4.
		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_3";
		shouldSnap=false;
		yield return null;
	}
	
	//Hidden colliders at borders problem solution
	public void UpdateColliderPosition()
	{
		BoxCollider box = GetComponent("BoxCollider") as BoxCollider;
		box.center += new Vector3(0f,0f,0000000f);	
	}

	public void ResetColliderPosition()
	{
		BoxCollider box = GetComponent("BoxCollider") as BoxCollider;
		box.center += new Vector3(0f,0f,0f);	
	}
}
