/*
 * Lets the player drag this object at a fixed camera depth and drives the tool scripts on the same
 * object when the mouse goes down and comes up. OnMouseDown stores the grab depth and offset. It
 * also puts tools into their picked state and turns on help flags, chosen by the object's name and
 * its TrayItem tag. OnMouseDrag moves the object while isDraggable is false. OnMouseUp clears the
 * help flags and decides, tool by tool, whether to send ShouldReturn to the object's components or
 * leave the object where it is.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MeshRenderer))]

public class MouseDrag : MonoBehaviour {

	/// <summary>
	/// Screen-space position of the object at grab time; its z is the camera depth reused for every
	/// cursor conversion during the drag.
	/// </summary>
	private Vector3 screenPoint;
	/// <summary>
	/// World-space gap between the object's position and the grabbed point, added back each drag
	/// frame so the object does not jump to the cursor.
	/// </summary>
	private Vector3 offset;
	private float yPos;
    public bool isDraggable;
	/// <summary>
	/// Set by OnMouseDrag and read by OnMouseUp to choose the return logic for tray items;
	/// OnMouseUp clears it only for the object named XRayBox.
	/// </summary>
	public bool isMoved;
	/// <summary>
	/// Null unless an OintmentScript sits on this object; only then are the image swaps on press
	/// and release performed.
	/// </summary>
	private OintmentScript gameEquipment;
    private GameObject selectedObject;

	void Start(){
		gameEquipment = GetComponent<OintmentScript>();
	}

	void OnMouseDown(){
		Vector3 position = gameObject.transform.position;
		screenPoint = Camera.main.WorldToScreenPoint(position);
		// Converting the cursor at the object's own depth and subtracting keeps the grab point
		// fixed: with the object at world x 2 and the cursor mapping to x 1.5, offset.x is 0.5,
		// and later cursor positions are shifted by that 0.5.
		offset = position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

		if(gameEquipment != null){
			gameEquipment.isPicked = true;
			gameEquipment.ReplaceImage();
		}

		if (gameObject.name == "XRayBox") {
            SendMessage("HideDirections");
		}

        if (gameObject.tag == "TrayItem") {
			Equipment equipment = gameObject.GetComponent<Equipment>();

            // Tray items without an Equipment component skip all the tool-specific help flags
            // below.
            if (equipment == null) {
                return;
            }

			if(equipment.canReplaceImage){
				equipment.isPicked = true;
				equipment.ReplaceGameObject();
			}

			if(gameObject.name == "Picker"){
				gameObject.GetComponent<Picker>().showHelpIcon = true;
			}

			if(gameObject.name == "BandAid"){
				gameObject.GetComponent<BandAid>().showHelpIcon = true;
			}
			if(gameObject.name == "Cotton"){
				gameObject.GetComponent<Cotton>().canShowHelp = true;
			}

			if(gameObject.name == "MetalClamp"){
				gameObject.GetComponent<MetalClampScript>().showHelp = true;
			}

			if(gameObject.name == "CuttingPlier"){
				gameObject.GetComponent<CuttingPlayerScript>().canShowHelp = true;
			}
			if(gameObject.name == "POP"){
				gameObject.GetComponent<PopScript>().showHelp = true;
			}
		}

    }
	void OnMouseDrag(){
		// The move runs only while isDraggable is false; PopScript sets it true after snapping,
		// which stops further dragging of that object.
		if (!isDraggable) {
			Vector3 cursorPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			Vector3 cursor = Camera.main.ScreenToWorldPoint (cursorPoint) + offset;
			isMoved = true;
			transform.position = cursor;
		}
	}
	void OnMouseUp(){
		if(gameEquipment != null){
			gameEquipment.isPicked = false;
			gameEquipment.ReplaceImage();
		}

		if (gameObject.name == "XRayBox") {
			isMoved = false;
		}

		if(gameObject.name == "Picker"){
			gameObject.GetComponent<Picker>().showHelpIcon = false;
		}
		if(gameObject.name == "Cotton"){
			gameObject.GetComponent<Cotton>().canShowHelp = false;
		}

		if (gameObject.tag == "TrayItem") {
			Equipment equipment = gameObject.GetComponent<Equipment>();

			// Named tools below end the method with their own rule; Thermometer returns only when
			// it rests on its target and otherwise falls through to the general return at the end
			// of this block.
			if(isMoved){
				if(gameObject.name == "Thermometer"){
					ThermometerScript thermo = gameObject.GetComponent<ThermometerScript>();
					if(thermo.isCollidedAtTarget){
						return;
					}
				}

				if(gameObject.name == "BandAid"){
					BandAid band = gameObject.GetComponent<BandAid>();
					band.showHelpIcon = false;
					// While BandAid waits for its animation, ShouldReturn is not sent and the
					// object stays where it was dropped.
					if(!band.shouldWaitForAnimation){
						gameObject.SendMessage("ShouldReturn", true);
					}
					return;
				}
			// POP, MetalClamp, Tonic, Syringe and CuttingPlier share one pattern: hide their help
			// flag if they have one, send ShouldReturn only when their snap flag is false, then
			// return.
			if(gameObject.name == "POP"){
				PopScript pop = gameObject.GetComponent<PopScript>();
				gameObject.GetComponent<PopScript>().showHelp = false;
					if(!pop.canSnap){
						gameObject.SendMessage("ShouldReturn", true);
					}

				return;
			}

			if(gameObject.name == "MetalClamp"){
				MetalClampScript clamp = gameObject.GetComponent<MetalClampScript>();
				gameObject.GetComponent<MetalClampScript>().showHelp = false;
				if(!clamp.canSnap){
					gameObject.SendMessage("ShouldReturn", true);
					
				}
			
				return;
			}
			if(gameObject.name == "Tonic"){
					TonicScript tonic = gameObject.GetComponent<TonicScript>();
					if(!tonic.shouldSnap){
						gameObject.SendMessage("ShouldReturn", true);
					}
				return;
			}
				if(gameObject.name == "Syringe"){
					SyringeScript syringe = gameObject.GetComponent<SyringeScript>();
					if(!syringe.shouldSnap){
						gameObject.SendMessage("ShouldReturn", true);
					}
				return;
			}
				if(gameObject.name == "CuttingPlier"){
					CuttingPlayerScript cutting = gameObject.GetComponent<CuttingPlayerScript>();
					gameObject.GetComponent<CuttingPlayerScript>().canShowHelp = false;
					if(!cutting.shouldSnap){
						gameObject.SendMessage("ShouldReturn", true);
					}
				return;
			
			}
				
				// Any other moved tray item is sent back, except Stethoscope and BP, which are
				// handled after this block even when isMoved is false.
				if (gameObject.name != "Stethoscope" && gameObject.name != "BP") {
					gameObject.SendMessage("ShouldReturn", true);
				}
			// isPicked is cleared before ReplaceGameObject runs, so that call sees the released
			// state.
			if (equipment != null && gameObject.name != "BP" && gameObject.name != "Stethoscope") {
				equipment.isPicked = false;
				equipment.ReplaceGameObject();
			}
			
			}

			// BP and Stethoscope are checked on every release, moved or not, and keep their picked
			// state while their snap flag is true.
			if(gameObject.name == "BP"){
				BpScript bp = gameObject.GetComponent<BpScript>();
                if (!bp.shouldSnap) {
                    gameObject.SendMessage("ShouldReturn", true);
			}
                if (equipment != null && !bp.shouldSnap) {
					equipment.isPicked = false;
					equipment.ReplaceGameObject();
				}
			}

			if(gameObject.name == "Stethoscope"){
				StethoscopeScript steth = gameObject.GetComponent<StethoscopeScript>();
                if (!steth.shouldSnap) {
                    gameObject.SendMessage("ShouldReturn", true);
					// Stethoscope also resets its collider position whenever it is sent back.
					steth.ResetColliderPosition();
			}
                if (equipment != null && !steth.shouldSnap) {
					equipment.isPicked = false;
					equipment.ReplaceGameObject();
			    }
			}
		}
	}
}
