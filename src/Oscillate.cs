/*
 * Makes an object sway by adding per-axis sine waves to its starting rotation and scale, and
 * optionally its position, every frame. Start records the base values, so each Update offsets from
 * them instead of accumulating. Reset restores rotation and scale once Update has run.
 */
using UnityEngine;

public class Oscillate : MonoBehaviour {
	public bool randomizeOffset = true;
	private float timeOffset;
	public Vector3 oscillationAmount;
	public Vector3 oscillationRate;
	public Vector3 scaleAmount;
	public Vector3 scaleRate;
	public Vector3 positionAmount;
	public Vector3 positionRate;
	private bool hasRun=false;
	private Vector3 startingEulers;
	private Vector3 startingScale;
	private Vector3 startingPosition;
	public bool useLocalTransforms;
	
	void Start()
	{
		startingEulers = transform.eulerAngles;
		startingPosition = transform.position;
		if (useLocalTransforms)
		{
			startingEulers = transform.localEulerAngles;
			startingPosition = transform.localPosition;
		}
		startingScale = transform.localScale;
		if (randomizeOffset)
		{
			// A random phase keeps many copies of this object from moving in step.
			timeOffset = Random.Range(0.001f, 109.999f);
		}
	}
	
	void Update () {
		hasRun = true;
		Vector3 tempEulers;
		float tOffset=Time.time+timeOffset;
		tempEulers.x = startingEulers.x + Mathf.Sin (tOffset * oscillationRate.x)*oscillationAmount.x;
		tempEulers.y = startingEulers.y + Mathf.Sin (tOffset * oscillationRate.y)*oscillationAmount.y;
		tempEulers.z = startingEulers.z + Mathf.Sin (tOffset * oscillationRate.z)*oscillationAmount.z;
		
		if (useLocalTransforms)
		{
			transform.localEulerAngles = tempEulers;
		}else
		{
			transform.eulerAngles = tempEulers;
		}
		Vector3 tempScale;
		// Scale swings by a fraction of the starting size. For example, a start of 2 with
		// scaleAmount 0.25 ranges from 1.5 to 2.5.
		tempScale.x = startingScale.x + startingScale.x* Mathf.Sin (tOffset * scaleRate.x)*scaleAmount.x;
		tempScale.y = startingScale.y + startingScale.y* Mathf.Sin (tOffset * scaleRate.y)*scaleAmount.y;
		tempScale.z = startingScale.z + startingScale.z* Mathf.Sin (tOffset * scaleRate.z)*scaleAmount.z;
		transform.localScale= tempScale;
		// When no amount is positive, position is never written, so other movement of the object
		// is not overwritten.
		if (positionAmount.x>0 || positionAmount.y > 0 || positionAmount.z>0)
		{
		    Vector3 tempPosition;
		    tempPosition.x = startingPosition.x + Mathf.Sin (tOffset * positionRate.x)*positionAmount.x;
		    tempPosition.y = startingPosition.y + Mathf.Sin (tOffset * positionRate.y)*positionAmount.y;
		    tempPosition.z = startingPosition.z + Mathf.Sin (tOffset * positionRate.z)*positionAmount.z;
    		if (useLocalTransforms)
	    	{
		    	transform.localPosition = tempPosition;
    		}else
	    	{
		    	transform.position = tempPosition;
    		}
        }
	}
	
	public void Reset()
	{
		// Before the first Update the start values may not be recorded yet, so nothing is
		// restored.
		if (hasRun)
		{
			if (useLocalTransforms)
			{
				transform.localEulerAngles = startingEulers;
			}else
			{
				transform.eulerAngles = startingEulers;
			}
			transform.localScale=startingScale;
		}
	}
	
}
