/*
 * Tints this object's material with a random colour at start.
 */
using UnityEngine;

public class ColorRandomizer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector3 color = new Vector3(Random.Range(.25f, 1.001f), Random.Range(.25f, 1.001f), Random.Range(.25f, 1.001f));
		// Normalizing gives unit length, so (1,1,1) becomes about 0.577 per channel.
		color = color.normalized;

		renderer.material.color = new Color(color.x,color.y,color.z);
	}
}
