/*
 * Starts a fade to nextSceneName when this object's Button2D is tapped or joystick button 0 is
 * pressed.
 */
using UnityEngine;

public class GoButton : MonoBehaviour {
	public string nextSceneName = "MapScene";
	
	void Update () {
		if (this.GetComponent<Button2D>().IsTapped() ||
			( Input.GetKeyDown(KeyCode.JoystickButton0) )
			) {
			SceneTransitionManager.StartFadeToNextScreen(nextSceneName, false);
		}
	}
}
