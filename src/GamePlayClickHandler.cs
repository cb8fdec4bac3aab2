/*
 * Forwards each OnClick message, with this object's name and itself, to GamePlay's instance.
 */
using UnityEngine;

public class GamePlayClickHandler : MonoBehaviour {
	void OnClick() {
		GamePlay.getInstance().anyUIButtonClick(gameObject.name, gameObject);
	}
}
