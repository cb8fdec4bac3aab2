/*
 * Adds up, in signed degrees, how far its object has turned about each world axis since the last
 * Reset. For each axis it projects a direction onto the plane across that axis: forward for X and
 * Y, up for Z. It then takes the unsigned angle to last frame's projection and signs it by that
 * axis's component of their cross product.
 */
using UnityEngine;

public class RotationCounter : MonoBehaviour
{
	private float totalRotationX = 0;
	private float totalRotationY = 0;
	private float totalRotationZ = 0;

	public Vector3 rotationCounter
	{
		get {
			return new Vector3(totalRotationX, totalRotationY, totalRotationZ);
		}
	}

	private Vector3 lastPointY;
	void Start()
	{
		lastPointY = transform.TransformDirection(Vector3.forward);
		lastPointY.y = 0;
		lastPointX = transform.forward;
		lastPointX.x = 0;
		lastPointZ = transform.up;
		lastPointZ.z = 0;
	}

	/// <summary>
	/// Re-seeds the last points from the current orientation, so any tilt already present is not
	/// counted.
	/// </summary>
	public void Reset()
	{
		totalRotationX = totalRotationY = totalRotationZ = 0;
		lastPointX = transform.forward;
		lastPointX.x = 0;
		lastPointY = transform.forward;
		lastPointY.y = 0;
			lastPointZ = transform.up;
			lastPointZ.z = 0;
	}

	void Update()
	{
		UpdateRotationX();
		UpdateRotationY();
		UpdateRotationZ();
	}

	private Vector3 lastPointX;
	void UpdateRotationX()
	{
		Debug.DrawLine(transform.position, transform.position + transform.forward*2, Color.red);
		Vector3 relativePoint = transform.forward;
		relativePoint.x = 0;

		float angle = Vector3.Angle(lastPointX, relativePoint);
		if (Vector3.Cross(lastPointX, relativePoint).x < 0)
		{
			angle *= -1;
		}

		// The signed angle lies in -180..180, so this drops only exactly +180; turning 10 degrees
		// a frame for 36 frames adds 360.
		if (angle < 180)
		{
			totalRotationX += angle;
		}

		lastPointX = relativePoint;
	}

	void UpdateRotationY()
	{
			Vector3 relativePoint = transform.forward;
			relativePoint.y = 0;
			float angle = Vector3.Angle(lastPointY, relativePoint);
			if (Vector3.Cross(lastPointY, relativePoint).y < 0)
			{
				angle *= -1;
			}

			if (angle < 180)
			{
				totalRotationY += angle;
			}

			lastPointY = relativePoint;
	}

	private Vector3 lastPointZ;
	void UpdateRotationZ()
	{
		Debug.DrawLine(transform.position, transform.position + transform.up*2, Color.yellow);
		Vector3 relativePoint = transform.up;
		relativePoint.z = 0;

		float angle = Vector3.Angle(lastPointZ, relativePoint);
		if (Vector3.Cross(lastPointZ, relativePoint).z < 0)
		{
			angle *= -1;
		}

		if (angle < 180)
		{
			totalRotationZ += angle;
		}

		lastPointZ = relativePoint;
	}

	void OnGUI()
	{
	}


}
