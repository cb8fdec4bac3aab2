/*
 * Gives the stunt controller a one-time smash award when a Player-tagged root collides, then
 * removes this component.
 */
using UnityEngine;

public class StuntPointTrigger : MonoBehaviour
{
	private StuntGameController controller;
	public int points = 1000;
	
	void Start ()
	{
		controller = FindObjectOfType<StuntGameController> ();
	}

	private void OnCollisionEnter (Collision info)
	{
		// Using the root lets a hit on any child collider of the car count.
		GameObject go = info.collider.transform.root.gameObject;
		if (go.tag == "Player") {
			controller.DoSmashPoints (points);
			Destroy (this);
			enabled = false;
		}
	}
}
