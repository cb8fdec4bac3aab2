/*
 * Pans a camera held at a fixed rotation: Start sets standardRotation, and LateUpdate moves it
 * along its local x and z by the axis input. It then restores the world height, so the tilted
 * camera stays at one level.
 */
using UnityEngine;

//##---Script for moving camera with keys - Horizontal and Vertical axes at any scene
public class CameraController : MonoBehaviour 
{
	public float speedX= 5;
	public float speedY= 5;
	public Vector3 standardRotation = new Vector3(45,45,0);

	void Start () 
	{	
		transform.eulerAngles = standardRotation;
	}

	void LateUpdate()
	{
		MoveCamera ();
	}
	
	void MoveCamera()
	{
		float theY = transform.position.y;
		// Speeds apply per frame, not per second: full Horizontal input with speedX 5 moves the
		// camera 5 local units every frame.
		transform.Translate(new Vector3(speedX * Input.GetAxis("Horizontal"), 0, speedY * Input.GetAxis("Vertical")), Space.Self);
		transform.position = new Vector3 (transform.position.x, theY, transform.position.z);
	}
}
