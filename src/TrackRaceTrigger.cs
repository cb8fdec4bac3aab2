/*
 * A trigger zone that reports the player's car to the race controller whenever a rigidbody tagged
 * Player is inside it, both on entry and on every physics step while it stays.
 */
using UnityEngine;

public class TrackRaceTrigger : MonoBehaviour 
{
	// find the gameobject that controls the race so that we can call a method on it
	TrackRaceController raceController;
	
	// Use this for initialization
	void Start () 
	{
		// Takes the first controller found; the guard in OnTriggerEnter skips reporting if none
		// exists.
		raceController = FindObjectOfType<TrackRaceController>();
	}
	
	/// <summary>
	/// Repeats the entry handling each physics step, so DoRaceWin must tolerate repeated calls.
	/// </summary>
	void OnTriggerStay(Collider contactCollider)
	{
		// handle the same as if we hadn't stayed, since the response
		// we need is the same: see if the player is touching and
		// process accordingly
		OnTriggerEnter(contactCollider);
	}
	
	// take care of noting when the racer hits the mid point or end point
	void OnTriggerEnter(Collider contactCollider)
	{
		// have to use this method so that we can determine the full id of the
		// object that we collided with
		
		if (!contactCollider.attachedRigidbody)
		{
			// only concerned with RigidBody components
			return;
		}
		
		// Reads the tag from the rigidbody's object, so child colliders of the car still count and
		// the untagged opponent is ignored.
		var racingVehicleTag = contactCollider.attachedRigidbody.gameObject.tag;
		
		if (racingVehicleTag == "Player" && raceController)
		{
			// the player has hit our target!

			raceController.HandleTrigger(this);
		}
	}
	
}
