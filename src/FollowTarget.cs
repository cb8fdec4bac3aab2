/*
 * Copies the chosen axes of a target's position, plus the offset, onto this object each frame and
 * can also copy its rotation; with followCamera set, the main camera becomes the target every
 * frame.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
	public GameObject target;
	public Vector3 offset = new Vector3(0, 0, 0);
	
	public bool followX = true;
	public bool followY = false;
	public bool followZ = false;
	
	public bool followCamera = false;
	public bool alignToTarget = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (followCamera) {
			if (Camera.main == null) {
				return;
			}
			target = Camera.main.gameObject;
		}
		if (target) {
			Vector3 tmpPos = transform.position;

			if (followX) {
				tmpPos.x = target.transform.position.x + offset.x;
			}
			if (followY) {
				tmpPos.y = target.transform.position.y + offset.y;
			}
			if (followZ) {
				tmpPos.z = target.transform.position.z + offset.z;
			}
			
			// Axes that are not followed keep this object's own values, because tmpPos started as
			// its current position.
			transform.position = tmpPos;
			
			if (alignToTarget) {
				transform.eulerAngles = target.transform.eulerAngles;	
			}
		}
	}

}
