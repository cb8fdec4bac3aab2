/*
 * Turns this object toward target in whichever update callback timing selects, snapping with
 * Transform.LookAt or, with useLerp, rotating part of the way on each call.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {
	public Transform target;
	public bool isInverted;
	public enum LookAtTiming
	{
		FixedUpdate,
		Update,
		LateUpdate,
	}
	public LookAtTiming timing = LookAtTiming.LateUpdate;
	public bool useLerp;
	public float lerpRate;
	private void LateUpdate(){
	    if (timing==LookAtTiming.LateUpdate)
	    {
		    DoLookAt();
	    }
	}
	private void Update(){
		if (timing==LookAtTiming.Update)
		{
			DoLookAt();
		}
	}
	private void FixedUpdate(){
		if (timing==LookAtTiming.FixedUpdate)
		{
			DoLookAt();
		}
	}
	
	private void DoLookAt()
	{
		Vector3 lookAtTarget = target.position;
		if (isInverted)
		{
			// Mirrors the target through this object so that it faces away: at the origin, a
			// target at (1,0,0) gives an aim of (-1,0,0).
			lookAtTarget = 2*transform.position - target.position;
		}
		if (useLerp)
		{
			Vector3 lookDirection=(lookAtTarget - transform.position);
			Quaternion rotation = Quaternion.LookRotation(lookDirection);
		    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, lerpRate);	
		}else
		{
			transform.LookAt(lookAtTarget);
		}	
	}
}
