/*
 * While enabled, each frame holds the car at the portal and clears the mission timer through
 * MainMapController. It fades to the stunt or race scene when either paired button is tapped.
 */
using UnityEngine;

public class StadiumSelectHud : MonoBehaviour
{
	public Button2D stuntSelect1;
	public Button2D stuntSelect2;
	public Button2D trackSelect1;
	public Button2D trackSelect2;

	private MainMapController mapController;

	void Start ()
	{
		mapController = FindObjectOfType<MainMapController> ();
	}

	/// <summary>
	/// Looking the controller up again here finds it whenever the HUD is re-enabled.
	/// </summary>
	void OnEnable() {
		mapController = FindObjectOfType<MainMapController> ();
	}
	
	void Update ()
	{
		mapController.HoldCarAtPortal ();
		mapController.ClearMissionTimer ();
		if (stuntSelect1.IsTapped () || stuntSelect2.IsTapped ()) {
			SceneTransitionManager.StartFadeToNextScreen ("StadiumStuntScene");
		}
		if (trackSelect1.IsTapped () || trackSelect2.IsTapped ()) {
			SceneTransitionManager.StartFadeToNextScreen ("StadiumRaceScene");
		}
	}
}
