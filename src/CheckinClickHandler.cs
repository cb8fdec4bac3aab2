/*
 * Forwards each OnClick message, with this object's name and itself, to CheckinManager.instance.
 */
using UnityEngine;

public class CheckinClickHandler : MonoBehaviour {
	void OnClick() {
		CheckinManager.instance.anyUIButtonClick(gameObject.name, gameObject);
	}
}
