/*
 * Cutting plier tool. Touching a CuttingPlierTarget while not picked hides this object, shows
 * cuttingPlierCopy, starts the x-ray arm animation and calls the x-ray manager's UpdateObject(2).
 * updateAnimation undoes the swap, makes the plier undraggable, sends it home and plays particles.
 */
using UnityEngine;

public class CuttingPlayerScript : Equipment {

	public GameObject cott_help;
	public bool canShowHelp;

	public bool shouldSnap;

	public GameObject cuttingPlierCopy;

	// Use this for initialization
	void Start () {

		shouldReturnToPosition = false;

		
	}
	
	// Update is called once per frame
	void Update () {

		ReturnToOriginalPosition ();

		if (canShowHelp) {

			cott_help.SetActive(true);
		} else {

			cott_help.SetActive(false);
		}
	
	}

	void OnCollisionEnter(Collision collision)
	{
		// isPicked is set here and again in updateAnimation, so later hits on the target are
		// ignored.
		if (collision.gameObject.tag == "CuttingPlierTarget" && !isPicked) {

			isPicked = true;

			gameObject.GetComponent<MouseDrag>().isDraggable = true;

			cuttingPlierCopy.SetActive(true);

			if(XrayItemManagement.instance != null)
				XrayItemManagement.instance.animatedQuad.GetComponent<AnimatedArm>().canAnimate = true;
			gameObject.renderer.enabled = false;

			shouldSnap = true;

			if(XrayItemManagement.instance != null)
			{
				XrayItemManagement.instance.UpdateObject(2);
			}

		}
	}

	public void updateAnimation()
	{
		cuttingPlierCopy.SetActive (false);

		gameObject.renderer.enabled = true;
		isPicked = true;
		shouldReturnToPosition = true;
		gameObject.GetComponent<MouseDrag>().isDraggable = false;
		ParticleCreator.instance.CreateParticle();

	}
}
