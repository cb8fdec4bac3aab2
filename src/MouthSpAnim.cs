/*
 * Plays the Mouth_Scale animation every frame while mouthspBool is true.
 */
using UnityEngine;

public class MouthSpAnim : MonoBehaviour {

	public bool mouthspBool;

	void Update () {
		if(mouthspBool){
			gameObject.GetComponent<Animation>().animation.Play("Mouth_Scale");
		}
	}
}
