/*
 * Eases this object toward targetPosition, in local or world space as useLocalPosition chooses, in
 * the callback that timing selects. Awake stores the start position and the inspector target,
 * which MoveBackToStart and MoveIn set as the target again.
 */
using UnityEngine;

public class MoveTo : MonoBehaviour {
	private Vector3 startingPosition;
	private Vector3 startingTargetPosition;
	public Vector3 targetPosition;
	public float rate;
	
	public bool smooth;
	public bool useLocalPosition;
	
	public enum Timing
	{
		Update,
		LateUpdate,
		FixedUpdate,
	}
	
	public Timing timing;
	
	/// <summary>
	/// SmoothDamp's running velocity, carried from one call to the next.
	/// </summary>
	private Vector3 velocity;
	
	void Awake()
	{
		startingPosition = useLocalPosition ? transform.localPosition : transform.position;
		startingTargetPosition = targetPosition;
	}
	
	private void Update()
	{
		if (timing==Timing.Update)
		{
			UpdateMoveTo();
		}
		
	}
	
	private void FixedUpdate()
	{
		if (timing==Timing.FixedUpdate)
		{
			UpdateMoveTo();
		}
		
	}
	
	private void LateUpdate()
	{
		if (timing==Timing.LateUpdate)
		{
			UpdateMoveTo();
		}
		
	}
	
	public void MoveBackToStart()
	{
		targetPosition = startingPosition;
	}
	public void MoveIn()
	{
		targetPosition = startingTargetPosition;
	}
	
	private void UpdateMoveTo()
	{
		if (useLocalPosition)
		{
    		if (smooth)
    		{
    			transform.localPosition = Vector3.SmoothDamp( transform.localPosition, targetPosition, ref velocity, rate);
    		}else
    		{
    			// Moves a fixed share of the remaining gap on each call: rate 5 with a 0.02 s step
    			// covers 10%, so the object closes in without ever exactly arriving.
    			transform.localPosition = Vector3.Lerp( transform.localPosition, targetPosition, rate*Time.deltaTime);
    		}
		}else
		{
			if (smooth)
			{
				transform.position = Vector3.SmoothDamp( transform.position, targetPosition, ref velocity, rate);
			}else
			{
				transform.position = Vector3.Lerp( transform.position, targetPosition, rate*Time.deltaTime);
			}	
		}
	}
}
