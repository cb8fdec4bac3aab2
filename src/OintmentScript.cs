/*
 * Ointment tool rubbed on a BigWound object. Each second of contact advances a count and swaps the
 * wound texture. The fourth counted touch removes the wound, plays the finish particle and ticks
 * the clipboard. Update keeps the hint objects in step with isPicked, and touching the
 * OintmentPosition trigger parks the tool back at its start.
 */
using UnityEngine;
using System.Collections;

public class OintmentScript : Equipment {

	private int count;
	private int totalCount = 4;
	private bool canTouchable = true;
	public Texture2D[] yellowPathes;
    public GameObject help_oint;
    public GameObject arrowBw;

	public bool canShowHint = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		ReturnToOriginalPosition();
		if(isPicked){
			if(canShowHint){
			help_oint.SetActive(true);
			arrowBw.SetActive(true);
			}
		}
		else{
			help_oint.SetActive(false);
			arrowBw.SetActive(false);
		}
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == "BigWound"){
		}
	}
	
	void OnCollisionStay(Collision collision){
		if(collision.gameObject.tag == "BigWound"){
			if(canTouchable){
				canTouchable = false;
				StartCoroutine(Wait());
				// Wait has already incremented count before this check, because a coroutine runs
				// up to its first yield inside StartCoroutine. Touches 1 to 3 show yellowPathes[0]
				// to [2], and touch 4 (count 4 >= totalCount 4) finishes.
				if(count >= totalCount){
					ParticleCreator.instance.CreateParticle();
					arrowBw.SetActive(false);
					Destroy(collision.gameObject);
					smallTick.SetActive(true);
					bigTick.SetActive(true);
					smallTickScript.SmallTick();
					ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_4";
					canShowHint = false;
				}
				else{
					collision.gameObject.renderer.material.mainTexture = yellowPathes[count-1];
				}
			}
		}
	}

	void OnCollisionExit(Collision collision){
	}

	void OnTriggerEnter(Collider other){
		if(other.name == "OintmentPosition"){
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
		}
	}

	IEnumerator Wait() { 
		count++;
		yield return new WaitForSeconds(1);
		canTouchable = true;
		yield return null;
	}
}
