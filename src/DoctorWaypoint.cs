/*
 * Chains waypoint objects by holding a reference to the next one.
 */
using UnityEngine;

public class DoctorWaypoint : MonoBehaviour {
	public GameObject nextWaypoint;
	
}
