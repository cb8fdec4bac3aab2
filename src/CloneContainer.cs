/*
 * Copies the first child cloneCount times and parents each copy under this object.
 */
using UnityEngine;

public class CloneContainer : MonoBehaviour {

	public int cloneCount = 100;
	public Vector3 offset = new Vector3(1,1,1);

	// Use this for initialization
	void Start () {
		GameObject currentObject = transform.GetChild(0).gameObject;
		for (int i = 0; i < cloneCount; i++) {
			// Clone i sits (i+1) offsets from the original, so with offset (1,1,1) clone i=2 lands
			// 3 units along each axis.
			GameObject newClone = Instantiate(currentObject, currentObject.transform.position + (offset * (i+1)), currentObject.transform.rotation) as GameObject;
			newClone.transform.parent = transform;
		}
	}
}
