using UnityEngine;

public class CameraFollowSmooth : MonoBehaviour {

	public Transform target;
	public Vector3 lookAtOffset;
	public bool makeLookAtOffsetForwardVectorRelative;
	public Vector3 positionOffset;
	public bool makePositionOffsetForwardVectorRelative;
	public bool moveUpWhenTargetObstructed;
	public float avoidHeight;
	public float avoidRange;
	public UpdateTiming updateTiming = UpdateTiming.Late;
	public enum UpdateTiming {Fixed, Late} // fixed timestep may be more appropriate for physics based object chase cams

	public float distanceFromTarget = 10;
	public float hieghtFromTarget = 5;   // name change, compared to standard script, but keeps exposed paramaters consistent with other CameraFollow scripts in this project
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	public enum FollowMode {OpenRotation, BiasX, BiasZ}
	public FollowMode followMode;

	public Terrain terrainToKeepAbove ;

	private float obstructionMoveRate = 6;
	private float obstructionOffsetMax = 20; // Proximity sensor will never pull the camera further up than this amount
	private float obstructionOffset;  // how far above the computed position the camera is lifted while the target is obstructed.

	void LateUpdate () {
		if(updateTiming == UpdateTiming.Late) {
			UpdatePositionAndRotation();
		}
	}

	void FixedUpdate () {
		if(updateTiming == UpdateTiming.Fixed) {
			UpdatePositionAndRotation();
		}
	}

	bool isTargetObstructed {
		get {
			return isTargetObstructedWithCameraAtPostition( transform.position);
		}
	}

	bool isTargetObstructedWithCameraAtPostition(Vector3 position) {
		bool targetVisible = false;
		RaycastHit obstructionDetection;
		// Casting a ray from the Camera towards the target, detecting colliders between them
		if(Physics.Raycast( position, target.position - position, out obstructionDetection, GetComponent<Camera>().farClipPlane)) {
			// The view is clear only if the hit collider is part of the target object itself
			if(obstructionDetection.collider.transform.root == target.root) {
				targetVisible = true;
			}
		}
		return !targetVisible;
	}

	// Altered to be able to track unitys "vehicles" at various distances and heights. formerly, GenericVehicleCameraController, now this CameraFollowSmooth.cs
	void UpdatePositionAndRotation () {
		Vector3 newPosition = Vector3.zero;
		if(!target) {
			return;
		}
		
		float targetHeight = target.position.y + hieghtFromTarget + positionOffset.y;

		//Height Avoidance
		if(avoidRange != 0) {
			if(targetHeight >= avoidHeight - avoidRange && targetHeight <= avoidHeight + avoidRange) {
				if(targetHeight > avoidHeight) {
					//go higher
					targetHeight = avoidHeight + avoidRange;
				} else {
					//go lower
					targetHeight = avoidHeight - avoidRange;
				}
			}
		}

		float fixedHeight = targetHeight;
		if(followMode == FollowMode.OpenRotation) {
			// Calculate the current rotation angles
			float wantedRotationAngle = target.eulerAngles.y;
			float newRotationAngle = Mathf.LerpAngle(transform.eulerAngles.y, wantedRotationAngle, rotationDamping * Time.deltaTime);
			
			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler(0, newRotationAngle, 0);
			
			Vector3 newPos = target.position;
			newPos -= currentRotation * Vector3.forward * distanceFromTarget;   // Vector3.forward is equivelent to new Vector3(0, 0, 1);  currentRotation * Vector3.forward is: the axis orientation vector corresponding to where the target is pointing.. aasuming target pivot is set, and normalized.!!
			newPos += positionOffset;

			newPos.y = fixedHeight;
			newPosition = Vector3.Lerp (transform.position, newPos, rotationDamping * Time.deltaTime);
		}
		else if(followMode == FollowMode.BiasX) {
			// Calculate the current rotation angles
			float newZ = target.position.z - distanceFromTarget + positionOffset.z;
			
			float targetX = target.position.x + positionOffset.x;
			float newX = Mathf.Lerp (transform.position.x, targetX, rotationDamping * Time.deltaTime);
			
			//height = fixedHeight  :: from above : the target height, + the height of the camera, and with height avoidance.
			newPosition = new Vector3(newX, fixedHeight, newZ);
		}
		else if(followMode == FollowMode.BiasZ) {
			float targetZ = target.position.z + positionOffset.z;
			float newZ = Mathf.Lerp (transform.position.z, targetZ, rotationDamping * Time.deltaTime);
			
			float newX = target.position.x - distanceFromTarget + positionOffset.x;
			
			newPosition = new Vector3(newX, fixedHeight, newZ);
		}

		if(terrainToKeepAbove) // terrain keepaway
		{
			float terrainHeightbelowTarget = terrainToKeepAbove.SampleHeight(newPosition)+1;
			if( terrainHeightbelowTarget > newPosition.y) {
				newPosition.y = terrainHeightbelowTarget ;// only if new height will be above.
			}
		}

		// generate the final refinced camera position: note that the Height has not yet been modified by "moveUpWhenTargetObstructed""
		transform.position = newPosition; 
		
		if(moveUpWhenTargetObstructed) {
			// Height Avoidance
			if(isTargetObstructed) {
				obstructionOffset += obstructionMoveRate * Time.deltaTime;
				obstructionOffset = Mathf.Min(obstructionOffset, obstructionOffsetMax);
			} else if(obstructionOffset > 0) {
				obstructionOffset -= obstructionMoveRate * Time.deltaTime;
				obstructionOffset = Mathf.Max(obstructionOffset, 0);
				if(isTargetObstructedWithCameraAtPostition(transform.position + new Vector3(0,obstructionOffset,0))) {
					obstructionOffset += obstructionMoveRate * Time.deltaTime;
				}
			}
			transform.position += new Vector3(0,obstructionOffset,0);
		}

		if(avoidRange != 0) {
			if(transform.position.y >= avoidHeight - avoidRange && transform.position.y <= avoidHeight + avoidRange) {
				Vector3 rangePos = transform.position;
				rangePos.y = targetHeight; //targetHeight = target.position.y + hieghtFromTarget + positionOffset.y
				transform.position = rangePos;
			}
		}	

		Vector3 actualLookAtOffset = lookAtOffset; 
		if(makeLookAtOffsetForwardVectorRelative) {
			Vector3 forward = target.forward;
			forward.y = 0;
			Vector3 right = target.right;
			right.y = 0;
			actualLookAtOffset = lookAtOffset.z * forward;
			actualLookAtOffset += lookAtOffset.x * right;
		}

		Quaternion newRotation = Quaternion.LookRotation(target.position + actualLookAtOffset - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, rotationDamping * Time.deltaTime);
	}
}
