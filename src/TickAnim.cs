/*
 * Plays the legacy Animation clip TickAnim or TickAnimSmall on this object from a coroutine;
 * callers return at once while the clip runs.
 */
using UnityEngine;
using System.Collections;

public class TickAnim : MonoBehaviour
{
	public void Play()
	{
		StartCoroutine(TickScale(0.5f));
	}

	public void SmallTick()
	{
		StartCoroutine(TickScaleSmall(0.5f));
	}

	IEnumerator TickScale(float seconds)
	{
		gameObject.GetComponent<Animation>().animation.Play("TickAnim");
		yield return new WaitForSeconds(1f);
	}

	IEnumerator TickScaleSmall(float seconds)
	{
		gameObject.GetComponent<Animation>().animation.Play("TickAnimSmall");
		yield return new WaitForSeconds(1f);
	}
	
}
