/*
 * Runs the tonic dose. Touching TonicSnapPointTarget snaps it toward snapPosition and sets
 * isCollidedAtTarget. Staying inside TonicSnapPoint while that flag is set starts a 1-second
 * animation; after it, the spoon texture changes, the ticks and Tick_2 are set and the tonic is
 * sent back. Touching TonicStartPoint parks it, disables dragging and restores the spoon texture.
 */
using UnityEngine;
using System.Collections;

//##----Sriptfor Tonic, gameobject order changed for machine effect----##
public class TonicScript : Equipment
{
	public bool canSnapToTip;
	//Animator params
	public Animator animator;
	public int canAnimator;

	public GameObject tonic_help;
	public Transform snapPosition;
	public bool shouldSnap = false;

	// Use this for initialization
	void Start ()
	{	
		//Turn off default behavior of all equipments, for spoon turn off Spoon effect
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
		if(isPicked && !isCollidedAtTarget)
		{
			tonic_help.SetActive(true);
			glowRing.SetActive(true);
		}
		else 
		{
			tonic_help.SetActive(false);
			glowRing.SetActive(false);
		}
	}
	
	void SnapMachine(){
		if(shouldSnap)
		{
			// Eases toward snapPosition by 2 × deltaTime of the remaining gap each frame, which is
			// about 3.3% at 60 fps.
			transform.position =Vector3.Lerp (transform.position,snapPosition.position, Time.deltaTime*2f);
		}
	}
		
	
	
	void OnTriggerEnter(Collider other)
	{
		//Default bhhavior - When it collides with the "true" game object
		Debug.Log(other.name);
		if(other.name=="TonicSnapPointTarget")
		{
			shouldReturnToPosition = false;
			//Since it's held by mouse, change it to true -> release button before colliding or else it'll be stiffed there
			gameObject.GetComponent<MouseDrag>().isDraggable=true;
			shouldSnap=true;
			isCollidedAtTarget = true;
		}
		//When it collides with it's holder or back to original place
		else if(other.name=="TonicStartPoint")
		{
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
			isCollidedAtTarget = false;
			//For deactivating script for mouse drag - releasing it before it completes the animation changes it's position too
			gameObject.GetComponent<MouseDrag>().isDraggable = false;
			//Reset texture of spoon
			SpoonScript spoon = gameObject.GetComponentInChildren<SpoonScript>();
			if (spoon != null)
			{
				spoon.RevertTexture();
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		//Collider for Gooeys coming out of machine tip
		if(other.name=="TonicSnapPoint" && isCollidedAtTarget)
		{
			// OnTriggerStay fires on every physics step, so isCollidedAtTarget is cleared right
			// after the coroutine starts to keep it from starting again.
			StartCoroutine(StartAnimator());
			gameObject.GetComponent<MouseDrag>().isDraggable=true;

			isCollidedAtTarget = false;
		}
	}
	
	IEnumerator StartAnimator()
	{
		Debug.Log("Collided");
		// canAnimate stays on for the whole 1-second wait, so the animation runs that long before
		// it is switched off.
		animator.SetBool("canAnimate", true);

		yield return new WaitForSeconds(1f);
				//ADD PARTICLE with big tick
		ParticleCreator.instance.CreateParticle();
		animator.SetBool("canAnimate", false);
		gameObject.GetComponent<MouseDrag>().isDraggable=false;
		// After this change the spoon keeps spoonTex until RevertTexture runs at the holder.
		gameObject.GetComponentInChildren<SpoonScript>().ChangeTexture();
		shouldReturnToPosition = true;
		Debug.Log("Leaving coroutine");
		smallTick.SetActive(true);
		bigTick.SetActive(true);
		smallTickScript.SmallTick();
		
		ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_2";
		shouldSnap =false;
		yield return null;
	}
	
}
