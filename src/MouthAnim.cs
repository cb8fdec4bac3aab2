/*
 * Plays the Mouth_Scale animation every frame while mouthBool is true.
 */
using UnityEngine;

public class MouthAnim : MonoBehaviour {

	public bool mouthBool;

	void Update () {
		if(mouthBool){
			gameObject.GetComponent<Animation>().animation.Play("Mouth_Scale");
		}
	}
}
