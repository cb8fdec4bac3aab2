/*
 * Tool that, on touching a POPTarget, takes a snap position and rotation, stops being draggable
 * and glides into place each frame. It shows the pop texture screen once, after a quarter second.
 * ProcedureManager later sets its texture and starts PlayParticle on it. The static instance is
 * the last PopScript whose Start ran.
 */
using UnityEngine;
using System.Collections;

public class PopScript : Equipment {

	public static PopScript instance;
	public bool canSnap;
	public Transform snapPosition;
	public bool canRotate;
	public bool showHelp;
	public GameObject pop_help;
	public Texture2D popText;
	Quaternion rot;
	public bool isScreenShown;


	// Use this for initialization
	void Start () {
		instance = this;
		shouldReturnToPosition = false;
	}
	
	// Update is called once per frame
	void Update () {
		ReturnToOriginalPosition();

		if (showHelp) {
			pop_help.SetActive(true);
		} else {
			pop_help.SetActive(false);
		}
		SetToScrathes();
		if(canRotate){
			RotateToStracth();
		}
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == "POPTarget"){
			// The snap position comes from XrayItemManagement's pop object, not from the collided
			// object; only the rotation is copied from the collider.
			snapPosition = XrayItemManagement.instance.pop.transform;
			shouldReturnToPosition = false;
			rot = collision.transform.rotation;
			GetComponent<MouseDrag>().isDraggable = true;
			canSnap = true;
			canRotate = true;

			if(!isScreenShown){
				StartCoroutine(ShowPopScreen());
			isScreenShown = true;
			}
		}
	}

	IEnumerator ShowPopScreen(){
			yield return new WaitForSeconds(0.25f);
			ProcedureManager.instance.popScreen.SetActive(true);
			yield return null;
		}


	public IEnumerator PlayParticle(){
		yield return new WaitForSeconds(1f);
		ParticleCreator.instance.CreateParticle();
		yield return null;
	}

	void OnTriggerEnter(Collider other){
		if(other.name == "POPPosition"){
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			canSnap = false;
		}
	}

	public void ChangePOPTexture(Texture popTexture){
		gameObject.renderer.material.mainTexture = popTexture;
	}

	void ReturnToPosition(){
	}

	void RotateToStracth(){
		transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 5.0F);
	}
	void SetToScrathes(){
		if(canSnap){
		// Moving Time.deltaTime * 2 of the remaining gap each frame eases in. At 60 fps that is
		// about 3.3 percent per frame, so the object nears the target without landing exactly on
		// it.
		gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, snapPosition.position, Time.deltaTime * 2);
		}
	}


}
