/*
 * Gives a collider's GameObject a display name. GetFromCollider returns that component, or null.
 */
using UnityEngine;

public class TapObject : MonoBehaviour {

	public string displayName;

	public static TapObject GetFromCollider(Collider collider) {
		return collider.gameObject.GetComponent<TapObject>();
	}
}
