/*
 * Tool that lifts a Spikes object on contact and drops it on the Tray. Picking hides the spike and
 * lets the tray move in. Dropping either parents the spike to the tray, in the Splinters
 * procedure, or activates bone pieces and destroys the spike; either way the tray's Process
 * coroutine then restarts. From the third pickup on, each drop plays the finish particle and then
 * ticks the clipboard or updates XrayItemManagement.
 */
using UnityEngine;
using System.Collections.Generic;

public class Picker : Equipment {

	public GameObject needle;
	private bool spikePicked;
	private int pickerCount;
	private string spikePickedName;
	public bool showHelpIcon;
	public GameObject picker_Help;
	public List<GameObject> pickIcons;


	// Use this for initialization
	void Start () {
		shouldReturnToPosition = false;
	}
	
	// Update is called once per frame
	void Update () {
		ReturnToOriginalPosition();
		if(picker_Help != null){
			if(showHelpIcon){
				picker_Help.SetActive(true);
				foreach(GameObject icon in pickIcons){
					icon.SetActive(true);
				}
			}
			else{
				picker_Help.SetActive(false);
				foreach(GameObject icon in pickIcons){
					icon.SetActive(false);
				}
				
			}
		}
	}

	void OnCollisionEnter(Collision collision){
		// A spike is taken only while isPicked is false; setting it here blocks another pickup
		// until isPicked is cleared again.
		if(collision.gameObject.tag == "Spikes" && !isPicked){
				pickerCount++;
				isPicked = true;
				spikePicked = true;
				spikePickedName = collision.gameObject.name;
				ReplaceImage();
				needle = collision.gameObject;
				collision.gameObject.SetActive (false);
				TrayScript.instance.canMoveIn = true;
		}
       else if(collision.gameObject.tag == "Tray" && spikePicked){
			if(GameProperties.currentProcedure == "Splinters"){
				needle.SetActive(true);
				needle.transform.position = new Vector3(collision.transform.position.x,collision.transform.position.y, transform.position.z-0.01f);
				needle.transform.parent = collision.transform;
				Transform arrow = needle.transform.Find("ArrowSp");
				pickIcons.Remove(arrow.gameObject);
				arrow.gameObject.SetActive(false);
				// Clearing the tag stops the placed spike from matching Spikes again. Its arrow
				// was also removed from pickIcons, so Update no longer toggles it.
				needle.tag = string.Empty;

			}
			else{
                TrayScript.instance.ActivateBonePieces(spikePickedName);
				Destroy(needle.gameObject);
			}
		// ReturnToPosition must run before spikePicked is cleared, since it checks spikePicked to
		// re-show the needle.
		ReturnToPosition();
		spikePicked = false;
        TrayScript.instance.StartCoroutine(TrayScript.instance.Process());
			// pickerCount counts pickups, so the third spike's drop is the first to pass this
			// check.
			if(pickerCount >= 3){
            ParticleCreator.instance.CreateParticle();
				if(GameProperties.currentProcedure == "Splinters"){
					
					smallTick.SetActive(true);
					bigTick.SetActive(true);
					smallTickScript.SmallTick();
					ProcedureManager.instance.clipBoard.GetComponent<ClipBoardScript>().tickName = "Tick_1";
				}
				else if(XrayItemManagement.instance != null){
					XrayItemManagement.instance.UpdateObject(1);
				}
			}
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.name == "PickerPosition"){
			transform.position = startPosition.position;
			shouldReturnToPosition = false;
			isPicked = false;
			ReplaceGameObject();
			ReplaceImage();
		}
	}

    void ReturnToPosition(){
        isPicked = false;
        ReplaceImage();
        if (spikePicked && needle != null) {
            needle.SetActive(true);
        }
    }
}
