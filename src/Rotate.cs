/*
 * Spins the object every frame at a fixed rate per axis, in world or local Euler angles.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 rotationRate = Vector3.zero;
	public bool useLocalEulers = false;
	private float elapsedTime = 0.0f;
	
	void Update () 
	{
		Vector3 eulerAngles = transform.eulerAngles;
		if (useLocalEulers)
		{
			eulerAngles = transform.localEulerAngles;
		}
		// The rate is in degrees per second, so a y rate of 90 at 0.02 s per frame adds 1.8
		// degrees.
		eulerAngles += (rotationRate * Time.deltaTime);
		ClampAngles(ref eulerAngles);
		if (useLocalEulers)
		{
			transform.localEulerAngles = eulerAngles;
		}
		else
		{
			transform.eulerAngles = eulerAngles;
		}
	}
	
	void ClampAngles(ref Vector3 angles)
	{
		if (angles.x < 0) angles.x += 360;
		if (angles.y < 0) angles.y += 360;
		if (angles.z < 0) angles.z += 360;
		
		if (angles.x > 360) angles.x -= 360;
		if (angles.y > 360) angles.y -= 360;
		if (angles.z > 360) angles.z -= 360;
	}
}
