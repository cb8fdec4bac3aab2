/*
 * On each left click, raycasts from the mouse. If the hit point lies inside this object's box
 * collider and the band is not in its BP_Check state, it advances the parent BP machine and plays
 * this object's audio.
 */
using UnityEngine;

public class BpMachineHitScript : MonoBehaviour {

	private BoxCollider boxCollider;
	private BpMachineScript parentScript;
	private Vector3 initPos;
	// Use this for initialization
	void Start () {

		boxCollider = GetComponent<BoxCollider> ();
		parentScript = transform.parent.GetComponent<BpMachineScript> ();
	}
	
	// Update is called once per frame
	void Update () {
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit rayHit;
		if (Input.GetMouseButtonDown (0)) {
			if(Physics.Raycast (ray,out rayHit))
			{
				
				// Any click that hits a collider hides the touch hint once it has been shown, even
				// when the hit falls outside this box.
				if(BpScript.instance.isTriggerPointShown)
				{
					BpScript.instance.bpHelpTrigger.SetActive(false);
				}
				if(boxCollider.bounds.Contains(rayHit.point) && BpBandScript.instance.stateInfo.nameHash != BpBandScript.instance.bpAnimState){
					
					
					parentScript.UpdateBPMachine();
					
					if(audio)
					{
						audio.Play ();
					}
				}
			}

		}


	}

}
