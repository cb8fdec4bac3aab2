/*
 * Marks a map spot that the player's car can drive into to leave for another scene, and keeps in
 * PlayerPrefs the name of the last portal used in each level. Entering the trigger with a
 * Player-tagged rigidbody, or calling DoPortalTransition, starts a coroutine. The coroutine saves
 * this object's name under the current level's key. It then either switches on activationObject,
 * or frames the camera between car and portal, waits three seconds and fades to nextSceneName.
 * Tapping the 3D marker instead hands this portal to MainMapController as its target.
 */
using UnityEngine;
using System.Collections;

public class MapPortal : MonoBehaviour
{
	public const string saveKeyPrefix = "LastPortalUsed";
	public GameObject activationObject;
	public ButtonIn3D markerButton;
	private bool isTransitioning;
	public string nextSceneName = "CarWashScene";

	/// <summary>
	/// Reads the first child transform, so the portal needs at least one child or GetChild throws.
	/// </summary>
	public Vector3 returnPosition {
		get {
			return transform.GetChild (0).position;
		}
	}
	public Vector3 returnEulers {
		get {
			return transform.GetChild (0).eulerAngles;
		}
	}
	
	public Texture mapMarkerTexture {
		get {
			return markerButton.renderer.material.mainTexture;
		}
	}

	/// <summary>
	/// Keys are the prefix plus a level name; in a level named MapScene the key is
	/// LastPortalUsedMapScene.
	/// </summary>
	private static string saveKey {
		get {
			return saveKeyPrefix + Application.loadedLevelName;
		}
	}

	public static string lastSavedPortalForThisLevel {
		get {
			return PlayerPrefs.GetString (saveKey);
		}
	}

	public static void SavePortal (string name)
	{
		PlayerPrefs.SetString (saveKey, name);
	}

	public static void SavePortalForLevel (string name, string levelName)
	{
		PlayerPrefs.SetString (SaveKeyForLevel (levelName), name);
	}

	private static string SaveKeyForLevel (string levelName)
	{
		return saveKeyPrefix + levelName;
	}

	void Update ()
	{
		if (markerButton.IsTapped ()) {
			MainMapController.SetTargetPortal (this);
		}
	}
	
	void OnTriggerEnter (Collider otherCollider)
	{
		if (isTransitioning) {
			return;
		}
		if (!otherCollider.attachedRigidbody) {
			return;
		}
		if (otherCollider.attachedRigidbody.gameObject.tag == "Player") {
			DoPortalTransition ();
		}
	}

	public void DoPortalTransition ()
	{
		if (isTransitioning) {
			return;
		}
		StartCoroutine (DoPortalTransitionThread ());
	}

	IEnumerator DoPortalTransitionThread ()
	{
		if (!isTransitioning) {
			isTransitioning = true;

			SavePortal (name);
			
			if (activationObject) {
				activationObject.SetActive (true);
				// Only this branch clears isTransitioning, so it can fire again; the scene-change
				// branch keeps it set.
				isTransitioning = false;
			} else {
				// Midpoint between car and portal; a car at x=0 and a portal at x=20 give x=10,
				// then 15 units up.
				Vector3 targetPosition = CarLoader.playerGameObject.transform.position + (transform.position - CarLoader.playerGameObject.transform.position) / 2;
				targetPosition.y += 15;
				MainMapController.SetCameraOverview (targetPosition, transform);
			
				yield return new WaitForSeconds (3.0f);

			
				SceneTransitionManager.StartFadeToNextScreen (nextSceneName);
			}
		}
	}
}
