/*
 * Slides this object along X and Z while the user drags with one finger or the left mouse button.
 * FixedUpdate turns each step's pointer movement into a fraction of screen width. UpdatePosition
 * scales that by slideRate and clamps the result between min and max. OnGUI can show the recorded
 * deltas for debugging.
 */
using UnityEngine;

public class TouchSlide : MonoBehaviour {
	
	/// <summary>
	/// A position of -1 means there is no previous sample, so the first sample after a press only
	/// records where it is.
	/// </summary>
	Vector3 lastMousePosition = new Vector3(-1, -1, -1);
	Vector3 lastTouchPosition = new Vector3(-1, -1, -1);
	
	public Vector3 min = new Vector3(-10, -10, -100);
	public Vector3 max = new Vector3(10, 10, 100);
	public float slideRate = 60;
	
	public enum SlideXMapping { x, y, z };
	public enum SlideYMapping { x, y, z };
	public SlideXMapping slideXMapping;
	public SlideYMapping slideYMapping = SlideYMapping.z;

	public bool showDebug;
	Vector3 lastDeltaPosition = Vector3.zero;
	Vector3 maxDelta = Vector3.zero;
	float xAccumulator = 0;
	
	void FixedUpdate () {

		if (Input.touchCount == 1) {
		
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began || lastTouchPosition.x == -1) {
				lastTouchPosition = touch.position;
			} 
			else if (touch.phase == TouchPhase.Moved) {

				Vector3 phonePosition = touch.position;
				Vector3 distanceSinceLastFrame = phonePosition - lastTouchPosition;
				xAccumulator += distanceSinceLastFrame.x;
				lastTouchPosition = touch.position;
				// Movement is negated and divided by Screen.width. On a 1000-pixel-wide screen, a
				// 100-pixel drag to the right gives -0.1, which slideRate 60 turns into 6 units
				// toward -x.
				UpdatePosition(-1 * distanceSinceLastFrame / Screen.width);
			}
		}
		else if (Input.GetMouseButton(0)) {
		
			// mouse
			if (lastMousePosition.x != -1) {
			
				UpdatePosition(-1 * (Input.mousePosition - lastMousePosition) / Screen.width);
				xAccumulator += (Input.mousePosition - lastMousePosition).x;
			}
			
			lastMousePosition = Input.mousePosition;
		} else {
			lastMousePosition = new Vector3(-1, -1, -1);
			lastTouchPosition = new Vector3(-1, -1, -1);
		}
	}
	
	 void UpdatePosition(Vector3 deltaPosition) {
	 	if (deltaPosition.magnitude == 0) {
			return;
		}
		// Stored as a percentage of screen width for the debug display.
		lastDeltaPosition = deltaPosition * 100;
		
		// Any MoveTo on this object is turned off when the user drags it, so only the drag moves
		// it.
		if (GetComponent<MoveTo>()) {
			GetComponent<MoveTo>().enabled = false;
		}
		
		Vector3 position = transform.position;
		if (slideXMapping == SlideXMapping.x) {
			position.x += deltaPosition.x * slideRate;
			position.x = Mathf.Clamp(position.x, min.x, max.x);
		}
		
		if (slideYMapping == SlideYMapping.z) {
			position.z += deltaPosition.y * slideRate;
			position.z = Mathf.Clamp(position.z, min.z, max.z);
		}
		
		transform.position = position;
	}
	
	
	 void OnGUI() {
		if (showDebug) {
			
			if (lastDeltaPosition.magnitude > maxDelta.magnitude) {
				maxDelta = lastDeltaPosition;
			}
		
			string message =  "Last delta %: " + lastDeltaPosition;
			message += "\nMax delta %: " + maxDelta;
			message += "\nScreen width: " + Screen.width + " - xAccumulator: " + xAccumulator;
			message += "\nxAccum %: " + xAccumulator / Screen.width * 100;
			
			GUI.contentColor = Color.black;
			GUI.Label(new Rect(2, 2, 500, 500), message);
			GUI.contentColor = Color.white;
			GUI.Label(new Rect(0, 0, 500, 500), message);
		}
	}	
}
