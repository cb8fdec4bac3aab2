/*
 * Activates target when a rigidbody tagged Player collides, and by default detaches target from
 * its parent.
 */
using UnityEngine;

public class EnableObjectOnCollision : MonoBehaviour {
	public GameObject target;
	public bool freeTargetFromParent = true;
	
	void OnCollisionEnter(Collision info)
	{
		if (info.collider.attachedRigidbody && info.collider.attachedRigidbody.tag == "Player")
		{
			target.SetActive(true);
			if (freeTargetFromParent)
			{
				target.transform.parent = null;
			}
		}
	}
}
