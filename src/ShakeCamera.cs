using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the main camera up and down over 14 steps of 0.05 seconds, about 0.7 seconds in all. The
/// steps go −0.3, +0.3, −0.15, +0.15 and so on, halving after every pair. Each pair cancels out, so
/// the camera ends where it started.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
	public void DoCameraShake ()
	{
		StartCoroutine(DoShake ());
	}
	
	IEnumerator DoShake ()
	{
		float currentAmount = 0.3f;
		for (int i = 0; i < 14; ++i)
		{
			currentAmount = -currentAmount;
			Camera.main.transform.position += new Vector3(0, currentAmount, 0); 
			yield return new WaitForSeconds(0.05f);
			if ((i % 2) == 1)
				currentAmount = currentAmount / 2;
		}
	}
}
