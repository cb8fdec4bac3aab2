/*
 * Each frame sets every local Euler axis to magnitude times the sine of time times rate, so the
 * object swings between plus and minus magnitude degrees.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {
	
	public Vector3 rotationMagnitude;
	public Vector3 rotationRate;
	
	void Update () {
		Vector3 rotation = transform.localEulerAngles;
		
		rotation.x = rotationMagnitude.x * Mathf.Sin(Time.time * rotationRate.x);
		rotation.y = rotationMagnitude.y * Mathf.Sin(Time.time * rotationRate.y);
		rotation.z = rotationMagnitude.z * Mathf.Sin(Time.time * rotationRate.z);
		
		transform.localEulerAngles = rotation;
	}
}
