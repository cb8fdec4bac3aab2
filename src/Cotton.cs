/*
 * Cotton tool that cleans two small wounds. While it rests on SmallWound1 or SmallWound2, it
 * lowers that wound material's alpha by 0.2 at most every half second. When alpha reaches zero,
 * the wound is marked done, its arrow hides and the cotton returns home. With both wounds done,
 * Update shows the ticks, sets the clip board tick to Tick_3 and plays particles once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Cotton : Equipment {

	public GameObject cott_help;
	public bool canShowHelp;
	bool w1;
	bool w2;

	/// <summary>
	/// One canTouch flag serves both wounds, so a touch on either blocks the other for 0.5 s.
	/// </summary>
	bool canTouch = true;//Touch status

	public GameObject arrow1;
	public GameObject arrow2;

	bool showParticles;

	// Use this for initialization
	void Start () {

		shouldReturnToPosition = false;

	}

	public void ApplyOffset()
	{

	}
	
	// Update is called once per frame
	void Update () {

		ReturnToOriginalPosition ();

		if (canShowHelp) {

			if(!w1)
			{
				arrow1.SetActive(true);
			}
			if(!w2)
			{
				arrow2.SetActive(true);
			}
			cott_help.SetActive(true);
		} else {
			arrow1.SetActive(false);
			arrow2.SetActive(false);
			cott_help.SetActive(false);
		}

		// showParticles is set within this same block, so the tick and particle step runs only
		// once.
		if(w1 && w2 && !showParticles)
		{
			//Updating ticks
			smallTick.SetActive(true);
			bigTick.SetActive(true);

			smallTickScript.SmallTick();
			
			ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_3";

			//Particles
			if(!showParticles)
			{
				ParticleCreator.instance.CreateParticle();
				showParticles = true;
			}
		}
	}
	void OnCollisionStay(Collision collision)
	{
		if (collision.gameObject.name == "SmallWound1" && canTouch) {
			
			canTouch = false;
			StartCoroutine(Wait());
			Debug.Log(collision.gameObject.name);
			
			Color col = collision.gameObject.renderer.material.color;
			// Starting from alpha 1, the steps are 0.8, 0.6, 0.4, 0.2 and then about 0. That is
			// roughly five touches, or at least 2 s of contact given the 0.5 s gate.
			collision.gameObject.renderer.material.color = new Color(col.r,col.g,col.b,col.a-0.2f);
			
			if(collision.gameObject.renderer.material.color.a <= 0)
			{
				w1 = true;
				
				arrow1.SetActive(false);
				
				shouldReturnToPosition = true;
			}
			
		}


		if (collision.gameObject.name == "SmallWound2" && canTouch) {

			Debug.Log(collision.gameObject.name);

			canTouch = false;
						StartCoroutine(Wait());
						Color col = collision.gameObject.renderer.material.color;
						collision.gameObject.renderer.material.color = new Color(col.r,col.g,col.b,col.a-0.2f);
			
						if(collision.gameObject.renderer.material.color.a <= 0)
						{
								w2 = true;
				
								arrow2.SetActive(false);
								
								shouldReturnToPosition = true;
						}
				
		}
	}

	void OnCollisionExit(Collision collision)
	{
	
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(0.5f); 
		canTouch = true;
		yield return null;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.name == "CottonPosition") {
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;

			ReplaceGameObject();
		}

	}
}
