/*
 * Runs the map scene around the player's car. On start it checks for a newly matched unlock and
 * slides an overlay in, places the car at a saved pose or at a portal's return point, and picks a
 * target portal from PlayerPrefs or a rotating static index. It also finds HUD buttons by
 * GameObject name. Each frame Update pans an overview camera for about 3.5 seconds, adjusts the
 * camera during stunts, and pauses the mission countdown while an overlay sequence runs. It then
 * enlarges the reset button after the car idles, counts the mission timer down and warps the car
 * at zero, and finally draws map markers. Static fields (portals, target portal, marker texture
 * and position, single-marker flag) are shared with static methods other code calls, and values
 * cross scene loads through PlayerPrefs keys written by SetTargetPortalForNextLoad and
 * SetStartFromLastLocation and read back in InitializeLocationFromLastPortalUsed.
 */
using UnityEngine;
using System.Collections;
using UnitySampleAssets.CrossPlatformInput;
using UnitySampleAssets.Vehicles.Car;

public class MainMapController : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs flag: a value of 1 makes the next load restore the car from
	/// LastMapPosition/LastMapEulers, and reading it resets it to 0.
	/// </summary>
	const string UseLastLocationKey = "UseLastMapLocation";
	/// <summary>
	/// PlayerPrefs key for the name of the portal to target on the next load; an empty string means
	/// the rotating index chooses instead.
	/// </summary>
	const string nextPortalKey 		= "NextTargetPortal";
	const float testScoreMax 		= 250.0f;

    /// <summary>
    /// Taken from the player car in Start; Update reads isDoingStunt from it every frame and
    /// HoldCarAtPortal calls HoldAtStop on it.
    /// </summary>
    [HideInInspector]
	UnitySampleAssets.Vehicles.Car.CarController carController;
	
	public Button2D continueButton;
	
	/// <summary>
	/// Control buttons are looked up by GameObject name in Start; any whose object is absent stays
	/// null, which is why Show/HideButtons null-check each one.
	/// </summary>
	Button2D accelerateButton;	
	Button2D brakeButton;		
	Button2D stuntButton;		
	Button2D jumpButton;		
	Button2D turboButton;
	Button2D hornButton;		
	Button2D musicButton;		
	GameObject tiltIndicator;	
	
	Button2D lightsButton;
	Button2D resetButton;
	Button2D sirenButton;

	public Texture2D boulderCollectHighlight;
	public AudioClip mechanicalSoundClip;	

	public GameObject stadiumSelectHud;
	
	public string nextLevelName = "TitleScene";
	
	public GUITexture mapMarker;

	// Timer:
	public float targetHintTimeLimit = 30.0f;
	/// <summary>
	/// Set by StartMissionTimer; cleared when the countdown reaches zero or ClearMissionTimer runs.
	/// </summary>
	bool isMissionTimerRunning	= false;
	public EnergyBar timerBar;
	public TextMesh timerText;
	public ButtonIn3D cancelTimerButton;
	/// <summary>
	/// Default spawn portal name, replaced by MapPortal.lastSavedPortalForThisLevel whenever that
	/// is non-empty.
	/// </summary>
	string lastPortalName 		= "GaragePortal";
	public GameObject jailbreakGame;
	/// <summary>
	/// Static so static helpers such as TurnOffPortals can reach it; filled in Awake by scanning
	/// the scene, so element order follows FindObjectsOfType.
	/// </summary>
	public static MapPortal[] portals;
	/// <summary>
	/// Parallel to portals: portalMarkers[i] is the GUI marker cloned for portals[i].
	/// </summary>
	GUITexture[] portalMarkers;
	
	float missionTimeLimit;
	
	/// <summary>
	/// Portal the car is warped onto when the mission timer expires; when null, the warp uses
	/// targetMarkerPosition instead.
	/// </summary>
	static MapPortal targetPortal;
	
	/// <summary>
	/// Toggled only through HideTargetMarker/ShowTargetMarker and not reset in Start, so its value
	/// carries over between scene loads.
	/// </summary>
	static bool showTargetMarker = true;

	// Reset stuff
	float showResetAccumulator = 0.0f;
	/// <summary>
	/// Seconds the car must stay nearly still before the reset button is enlarged and set flashing.
	/// </summary>
	float showResetDuration = 5.0f;

	public float goldPercentage		= 0.8f;
	public float silverPercentage 	= 0.65f;
	public float bronzePercentage	= 0.5f;
	
	
	public GameObject overviewCameraCenter;
	public GameObject overviewCameraHolder;

	public ButtonIn3D missionMarkerButton;

	/// <summary>
	/// Seconds of startup pan elapsed; Update keeps the overview camera while this stays under 3.5.
	/// </summary>
	float startupOverviewCameraTime = 0.0f;

	// Portal select at start...
	static int portalToSelectAtStartup = 0;


	// Locked item manager:
	public LockedItemManager lockedItemManagerPrefab;
	/// <summary>
	/// Instance created from lockedItemManagerPrefab in CheckForNewUnlocks.
	/// </summary>
	LockedItemManager lockedItemManager;
	public GameObject unlockOverlay;
	
	void Awake()
	{
		// Must run before Start, which sizes portalMarkers from this array and indexes into it.
		portals = GameObject.FindObjectsOfType(typeof(MapPortal)) as MapPortal[];
	}
		
	/// <summary>
	/// Pose the car was placed at on load; DoResetVehicle returns the car here.
	/// </summary>
	Vector3 startPosition;
	Vector3 startEulers;
	
	/// <summary>
	/// Time.time at which the countdown hits zero; Update pushes it forward by deltaTime on each
	/// frame an overlay sequence runs, which pauses the timer.
	/// </summary>
	float missionEndTime;
	static Texture targetMarkerTexture;
	static Vector3 targetMarkerPosition;
	/// <summary>
	/// Time.time of the last SetTargetMarker call; UpdateMapMakers turns a marker left untouched
	/// for 60 seconds into a cancellable mission.
	/// </summary>
	static float lastMarkerTargetTime;
	
	public GameObject arrowObject;
	public Camera uiCamera;
	
	/// <summary>
	/// Makes the switch from overview pan back to the follow camera, and the HUD reveal, happen
	/// once.
	/// </summary>
	bool hasOverviewCameraFinished = false;
	
	/// <summary>
	/// When true only the mission marker and its button are drawn, and every portal marker button
	/// is hidden.
	/// </summary>
	static bool useSingleMissionMarker = false;

	/// <summary>
	/// Stunt state from the previous frame, so the camera's look-at offset is saved once on stunt
	/// start and restored once on stunt end.
	/// </summary>
	bool wasDoingStunt 			 = false;
	Vector3 originalCameraOffset;
	
	void Start()
	{
		// Runs first so the unlock overlay is already animating in while the rest of setup
		// proceeds.
		CheckForNewUnlocks();

		MusicManager.PauseMusic();
		// These statics survive earlier loads; clearing them leaves this load's
		// InitializeLocationFromLastPortalUsed to decide the target.
		targetMarkerTexture 	= null;
		targetPortal 			= null;
		useSingleMissionMarker	= false;
		lastMarkerTargetTime	= Time.time;

		// A CarPlayerController is added to the car CarLoader provides each time this scene
		// starts.
		CarLoader.playerGameObject.AddComponent( typeof(CarPlayerController) );
		
		carController = CarLoader.playerGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();

		// Map portals:
		portalMarkers = new GUITexture[ portals.Length ];
		// One marker clone per portal, textured with that portal's own map marker texture.
		for(int i = 0; i < portals.Length; i++)
		{
			GameObject markerObject = Instantiate( mapMarker.gameObject ) as GameObject;
			markerObject.guiTexture.texture = portals[i].mapMarkerTexture;
			portalMarkers[i] = markerObject.guiTexture;
		}
		
		// Needs portals and the car present; it also sets the target and may start the mission
		// timer, so timerText and timerBar must be assigned.
		InitializeLocationFromLastPortalUsed();
		
		GameObject tempObject = GameObject.Find("AccelerateButton");
		if(tempObject)
		{
			accelerateButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("BrakeButton");
		if(tempObject)
		{
			brakeButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("StuntButton");
		if(tempObject)
		{
			stuntButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("JumpButton");
		if(tempObject)
		{
			jumpButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("TurboButton");
		if(tempObject)
		{
			turboButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("MusicButton");
		if(tempObject)
		{
			musicButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("HornButton");
		if(tempObject)
		{
			hornButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("LightsButton");
		if(tempObject)
		{
			lightsButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("ResetButton");
		if(tempObject)
		{
			resetButton  = tempObject.GetComponent<Button2D>();
		}
		tempObject = GameObject.Find("SirenButton");
		if(tempObject)
		{
			sirenButton  = tempObject.GetComponent<Button2D>();
		}
		
		tiltIndicator  = GameObject.Find("TiltIndicator");
		
		if(tiltIndicator)
		{
			// Without an accelerometer the indicator shows an arrow-keys texture loaded from
			// Resources and is stretched to twice its height.
			if(!SystemInfo.supportsAccelerometer)
			{
				tiltIndicator.renderer.material.mainTexture = Resources.Load("ArrowKeys") as Texture;
				tiltIndicator.transform.localScale = Vector3.Scale(tiltIndicator.transform.localScale, new Vector3(1.0f, 2.0f, 1.0f));
			}
			tiltIndicator.SetActive(true);
		}
		else
		{
			Debug.LogError("Missing tilt indicator!!!");
		}
		
		CameraFollowSmooth follow = Camera.main.gameObject.GetComponent<CameraFollowSmooth>();
		follow.target = CarLoader.playerGameObject.transform;
		
		GameObject gameWinParticles = GameObject.Find("GameWinParticles");
		gameWinParticles.SetActive(false);
		
		// Shown here, but Update hides the HUD again on every frame of the overview pan.
		ShowHUD();
		
		// Set camera to overview:

		startupOverviewCameraTime = 0.0f;
	}
	
	void CheckForNewUnlocks()
	{
		// A fresh manager is instantiated on each load; a matched item slides the overlay in and
		// schedules it to slide back 3 seconds later.
		lockedItemManager = Instantiate(lockedItemManagerPrefab) as LockedItemManager;

		LockedItem li = lockedItemManager.GetCurrentMatchedUnlock();
		if(li)
		{
			unlockOverlay.SetActive(true);
			unlockOverlay.GetComponent<MoveTo>().MoveIn();
			StartCoroutine(HideUnlockOverlay(3.0f));
		}
	}
	
	/// <summary>
	/// Coroutine that waits delay seconds, then moves the overlay back to its start; the overlay
	/// object stays active.
	/// </summary>
	IEnumerator HideUnlockOverlay(float delay)
	{
		yield return new WaitForSeconds(delay);	
 		unlockOverlay.GetComponent<MoveTo>().MoveBackToStart();
	}
	
	/// <summary>
	/// Chooses the car's spawn pose: a saved pose when UseLastLocationKey is 1, otherwise the
	/// return point of the last portal used. It then picks the target portal and, if a mission was
	/// queued, starts its timer.
	/// </summary>
	void InitializeLocationFromLastPortalUsed()
	{
		if(PlayerPrefs.GetInt(UseLastLocationKey) == 1)
		{
			// Start from last position:
			PlayerPrefs.SetInt(UseLastLocationKey, 0);
			// Flag is consumed above so only the first load after SetStartFromLastLocation
			// restores this pose.
			CarLoader.playerGameObject.transform.position 	 = AltaNix.Utilities.PlayerPrefsGetVector3("LastMapPosition");
			CarLoader.playerGameObject.transform.eulerAngles = AltaNix.Utilities.PlayerPrefsGetVector3("LastMapEulers");
		}
		else
		{
			// Start from last used position: 
			string name = MapPortal.lastSavedPortalForThisLevel;
			// An empty saved name keeps the default lastPortalName.
			if(name != string.Empty)
				lastPortalName = name;
			
			// lastPortalName must name a scene object that carries a MapPortal component.
			GameObject last = GameObject.Find( lastPortalName );
			MapPortal lastP = last.GetComponent<MapPortal>();
			CarLoader.playerGameObject.transform.position = lastP.returnPosition;
			CarLoader.playerGameObject.transform.eulerAngles = lastP.returnEulers;
		}
		// Recorded for DoResetVehicle.
		startPosition = CarLoader.playerGameObject.transform.position;
		startEulers = CarLoader.playerGameObject.transform.eulerAngles;
		
		string targetName = PlayerPrefs.GetString(nextPortalKey);
		// No target was queued for this load, so the next portal in the rotation is taken.
		if(targetName == string.Empty)
		{
			// Set target portal:
			SetTargetPortal(portals[portalToSelectAtStartup]);
			// Advances and wraps the static rotation index; with 3 portals successive loads target
			// portals 0, 1, 2, 0 and so on.
			portalToSelectAtStartup++;
			if(portalToSelectAtStartup >= portals.Length)
				portalToSelectAtStartup = 0;
		}
		else
		{
			// Matched by GameObject name among scene portals; if none matches, an error is logged
			// and the target stays null as cleared in Start.
			MapPortal p = System.Array.Find(portals, w => w.name == targetName );
			if(p == null)
			{
				Debug.LogError("InitializeLocationFromLastPortalUsed: targetPortal not found: "+targetName);
			}
			else
			{
				SetTargetPortal(p);				
			}
			// Cleared so a later load without a fresh SetTargetPortalForNextLoad falls back to the
			// rotation.
			PlayerPrefs.SetString(nextPortalKey, string.Empty);
			
			// Set timer:
			float timeLimit = PlayerPrefs.GetFloat("NextTargetPortalTimeLimit");
			if(PlayerPrefs.GetInt("NextTargetPortalIsMission") == 1)
			{
				// Hide everything else except marker w/timer
				useSingleMissionMarker = true;
			}
			// The default limit of 0 means no countdown.
			if(timeLimit > 0.0f)
			{
				StartMissionTimer(timeLimit);
			}
		}
		
	}
	
	/// <summary>
	/// Starts a countdown of timeLimit seconds from now, e.g. at Time.time 100 with 30 seconds
	/// missionEndTime becomes 130. The saved limit is zeroed so a later load does not restart it;
	/// the cancel button appears only if allowCancellation is true.
	/// </summary>
	public void StartMissionTimer(float timeLimit, bool allowCancellation = false)
	{
		isMissionTimerRunning = true;
		missionTimeLimit = timeLimit;
		missionEndTime = Time.time + missionTimeLimit;
		PlayerPrefs.SetFloat("NextTargetPortalTimeLimit", 0.0f);
		
		timerText.gameObject.SetActive(true);
		timerBar.gameObject.SetActive(true);
		if(allowCancellation)
			cancelTimerButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Deactivates every portal; SetTargetPortal reactivates the one it targets.
	/// </summary>
	public static void TurnOffPortals()
	{
		foreach(MapPortal p in portals)
		{
			p.gameObject.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Stores the car's current pose and sets the flag so the next map load spawns the car there.
	/// </summary>
	public static void SetStartFromLastLocation()
	{
		// Return from minigame 
		PlayerPrefs.SetInt(UseLastLocationKey, 1);
		AltaNix.Utilities.PlayerPrefsSetVector3("LastMapPosition", CarLoader.playerGameObject.transform.position);
		AltaNix.Utilities.PlayerPrefsSetVector3("LastMapEulers", CarLoader.playerGameObject.transform.eulerAngles);
	}
	
	public static void SetTargetPortalForNextLoad(MapPortal portal, float timeLimit = 0, bool isMission = false)
	{
		// Calling this will update the next destination
		PlayerPrefs.SetString(nextPortalKey, portal.name);
		PlayerPrefs.SetFloat("NextTargetPortalTimeLimit", timeLimit);
		PlayerPrefs.SetInt("NextTargetPortalIsMission", isMission==true?1:0);
	}
	
	/// <summary>
	/// Activating the portal makes UpdateMapMakers draw it; the marker sits 2 units above the
	/// portal.
	/// </summary>
	public static void SetTargetPortal(MapPortal portal)
	{
		portal.gameObject.SetActive(true);
		targetPortal = portal;
		SetTargetMarker(portal.mapMarkerTexture, portal.transform.position + new Vector3(0,2,0));
	}
	
	/// <summary>
	/// Replaces the marker and restarts the 60-second idle clock; the default arguments also clear
	/// single-mission mode.
	/// </summary>
	public static void SetTargetMarker(Texture markerTexture, Vector3 worldPosition, bool useAsSingleMissionMarker = false, bool clearExistingTargetPortal = false)
	{
		targetMarkerTexture 	= markerTexture;
		targetMarkerPosition 	= worldPosition;
		useSingleMissionMarker	= useAsSingleMissionMarker;
		lastMarkerTargetTime	= Time.time;	
		if(clearExistingTargetPortal)
			targetPortal = null;
	}
	
	/// <summary>
	/// Projects worldPosition through Camera.main and divides by screen size to get 0–1
	/// coordinates, keeping the GUI texture's own z. A point outside 0.07–0.93 on either axis is
	/// clamped into that band; if it is also more than 90 degrees behind the camera horizontally,
	/// it is pinned mid-height at the right or left edge. For example, on a 1000x500 screen a point
	/// at (1200, 250) becomes (1.2, 0.5) and clamps to x 0.93. The optional arrow is rotated in z
	/// to point from its own screen position, taken through the camera argument, toward that spot.
	/// </summary>
	public void DrawTargetMaker(Camera camera, GUITexture targetGuiTexture, Vector3 worldPosition, GameObject arrow = null, bool showOffscreenMarker = true, bool onlyUpdateArrow = false)
	{
		float zComponent = targetGuiTexture.transform.position.z;
		Vector3 viewport = Camera.main.WorldToScreenPoint( worldPosition );
		viewport.x /= Screen.width;
		viewport.y /= Screen.height;
		viewport.z = zComponent;

		// Check if target is behind us, and in that case clamp viewport (needed for wide fov cameras like Platformer Overview)
        Vector3 forward = Camera.main.transform.forward;
		// Zeroing y on both vectors makes the angle a purely horizontal bearing.
		forward.y = 0.0f; 
		Vector3 diff = worldPosition - Camera.main.transform.position;
		diff.y = 0.0f;
		float signedAngle = Vector3.Angle(forward, diff);
		// A negative cross-product y means the target lies to the left, so the angle is negated;
		// positive angles are on the right.
		if(Vector3.Cross(forward, diff).y < 0)
			signedAngle = -signedAngle;
		
		float borderLeft  = 0.07f;
		float borderRight = 0.93f;
		bool isOutsideScreen = false;
		if(viewport.x < borderLeft || viewport.x > borderRight || viewport.y < borderLeft || viewport.y > borderRight)
		{
			isOutsideScreen = true;
		}
		
		if(isOutsideScreen)
		{
			viewport.x = Mathf.Clamp(viewport.x, borderLeft, borderRight);
			viewport.y = Mathf.Clamp(viewport.y, borderLeft, borderRight);

			if(signedAngle > 90.0f)
			{
				viewport.x = borderRight;
				viewport.y = 0.5f;				
			}
			else if(signedAngle < -90.0f)
			{
				viewport.x = borderLeft;
				viewport.y = 0.5f;				
			}
		}
		
		if(arrow)
		{
			Vector3 playerPosition = camera.WorldToScreenPoint( arrow.transform.position );
			playerPosition.x /= Screen.width;
			playerPosition.y /= Screen.height;
			Vector3 difference = viewport - playerPosition;
			float rot 		= Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
			arrow.transform.localEulerAngles = new Vector3(0, 0, rot );
		}
		// In arrow-only mode the GUI marker is hidden and just the arrow is aimed.
		if(onlyUpdateArrow)
		{
			targetGuiTexture.gameObject.SetActive(false);
		}
		else
		{
			if(!isOutsideScreen || showOffscreenMarker)
			{
				targetGuiTexture.gameObject.SetActive(true);
			    // Each call moves the marker a fifth of the way toward the new spot, smoothing its
			    // motion over frames.
			    targetGuiTexture.transform.position 	= Vector3.Lerp(targetGuiTexture.transform.position, viewport, 0.2f);
			}
			else
			{
				targetGuiTexture.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returns the car to its spawn pose and zeroes its linear velocity.
	/// </summary>
	void DoResetVehicle()
	{
		CarLoader.playerGameObject.transform.position = startPosition;
		CarLoader.playerGameObject.transform.eulerAngles = startEulers;
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}
		
	/// <summary>
	/// Reports the first touch that began this frame, otherwise a left mouse press, as a
	/// screen-pixel position.
	/// </summary>
	bool GetScreenTap(out Vector3 position)
	{
		position = Vector3.zero;
		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				position = Input.GetTouch(i).position;
				return true;
			}
		}
		if(Input.GetMouseButtonDown(0))
		{
			position = Input.mousePosition;	
			return true;
		}
		return false;
	}
	
	void HideTimer()
	{
		timerBar.gameObject.SetActive(false);
		timerText.gameObject.SetActive(false);
		cancelTimerButton.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update() 
	{
		// Per-frame driver: debug and system keys, startup pan, stunt camera, overlay pause, idle
		// reset prompt, mission countdown, button taps, then marker drawing.
		if(jailbreakGame && Input.GetKeyDown(KeyCode.J))
		{
			// DEBUG:
			jailbreakGame.SetActive(true);			
		}
		
		// Reset player score
		if(Input.GetKeyDown(KeyCode.Delete))
		{
			// Wipes every saved value, including spawn pose, queued target and timer, then reloads
			// this scene.
			PlayerPrefs.DeleteAll();
			Application.LoadLevel( Application.loadedLevelName );
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SceneTransitionManager.StartFadeToNextScreen("GarageScene");
		}

		// Make sure overview camera is panning at start
		if(startupOverviewCameraTime < 3.5f)
		{
			// For the first 3.5 seconds of pan time the overview rig stays 25 units above the car
			// and the HUD is hidden every frame.
			overviewCameraCenter.transform.position = carController.transform.position + new Vector3(0,25,0);
			Camera.main.transform.LookAt(carController.transform);

			SetCameraOverview(overviewCameraHolder.transform.position, CarLoader.playerGameObject.transform);
			HideHUD();
		}
		else if(!hasOverviewCameraFinished)
		{
			// Make sure to exit the pan back to normal
			hasOverviewCameraFinished = true;
			SetCameraFollowVehicle();
			ShowHUD();
		}

		// Do camera stunt pan offset if player is doing one:
		if(carController.isDoingStunt)
		{
			// The offset is saved only on the frame a stunt begins, so repeated frames do not
			// overwrite it with zero.
			if(!wasDoingStunt) originalCameraOffset = Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset;
			Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset = Vector3.zero;
			wasDoingStunt 				= true;
		}
		else if(wasDoingStunt)
		{
			wasDoingStunt 									= false;
			Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset = originalCameraOffset;
		}

		if(GameOverlayManager.isSequenceRunning)
		{
			// Returning here also skips the pan-time increment, idle tracking, countdown, button
			// handling and marker drawing for this frame.
			missionEndTime += Time.deltaTime;	// Freeze the timer
			HideHUD();
			return;
		}

		startupOverviewCameraTime += Time.deltaTime;
		
		// A squared speed of 0.1 is roughly 0.32 units per second; anything faster resets the idle
		// time.
		if(CarLoader.playerGameObject.rigidbody.velocity.sqrMagnitude > 0.1f)
		{
			showResetAccumulator = 0.0f;
		}
		else
		{
			showResetAccumulator += Time.deltaTime;
		}
		
		if(showResetAccumulator > showResetDuration)
		{
			// Tying the scaling to Flash's enabled state makes the inset grow once and shrink
			// once, e.g. width 64 becomes 96 and then returns to 64.
			if(resetButton.gameObject.GetComponent<Flash>().enabled == false)
			{
				// Scale up reset button
				resetButton.gameObject.GetComponent<Flash>().enabled = true;

				Rect inset = resetButton.guiTexture.pixelInset;
				inset.x *= 1.5f;
				inset.y *= 1.5f;
				inset.width *= 1.5f;
				inset.height *= 1.5f;
				resetButton.guiTexture.pixelInset = inset;
			}
		}
		else if(resetButton.gameObject.GetComponent<Flash>().enabled == true)
		{
			resetButton.gameObject.GetComponent<Flash>().enabled = false;

			Rect inset = resetButton.guiTexture.pixelInset;
			inset.x /= 1.5f;
			inset.y /= 1.5f;
			inset.width /= 1.5f;
			inset.height /= 1.5f;
			resetButton.guiTexture.pixelInset = inset;
		}
		
		if(isMissionTimerRunning)
		{
			// Clamping to zero lets the equality check below detect expiry.
			float remainingTime = Mathf.Max(missionEndTime - Time.time, 0.0f);
			UpdateTimer(remainingTime);
			if(remainingTime == 0.0f)
			{
				if(targetPortal)
				{
					// Timer done, warp player faster to destination
                    CarLoader.playerGameObject.transform.position = targetPortal.transform.position;
                    // The car is placed on the target portal, turned 90 degrees in yaw from it,
                    // and the portal transition starts; without a portal it moves to the marker
                    // position.
                    CarLoader.playerGameObject.transform.localEulerAngles = targetPortal.transform.eulerAngles + new Vector3(0, 90, 0);

					targetPortal.DoPortalTransition();
				}
				else
				{
					CarLoader.playerGameObject.transform.position = targetMarkerPosition;
				}
				
				isMissionTimerRunning = false;
				HideTimer();
			}
		}
		
		if(continueButton && continueButton.IsTapped())
		{
			SceneTransitionManager.StartFadeToNextScreen( nextLevelName );
		}
		if(resetButton && resetButton.IsTapped())
		{
			DoResetVehicle();
			showResetAccumulator = 0.0f;
		}
		if(hornButton.IsTapped())
		{
			CarLoader.playerGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>().Honk();	
		}
		// Cancelling retargets the portal at the current rotation index.
		if(cancelTimerButton && cancelTimerButton.IsTapped())
		{
			ClearMissionTimer(true);	
		}

		// Runs after the countdown so a warp or cleared mission is reflected in this frame's
		// markers.
		UpdateMapMakers();
	}

	/// <summary>
	/// Draws portal markers for active portals, aiming only their arrows. It then handles the
	/// target marker: after 60 idle seconds it becomes a cancellable mission, single-mission mode
	/// shows one marker with its arrow and hides portal buttons, and normal mode enlarges the
	/// portal button matching the marker. With no marker texture, every portal button is shown.
	/// </summary>
	void UpdateMapMakers()
	{
		// Draw target portal(s):
		for(int i = 0; i < portals.Length; i++)
		{
			if(portals[i].gameObject.activeSelf == true)
			{
				// Reset to normal size each frame; the normal-mode branch below re-enlarges the
				// button matching the current target, so the highlight follows target changes.
				portals[i].markerButton.transform.localScale 	 = new Vector3(1.0f, 1.0f, 1.0f);
				portalMarkers[i].gameObject.SetActive(true);
				DrawTargetMaker(uiCamera, 
								portalMarkers[i], 
								portals[i].transform.position + new Vector3(0,0,0), 
								portals[i].markerButton.transform.GetChild(0).gameObject, 
								false, 
								true);
			}
			else
			{
				portalMarkers[i].gameObject.SetActive(false);
			}
		}
		
		// Draw target marker(s)
		if(targetMarkerTexture)
		{
			// For example, a marker set at time 10 and still unattended after time 70 starts a
			// 60-second cancellable countdown.
			if(Time.time > lastMarkerTargetTime + 60 && !useSingleMissionMarker)
			{
				// There is an unattended target... show special it... I guess this is the same as a mission...
				useSingleMissionMarker = true;
				StartMissionTimer(60.0f, true);
			}
			
			if(showTargetMarker)
			{
				mapMarker.gameObject.SetActive(true);
			}
			else
			{
				mapMarker.gameObject.SetActive(false);
			}
			mapMarker.texture 	= targetMarkerTexture;
			
			
			if(useSingleMissionMarker)
			{
				missionMarkerButton.gameObject.SetActive(true);
				// The texture is assigned only when it differs from the current one.
				if(missionMarkerButton.renderer.material.mainTexture != targetMarkerTexture)
				{
					missionMarkerButton.renderer.material.mainTexture = targetMarkerTexture;					
				}
				if(showTargetMarker)
				{
					DrawTargetMaker(uiCamera, 
									mapMarker, 
									targetMarkerPosition, 
									missionMarkerButton.transform.GetChild(0).gameObject, 
									true);
				}
				else
				{
					mapMarker.gameObject.SetActive(false);
				}
				
				// Turn off portal markers
				foreach(MapPortal p in portals)
				{
					p.markerButton.gameObject.SetActive(false);	
				}
			}
			else
			{
				missionMarkerButton.gameObject.SetActive(false);
				DrawTargetMaker(uiCamera, 
								mapMarker, 
								targetMarkerPosition, 
								null, 
								true);
				
				// Do target portal colors
				foreach(MapPortal p in portals)
				{
					p.markerButton.gameObject.SetActive(true);
					// The portal button whose texture matches the target marker is enlarged to 1.5
					// to stand out.
					if(p.markerButton.renderer.material.mainTexture == targetMarkerTexture)
					{
						p.markerButton.transform.localScale =  new Vector3(1.5f, 1.5f, 1.5f);
					}
				}
			}
		}
		else
		{
			mapMarker.gameObject.SetActive(false);
			missionMarkerButton.gameObject.SetActive(false);
			// Turn on portal markers
			foreach(MapPortal p in portals)
			{
				p.markerButton.gameObject.SetActive(true);	
			}
		}

	}
	
	/// <summary>
	/// Stops the countdown and leaves single-mission mode. With selectDefaultPortal it targets the
	/// portal at the current rotation index without advancing it; otherwise it clears targetPortal
	/// and leaves the marker texture in place.
	/// </summary>
	public void ClearMissionTimer(bool selectDefaultPortal = false)
	{
		useSingleMissionMarker = false;
		isMissionTimerRunning = false;
		HideTimer();
		if(selectDefaultPortal)
		{
			SetTargetPortal(portals[portalToSelectAtStartup]);
		}
		else
		{
			targetPortal = null;
		}
	}
	
	/// <summary>
	/// Truncates to whole seconds: 75.6 remaining gives minutes 1 and seconds 75 − 60 = 15, shown
	/// as "1:15", while the bar fills by 75.6 / missionTimeLimit.
	/// </summary>
	void UpdateTimer(float remainingTime)
	{
		int minutes = (int)(remainingTime/60.0f);
		float seconds	= (float)( (int)remainingTime - (minutes * 60));
		timerText.text 	= minutes.ToString("0") + ":" + seconds.ToString("00");
		timerBar.percentageToDraw = remainingTime/missionTimeLimit; 
	}
	
	/// <summary>
	/// Casts a ray from the main camera through this frame's tap and reports whether the hit
	/// collider belongs to the car's hierarchy.
	/// </summary>
	bool IsScreenTapOnVehicle()
	{
		Vector3 tapPosition = Vector3.zero;
		if(GetScreenTap(out tapPosition))
		{
			Ray ray = Camera.main.ScreenPointToRay(tapPosition);
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(ray, out hit))
			{
				if(hit.collider.transform.root == CarLoader.playerGameObject.transform)
				{
					return true;
				}
			}
		}
		return false; 
	}
	
	/// <summary>
	/// The HUD is the tilt indicator plus the control buttons.
	/// </summary>
	void HideHUD()
	{
		tiltIndicator.SetActive(false);
		HideButtons();		
	}
	
	void ShowHUD()
	{
		tiltIndicator.SetActive(true);
		ShowButtons();		
	}
	
	/// <summary>
	/// Each button found in Start is hidden; musicButton is left as it is.
	/// </summary>
	public void HideButtons()
	{
		if (jumpButton)
		{			
			jumpButton.gameObject.SetActive(false);
		}
		if (turboButton)
		{
			turboButton.gameObject.SetActive(false);
		}
		if (accelerateButton)
		{
			accelerateButton.gameObject.SetActive(false);
		}
		if (brakeButton)
		{
			brakeButton.gameObject.SetActive(false);
		}
		if (stuntButton)
		{
			stuntButton.gameObject.SetActive(false);
		}
		if (hornButton)
		{
			hornButton.gameObject.SetActive(false);
		}
		if (lightsButton)
		{
			lightsButton.gameObject.SetActive(false);
		}
		if (sirenButton)
		{
			sirenButton.gameObject.SetActive(false);
		}
		if (resetButton)
		{
			resetButton.gameObject.SetActive(false);
		}

	}
	
	public void ShowButtons()
	{
		if (jumpButton)
		{			
			jumpButton.gameObject.SetActive(true);
		}
		if (turboButton)
		{
			turboButton.gameObject.SetActive(true);
		}
		if (accelerateButton)
		{
			accelerateButton.gameObject.SetActive(true);
		}
		if (brakeButton)
		{
			brakeButton.gameObject.SetActive(true);
		}
		if (stuntButton)
		{
			stuntButton.gameObject.SetActive(true);
		}
		if (hornButton)
		{
			hornButton.gameObject.SetActive(true);
		}
		if (lightsButton)
		{
			lightsButton.gameObject.SetActive(true);
		}
		if (sirenButton)
		{
			sirenButton.gameObject.SetActive(true);
		}
		if (resetButton)
		{
			resetButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Destroys the collider on this transform and on every descendant, depth-first.
	/// </summary>
	void RemoveCollidersRecursive(Transform targetTransform)
	{
		if(targetTransform.collider)
		{
			Destroy(targetTransform.collider);	
		}
		foreach(Transform child in targetTransform)
		{
			RemoveCollidersRecursive(child);	
		}
	}
	
	/// <summary>
	/// isGameOver lets only the first win or lose call start its sequence.
	/// </summary>
	void DoGameWin()
	{
		if(!isGameOver)
		{
			isGameOver = true;
			StartCoroutine(DoGameWinThread());
		}
	}
	
	void DoGameLose()
	{
		if(!isGameOver)
		{
			isGameOver = true;
			StartCoroutine(DoGameLoseThread());
		}
	}
	
	bool isGameOver = false;
	/// <summary>
	/// Waits for the overlay win sequence to finish, then fades to WinScene.
	/// </summary>
	IEnumerator DoGameWinThread()
	{
		string winText = string.Empty;
		int award = 0;
		yield return StartCoroutine(GameOverlayManager.DoWinSequence(winText, award));
		SceneTransitionManager.StartFadeToNextScreen( "WinScene" );
	}
	
	IEnumerator DoGameLoseThread()
	{
		// Flags WinScene to show its lose variant and takes a life before the lose sequence plays.
		PlayerPrefs.SetInt("WinScreenBetterLuck", 1);
		LifeManager.DecrementLives();
		yield return StartCoroutine(GameOverlayManager.DoLoseSequence(string.Empty));
		SceneTransitionManager.StartFadeToNextScreen( "WinScene" );
	}

	/////// Event Handlers ///////

	public void HoldCarAtPortal()
	{
		// Stops the car and hides the HUD.
		carController.HoldAtStop();
		HideHUD();
	}


	/////// Camera ///////
		
	public static void SetCameraOverview(Vector3 moveToTarget, Transform lookAtTarget)
	{
		// Hands the main camera from its follow script to MoveTo and LookAt; Update calls this
		// every frame of the pan so the targets track the car.
		Camera.main.GetComponent<CameraFollowSmooth>().enabled = false;
		MoveTo moveTo = Camera.main.GetComponent<MoveTo>();
		moveTo.enabled = true;
		moveTo.targetPosition = moveToTarget;
		LookAt look = Camera.main.GetComponent<LookAt>();
		look.enabled = true;
		look.target = lookAtTarget;
	}

	public static void SetCameraFollowVehicle()
	{
		// Reverses SetCameraOverview, returning control to the follow script.
		Camera.main.GetComponent<CameraFollowSmooth>().enabled = true;
		Camera.main.GetComponent<MoveTo>().enabled   = false;
		Camera.main.GetComponent<LookAt>().enabled   = false;
	}

	/////// Radar ///////

	public static void HideTargetMarker()
	{
		// Static flag read by UpdateMapMakers; it persists across scene loads.
		showTargetMarker = false;
	}

	public static void ShowTargetMarker()
	{
		showTargetMarker = true;
	}

}
