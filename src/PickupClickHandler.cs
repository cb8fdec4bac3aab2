/*
 * Forwards the clicked object's name and the object itself to PickupManager's button handler.
 */
using UnityEngine;

public class PickupClickHandler : MonoBehaviour {
	void OnClick() {
		Debug.Log("" + gameObject.name);
			PickupManager.instance.anyUIButtonClick(gameObject.name, gameObject);
	}
}
