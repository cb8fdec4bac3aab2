/*
 * Plays this object's default legacy animation on Start; StopAnim stops every clip on it.
 */
using UnityEngine;

public class TitleAnim : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		gameObject.GetComponent<Animation>().animation.Play();
	}

	public void StopAnim()
	{
		gameObject.GetComponent<Animation>().animation.Stop();
	}

}
