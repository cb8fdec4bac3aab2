/*
 * Follows the stethoscope's pick-up, snap and return flow, with a 3-second timer and Tick_4. While
 * carried and not at the target, it shows syrin_help and the glow ring and flags targetGameObject
 * as shown. Touching SyringeSnapPointTarget snaps it to snapPosition and starts the timer.
 */
using UnityEngine;
using System.Collections;

public class SyringeScript : Equipment
{
	public GameObject syrin_help;
	public Transform snapPosition;
	public bool shouldSnap=false;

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
			syrin_help.SetActive(true);
			glowRing.SetActive(true);		
			// isShown follows the same condition as the help object, so it is cleared again once
			// the syringe reaches its target or is set down.
			targetGameObject.isShown = true;
		}
		else 
		{
			syrin_help.SetActive(false);
			targetGameObject.isShown = false;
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
		//When it collides with a target game object
		if(other.name=="SyringeSnapPointTarget")
		{
			shouldReturnToPosition = false;
			gameObject.GetComponent<MouseDrag>().isDraggable=true;

			StartCoroutine(StartAnimator());

			isCollidedAtTarget = true;
			shouldSnap=true;
		}
		//When it collides with the it's holdr
		else if(other.name=="SyringeStartPoint")
		{
			// There is no OnTriggerStay here, so the syringe is pinned to its start only on
			// entering the holder.
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
			isCollidedAtTarget = false;
		}
	}
	
	IEnumerator StartAnimator()
	{
		Debug.Log("Collided");

		yield return new WaitForSeconds(3f);
		//ADD PARTICLE with big tick
		ParticleCreator.instance.CreateParticle();
		gameObject.GetComponent<MouseDrag>().isDraggable=false;
		shouldReturnToPosition = true;
		Debug.Log("Leaving coroutine");
		bigTick.SetActive(true);
		smallTick.SetActive(true);
		smallTickScript.SmallTick();
		
		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_4";
		shouldSnap =false;
		yield return null;
	}
}
