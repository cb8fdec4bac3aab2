/*
 * Loops a hint dot: it eases toward endPoint every frame and jumps back to startPoint when it
 * touches the DotEnd trigger.
 */
using UnityEngine;

public class DotScript : MonoBehaviour {

	public Transform startPoint;
	public Transform endPoint;

	bool canDotAnimate = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (canDotAnimate) {
						UpdateDotPosition ();
				}

	}

	void UpdateDotPosition()
	{
		// A lerp never quite reaches endPoint, so the loop depends on the DotEnd trigger to
		// restart.
		transform.position = Vector3.Lerp (transform.position, endPoint.position, 1.5f * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.name == "DotEnd") {
			transform.position = startPoint.position;
				}
	}
}
