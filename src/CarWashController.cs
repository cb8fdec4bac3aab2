/*
 * Runs the car wash as a state machine. Detector objects report collisions to
 * OnRemoteCollisionEnter, which picks a stage from the detector's name, sets state and stamps
 * stageStartTime. Update then acts on the current state each frame. In the soap, water and air
 * stages the car is frozen in place, and its sprayers run while the player touches or clicks, or
 * on their own after five seconds, until EndSprayerStage releases the car at eight seconds. Moving
 * and Rollers drive the car forward, and Showoff pins it to a spinning pedestal and arms the
 * continue button.
 */
using System;
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

public class CarWashController : MonoBehaviour
{
	/// <summary>
	/// A sprayer stage ends this many seconds after stageStartTime, whether or not there was input.
	/// </summary>
	const float StageTotalDuration = 8.0f;
	/// <summary>
	/// After this many seconds the sprayers run without input. For example, a stage begun at t=10
	/// auto-sprays from t=15 and ends after t=18.
	/// </summary>
	const float StageWaitForInputDuration = 5.0f;

	public enum CarWashState
	{
		Moving,
		Soap,
		Rollers,
		Water,
		Air,
		Showoff
	}

	/// <summary>
	/// Starts as Moving, the enum's first member, so the car is driven forward from the first
	/// frame.
	/// </summary>
	CarWashState state;
	
	Vector3 movementForce = new Vector3(1000, 0, 0);
	public Button2D continueButton;
	GameObject touchIndicator;
	public string nextLevelName;
	public AudioClip sprayClip;
	public AudioClip blowClip;
	public AudioClip touchIndicatorClip;
	public AudioClip backgroundMachineryClip;
	public AudioClip showoffClip;
	
	
	CarController carController;
	
	// containers for each system
	GameObject soapSprayers;
	GameObject waterSprayers;
	GameObject airSprayers;
	GameObject sparkles;
	GameObject pedastal;
	
	// For debugging
	public bool showDebug;
	
	// How far in "x" axis the car must travel in the end to have removed the stickers from the roller stage.
	public float stickerRemovalX = 12.4f;
	
	// Time at which stage began
	float stageStartTime;

	void Start()
	{
		// Obtain car controller, limit its speed and silence its audio.
		carController = CarLoader.playerCarComponent;
		// Start depends on CarLoader having already set playerCarComponent and playerGameObject.
		// The car's maximum speed is set to 3 for this scene.
		carController.SetMaxSpeed(3.0f);
		CarLoader.playerGameObject.GetComponent<CarAudio>().KillAllAudio();

		// Set rotation
		CarLoader.playerGameObject.transform.eulerAngles = new Vector3(0, 90, 0);
		
		// Apply collision layers to the car from this scene
		Collider[] colliders = CarLoader.playerGameObject.GetComponentsInChildren<Collider>();
		// Every collider in the car's hierarchy is moved onto the SplatterTarget layer, whatever
		// layer it had before.
		foreach (Collider collider in colliders)
			collider.gameObject.layer = LayerMask.NameToLayer("SplatterTarget");
		
		// Obtain references to sprayer parents
		soapSprayers = GameObject.Find("SoapSprayers");
		// GameObject.Find returns null for a missing name. The sprayer helpers check for that, but
		// pedastal and sparkles are used in BeginShowoffStage without a check.
		waterSprayers = GameObject.Find("WaterSprayers");
		airSprayers = GameObject.Find("AirSprayers");
		sparkles = GameObject.Find("Sparkles");
		pedastal = GameObject.Find("Pedastal");
		
		// Attach camera to target
		CameraFollowSmooth cmm = Camera.main.GetComponent<CameraFollowSmooth>();
		// An existing CameraFollowSmooth is given the car as its target. Otherwise a FollowTarget
		// is added, and the camera is turned to face the car once.
		if (cmm)
		{
			cmm.target = CarLoader.playerGameObject.transform;
		}
		else
		{
			// Attach camera to target
			FollowTarget ft = Camera.main.gameObject.AddComponent<FollowTarget>();
			ft.target = CarLoader.playerGameObject;
			ft.transform.LookAt(CarLoader.playerGameObject.transform);
		}
		
		// Touch/click indicator
		touchIndicator = GameObject.Find("TouchIndicator");
		
		// Play background machinery sound
		if (backgroundMachineryClip)
			AudioSource.PlayClipAtPoint(backgroundMachineryClip, Vector3.zero);
	}

	void OnGUI()
	{
		// Show debug
		if (showDebug)
			GUI.Label(new Rect(0, 0, 200, 200), "State: " + state);
	}
	
	/// <summary>
	/// Returns true only for a touch or left click that began this frame, so a held touch counts
	/// once. The stage checks in Update use touchCount instead, which includes held touches.
	/// </summary>
	bool GetScreenTap(out Vector3 position)
	{
		position = Vector3.zero;

		for (int i=0; i<Input.touchCount; i++)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				position = Input.GetTouch(i).position;
				return true;
			}
		}
		
		// mouse button
		if (Input.GetMouseButtonDown(0))
		{
			position = Input.mousePosition;
			return true;
		}

		return false;
	}

	// Recursively destroy any sticker below this transform where the x coordinate is past a certain point.
	void RemoveStickersRollers(GameObject gameObject)
	{
		// Recurse to find appropriate parent for item in question.
		foreach (Transform child in gameObject.transform)
		{
			// Children are visited before the node itself, so the whole subtree is always scanned.
			RemoveStickersRollers(child.gameObject);
		}
		
		// handle current level
		PooledGameObject pgo = gameObject.GetComponent<PooledGameObject>();
		if (pgo)
		{
			// Only pooled objects whose world x is past stickerRemovalX (12.4 by default) go back
			// to the pool. Any still short of it are checked again on later frames.
			if (pgo.transform.position.x > stickerRemovalX)
			{
				pgo.ReturnToPool();
			}
		}
	}

	/// <summary>
	/// Called every frame in Moving and Rollers. It locks only rotation so the car can move freely,
	/// then calls Move(0, 1) on the controller.
	/// </summary>
	void MoveToNextArea()
	{
		// Ensure sprayers off
		TurnOffSprayers(soapSprayers);
		
		// Disable touch indicator
		if (touchIndicator != null)
			touchIndicator.SetActive(false);
		
		// Move off screen		
		CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		if (carController != null)
		{
			carController.Move(0.0f, 1.0f);
		}
	}

	void Update()
	{
		// cancel
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape starts the fade back to MapScene, but the rest of Update still runs this
			// frame.
			SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
		}
		
		// Moving
		if (state == CarWashState.Moving)
		{
			// Drive on to the next area
			MoveToNextArea();
		}
		// Rollers
		else if (state == CarWashState.Rollers)
		{
			// Drive on to the next area
			MoveToNextArea();

			// The car's whole hierarchy is rescanned every frame while in this state.
			RemoveStickersRollers(CarLoader.playerGameObject);
		}
		// Soap stage
		else if (state == CarWashState.Soap)
		{
			// The sprayers are stopped each frame and restarted below only while input or the
			// timeout holds, so lifting the finger before five seconds stops the spray.
			TurnOffSprayers(soapSprayers);
			
			if (Time.time > (stageStartTime + StageTotalDuration))
			{
				EndSprayerStage();
			}
			else
			{
				// Turn on if user clicked, or if 5 seconds have passed
				if (Input.GetMouseButton(0) || (Input.touchCount>0))
				{
					TurnOnSprayers(soapSprayers);
				}
				else if (Time.time > (stageStartTime + StageWaitForInputDuration))
				{
					TurnOnSprayers(soapSprayers);
				}
			}
		}
		// Water stage
		else if (state == CarWashState.Water)
		{
			// Clear any remaining stickers from the soap stage
			Sticker.ClearStickerFile(carController.stickerFileName);
			// Reached only after the sticker file named by the car controller has been cleared,
			// which happens on every Water frame.
			TurnOffSprayers(waterSprayers);

			if (Time.time > (stageStartTime + StageTotalDuration))
			{
				EndSprayerStage();				
			}
			else
			{
				// Turn on if user clicked, or if 5 seconds have passed
				if (Input.GetMouseButton(0) || (Input.touchCount>0))
				{
					TurnOnSprayers(waterSprayers);
				}
				else if (Time.time > (stageStartTime + StageWaitForInputDuration))
				{
					TurnOnSprayers(waterSprayers);
				}
			}
		}
		// Air stage
		else if (state == CarWashState.Air)
		{
			TurnOffSprayers(airSprayers);
			
			float numStickersToRemovePerSecond = 200.0f;
			float numStickersToRemove = numStickersToRemovePerSecond * Time.deltaTime;
			
			if (Time.time > stageStartTime + StageTotalDuration)
			{
				EndSprayerStage();				
			}
			else
			{
				// Turn on if user clicked, or if 5 seconds have passed
				if (Input.GetMouseButton(0) || (Input.touchCount>0))
				{
					TurnOnSprayers(airSprayers, blowClip);
					
					// The float bound rounds the count up. At 60 fps, 200*(1/60)=3.33, and i takes
					// 0,1,2,3, so four stickers are removed that frame.
					for (int i=0; i<numStickersToRemove; i++)
						RemoveNextSticker(CarLoader.playerGameObject.transform);
				}
				else if (Time.time > stageStartTime + StageWaitForInputDuration)
				{
					TurnOnSprayers(airSprayers, blowClip);
					for (int i=0; i<numStickersToRemove; i++)
						RemoveNextSticker(CarLoader.playerGameObject.transform);
				}
			}
		}
		// Result and continue display
		else if (state == CarWashState.Showoff)
		{
			// The car is re-pinned every frame so it turns with the rotating pedestal.
			PinVehicleToPedastal();
			
			// Continue button (3 seconds)
			if (Time.time > (stageStartTime + 3.0f))
			{
				// Three seconds after the showoff stage starts, FlashText on the continue button
				// is enabled, and it is set again on every later frame.
				if (continueButton != null)
				{
					FlashText ft = continueButton.GetComponent<FlashText>();
					if (ft)
						ft.enabled = true;
				}
			}
		}
		
		// Pass screen taps on to any tap target hit.
		Vector3 screenPos = Vector3.zero;
		// This raycast runs in every state. The first collider hit gets DoTapped if it has a
		// TapTarget.
		if (GetScreenTap(out screenPos))
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit hit = new RaycastHit();
			
			if (Physics.Raycast(ray, out hit))
			{
				TapTarget tapTarget = hit.collider.GetComponent<TapTarget>();
				
				if (tapTarget)
				{
					tapTarget.DoTapped();
				}
			}
		}
		
		// Next Level
		if (continueButton != null)
		{
			if (continueButton.IsTapped())
			{
				SceneTransitionManager.StartFadeToNextScreen(nextLevelName, false);
			}
		}
	}
	
	/// <summary>
	/// data.source is the detector that was hit, and its name picks the stage. Contacts from
	/// colliders without a rigidbody, or not belonging to the player car, are ignored.
	/// </summary>
	void OnRemoteCollisionEnter(ColliderNotify.ColliderNotifyData data)
	{
		if (!data.incomingCollider.attachedRigidbody)
			return;
		
		// Check whether it was the car that we have collided with
		if (data.incomingCollider.attachedRigidbody.gameObject != CarLoader.playerGameObject.rigidbody.gameObject)
			return;
		
		// Soap
		if (data.source.name.Contains("SoapStage"))
		{
			BeginSoapStage();
			// Removing the detector means this stage can be started only once.
			Destroy(data.source);
		}
		// Water
		else if (data.source.name.Contains("WaterStage"))
		{
			BeginWaterStage();
			Destroy(data.source);
		}
		// Air
		else if (data.source.name.Contains("AirStage"))
		{
			BeginAirStage();
			Destroy(data.source);
		}
		// Roller
		else if (data.source.name.Contains("Roller"))
		{
			//  Ensure it was the car that hit the roller
			Collider incomingCollider = data.incomingCollider;
			if (incomingCollider.attachedRigidbody)
			{
				if (incomingCollider.attachedRigidbody.gameObject == CarLoader.playerGameObject)
				{
					BeginRollerStage();
					
					// Destroy the detector object in case it hits the roller again.
					Destroy(data.source);
				}
			}
		}
		// Showoff
		else if (data.source.name.Contains("ShowoffStage"))
		{
			BeginShowoffStage();
			Destroy(data.source);
		}
	}
	
	
	
	// Turns on sprayers below the target transform
	private void TurnOnSprayers(GameObject sprayers, AudioClip clip = null)
	{
		// Default to sprayClip if none is supplied.
		if (clip == null)
			clip = sprayClip;
		
		// Play the clip if it is not already playing, then start each sprayer.
		if (sprayers)
		{
			// The clip restarts only when a different clip is asked for or the last one has
			// finished, so calling this every frame doesn't cut it off. Because loop is off, the
			// clip plays again after it ends.
			if (audio.clip != clip || !audio.isPlaying)
			{
				audio.clip = clip;
				audio.loop = false;
				audio.Play();
			}
			
			// Only direct children of the container are started, and each is expected to carry a
			// ParticleSystem.
			foreach (Transform child in sprayers.transform)
				child.gameObject.particleSystem.Play();
		}
	}
	
	// Turns off sprayers below the target transform
	private void TurnOffSprayers(GameObject sprayers)
	{
		if (sprayers)
		{
			foreach (Transform child in sprayers.transform)
				child.gameObject.particleSystem.Stop();
		}
	}
	
	// Deactivates the first active sticker found below the target transform.
	private static bool RemoveNextSticker(Transform targetTransform)
	{
		// Depth-first search that deactivates at most one pooled object per call. An inactive
		// pooled object is skipped, but its children are still searched.
		if (targetTransform.gameObject.activeSelf && targetTransform.gameObject.GetComponent<PooledGameObject>())
		{
			targetTransform.gameObject.SetActive(false);
			return true;
		}
		
		foreach (Transform child in targetTransform)
		{
			if (RemoveNextSticker(child))
				return true;
		}

		return false;
	}
	
	void BeginRollerStage()
	{
		
	}
	
	void DisplayTouchIndicator()
	{
		if (touchIndicator)
		{
			touchIndicator.SetActive(true);
		}
		
		AudioSource.PlayClipAtPoint(touchIndicatorClip, Vector3.zero);
	}
	
	void BeginSoapStage()
	{
		// Display touch indicator
		DisplayTouchIndicator();

		// Hold the car in place and begin soap stage.
		state = CarWashState.Soap;
		// stageStartTime anchors the five- and eight-second timers checked in Update. FreezeAll
		// together with zero velocity holds the car at the station.
		stageStartTime = Time.time;
		CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}
	
	void EndSprayerStage()
	{
		// Background machinery
		if (state != CarWashState.Air)
			AudioSource.PlayClipAtPoint(backgroundMachineryClip, Vector3.zero);
		
		// Soap
		if (state == CarWashState.Soap)
			state = CarWashState.Rollers;
		else
			state = CarWashState.Moving;
		
		// Replaces FreezeAll with locks on only Z position and Y rotation, so the car can move
		// along X again.
		CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
	}
	
	void BeginWaterStage()
	{
		// Display touch indicator
		DisplayTouchIndicator();

		// Hold the car in place and begin water stage.
		state = CarWashState.Water;
		stageStartTime = Time.time;
		CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}
	
	void BeginAirStage()
	{
		// Display touch indicator
		DisplayTouchIndicator();

		// Hold the car in place and begin air stage.
		state = CarWashState.Air;
		stageStartTime = Time.time;
		CarLoader.playerGameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}
	
	// Removes colliders recursively.
	void RemoveCollidersRecursive(Transform targetTransform)
	{
		// Collider
		if (targetTransform.collider)
			Destroy (targetTransform.collider);
		
		// Recurse children.
		foreach (Transform child in targetTransform)
		{
			RemoveCollidersRecursive(child);
		}
	}
	
	/// <summary>
	/// Assumes continueButton, pedastal with a Rotate component, and sparkles with a ParticleSystem
	/// all exist.
	/// </summary>
	void BeginShowoffStage()
	{
		if (touchIndicator != null)
			touchIndicator.SetActive(false);
		
		// Show continue button
		continueButton.gameObject.SetActive(true);
		continueButton.enabled = true;
		
		// Celebration!
		AudioSource.PlayClipAtPoint(showoffClip, Vector3.zero);
		
		// Spin pedastal
		state = CarWashState.Showoff;
		stageStartTime = Time.time;
		
		// Turn on pedastal animation
		pedastal.GetComponent<Rotate>().enabled = true;
		PinVehicleToPedastal();
		
		// Play sparkles
		sparkles.particleSystem.Play();
	}
	
	// Lock vehicle
	void PinVehicleToPedastal()
	{
		// After HoldAtStop, the car's yaw is set to the pedestal's yaw plus 90, matching the 90°
		// heading set in Start. For example, a pedestal at 45° gives the car 135°.
		carController.HoldAtStop();
		
		// Perform rotation after, so that it ignores the rotation added by the pedastal.
		carController.gameObject.transform.localEulerAngles = pedastal.transform.eulerAngles + new Vector3(0, 90, 0);
	}
}
