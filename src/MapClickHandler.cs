/*
 * Forwards NGUI clicks to MapManager.instance using this object's name as the button key.
 */
using UnityEngine;

public class MapClickHandler : MonoBehaviour {

	void OnClick() {
		MapManager.instance.anyUIButtonClick(this.gameObject.name, this.gameObject);
	}

}
