using UnityEngine;

public class ChestAnim : MonoBehaviour {

	public bool chestBool;

	// Update is called once per frame
	void Update () {
		if (chestBool) {
			gameObject.GetComponent<Animation>().animation.Play ("Chest_Scale");
				}
	}
}
