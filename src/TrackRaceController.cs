/*
 * Sets up a timed race against an AI opponent and runs it as a phase machine in Update: intro
 * overlay, a three-second countdown, racing, then ended. The flags isOverlayShowing,
 * hasRaceStarted and isContestEnded pick the phase and only move forward. TrackRaceTrigger calls
 * HandleTrigger, which makes each trigger the new reset point and counts the end trigger only
 * after the mid trigger. Crossing the finish or exceeding maxCourseTime goes through DoRaceWin,
 * which records the result once and loads WinScene after a three-second coroutine delay.
 */
using System.Collections;
using UnityEngine;
using UnitySampleAssets.Utility;
using UnitySampleAssets.Vehicles.Car;

public class TrackRaceController : MonoBehaviour
{
	/// <summary>
	/// Compared by reference in HandleTrigger; endTrigger has no effect until midTrigger has been
	/// reached.
	/// </summary>
	public TrackRaceTrigger midTrigger;
	public TrackRaceTrigger endTrigger;
	public TextMesh timerText;
	/// <summary>
	/// Overwritten by HandleTrigger with the last trigger touched, so DoResetVehicle returns the
	/// car to that checkpoint rather than the scene start.
	/// </summary>
	public Transform startingPosition;
	public WaypointCircuit waypointCircuit;
	public TextMesh countdownText;
	public ParticleSystem gameWinParticles;
	/// <summary>
	/// Seconds of racing; Update ends the race on the first frame where raceElapsedTime is strictly
	/// greater than this.
	/// </summary>
	public float maxCourseTime = 120;
	
	public Button2D cancelButton;
	public Button2D continueButton;
	public GameObject introOverlay;
	
	/// <summary>
	/// Update checks these in order: overlay, countdown (hasRaceStarted false), ended, then normal
	/// racing.
	/// </summary>
	private bool hasHitMidpoint = false;
	private bool isOverlayShowing = true;
	private bool isContestEnded = false;
	
	private float raceElapsedTime;
	private Button2D accelerateButton;
	private Button2D brakeButton;
	private Button2D stuntButton;
	private Button2D jumpButton;
	private Button2D turboButton;
	private Button2D hornButton;
	private Button2D musicButton;
	private GameObject tiltIndicator;
	private Button2D lightsButton;
	private Button2D resetButton;
	private Button2D sirenButton;
	private CarController carController;
	private CarAIControl aiControl;
	private GameObject waypointTarget;
	private float countdownStartTime;
	private bool hasRaceStarted;
	private bool isLoading;

	// Use this for initialization
	void Start ()
	{
        // grab the player's car, set the race parameters, set the AI's target, etc.
		
		// PLAYER SET-UP
		CarLoader.playerGameObject.AddComponent<CarPlayerController>();
		// DoResetVehicle on the next line needs both the player object and startingPosition, so it
		// must run after the car is loaded.
		carController = CarLoader.playerGameObject.GetComponent<CarController>();
		
		// reset the player vehicle to the starting position to ensure there are no launches or prior motion
		DoResetVehicle();
		
		// mark the vehicle as the player's
		CarLoader.playerGameObject.tag = "Player";
		
		// set up the player's vehicle so the camera can work
		Camera.main.GetComponent<CameraFollowSmooth>().target = CarLoader.playerGameObject.transform;

        // OPPONENT SET-UP
		
		// create the opponent vehicle
		CarLoader.LoadOpponent(true);
		
		// randomize its colors so that there isn't two of the same
		CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Randomize();
		
		// if we still randomized into the same color for some reason, simply advance to the next color
		if (CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().currentColorIndex == CarLoader.playerGameObject.GetComponent<ColorSwitcher>().currentColorIndex)
		{
			// Moves the opponent to the next colour index when the random pick matched the
			// player's.
			CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Increment();
		}
		
		// create an empty game object to hold the waypoint target so that AI opponent knows where to head
		waypointTarget = new GameObject();
		
		// parent the waypoint target to the opponent component
		waypointTarget.transform.parent = CarLoader.opponentGameObject.transform;
		
		// add the AI controller components
		aiControl = CarLoader.opponentGameObject.AddComponent<CarAIControl>();
		aiControl.cautiousSpeedFactor = 1f;
		
		// add the waypoint tracker component and set the circuit properties
		WaypointProgressTracker waypointTracker = CarLoader.opponentGameObject.AddComponent<WaypointProgressTracker>();
		waypointTracker.circuit = waypointCircuit;
		// The tracker moves waypointTarget along the circuit; the AI only steers toward it once
		// StartRace calls SetTarget.
		waypointTracker.target = waypointTarget.transform;

		// rotate the AI object to face the right direction
		CarLoader.opponentGameObject.transform.eulerAngles = new Vector3 (0, 0, 0);
		
		// reposition the AI object so it doesn't overlap the player's (if relevant)

		Vector3 pos = CarLoader.playerGameObject.transform.position;
		// Places the opponent 3 units along world x from the player, e.g. a player at x = 10 puts
		// the opponent at x = 13.
		pos.x += 3f;
		CarLoader.opponentGameObject.transform.position = pos; 
		
		// if the opponent's forced start color is the player's color, move it on to a different one
		var playerColorSwitcher = CarLoader.playerGameObject.GetComponent<ColorSwitcher>();
		var opponentColorSwitcher = CarLoader.opponentGameObject.GetComponent<ColorSwitcher>();
		// Compares the player's current colour with the opponent's forced start colour; on a match
		// the opponent is set to the player's colour and then advanced one step.
		if (playerColorSwitcher.currentColorIndex == opponentColorSwitcher.forceColorIndexAtStart)
		{
			opponentColorSwitcher.SwitchColor(playerColorSwitcher.currentColorIndex);
			opponentColorSwitcher.Increment();
		}

		// make sure the AI opponent isn't tagged as the player
		CarLoader.opponentGameObject.tag = "Untagged";
		
		// ok, we're ready
		Debug.Log("Load Opponent Complete");
		
		// find all the hud buttons
		GameObject buttonObject;
		
		// A missing object leaves its button null; HideButtons and ShowButtons skip null buttons.
		buttonObject = GameObject.Find("AccelerateButton");
		if (buttonObject) accelerateButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("BrakeButton");
		if (buttonObject) brakeButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("StuntButton");
		if (buttonObject) stuntButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("JumpButton");
		if (buttonObject) jumpButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("TurboButton");
		if (buttonObject) turboButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("MusicButton");
		if (buttonObject) musicButton = buttonObject.GetComponent<Button2D>();

		buttonObject = GameObject.Find ("HornButton");
		if (buttonObject) hornButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("LightsButton");
		if (buttonObject) lightsButton = buttonObject.GetComponent<Button2D>();
		
		buttonObject = GameObject.Find ("ResetButton");
		if (buttonObject) resetButton = buttonObject.GetComponent<Button2D>();
		

		buttonObject = GameObject.Find ("SirenButton");
		if (buttonObject) sirenButton = buttonObject.GetComponent<Button2D>();
		
		// determine if we need to show keyboard keys instead of iOS tilt indicator
		tiltIndicator = GameObject.Find ("TiltIndicator");
		
		if (tiltIndicator)
		{
			// Without an accelerometer, the indicator shows the ArrowKeys texture from Resources
			// and its y scale is doubled.
			if (!SystemInfo.supportsAccelerometer)
			{
				tiltIndicator.renderer.material.mainTexture = Resources.Load("ArrowKeys") as Texture;
				tiltIndicator.transform.localScale = Vector3.Scale(tiltIndicator.transform.localScale, new Vector3(1, 2, 1));
			}
			tiltIndicator.SetActive(true);
		}
		else
		{
			// Only logs; Start carries on.
			Debug.LogError("Missing tilt indicator!!!");
		}
		
		// hide the win effect until needed
		gameWinParticles.gameObject.SetActive(false);
	}

	// this will put the user's vehicle back to startingPosition 
	void DoResetVehicle ()
	{
		CarLoader.playerGameObject.transform.position = startingPosition.position;
		CarLoader.playerGameObject.transform.eulerAngles = startingPosition.eulerAngles;
		// Clearing velocity stops any motion carried over from before the reset.
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}

	// this section runs the intro overlay, the countdown prior to the race and the race itself
	void Update ()
	{
		// Checked before the phase logic, so Escape leaves to MapScene in every phase.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneTransitionManager.StartFadeToNextScreen("MapScene");
		}
		
		// While the overlay shows, countdownStartTime is refreshed every frame; this block still
		// runs on the frame Continue is tapped, so the countdown is timed from that tap.
		if (isOverlayShowing)
		{
			// start pre-countdown
			
			// exit the race and return to the map
			if (cancelButton && cancelButton.IsTapped())
			{
				SceneTransitionManager.StartFadeToNextScreen("MapScene");
			}
			if (continueButton && continueButton.IsTapped())
			{
				isOverlayShowing = false;
				// Sends the overlay to a position off screen through its MoveTo component.
				introOverlay.GetComponent<MoveTo>().targetPosition = new Vector3(0.5f, 12f, 0);
			}
			
			carController.HoldAtStop();
			countdownText.text = string.Empty;
			tiltIndicator.SetActive(false);
			countdownStartTime = Time.time;
			HideButtons();
			raceElapsedTime = 0;
		}
		else if (!hasRaceStarted)
		{
			// we need to start the race; do camera pans and countdown before start

			carController.HoldAtStop();
			ShowButtons();
			Camera.main.GetComponent<CameraFollowSmooth>().enabled = false;
			// The camera drifts 3 units per second in x and 1 in y while kept aimed at the car.
			Camera.main.transform.position += new Vector3(Time.deltaTime * 3, Time.deltaTime, 0);
			Camera.main.transform.LookAt(CarLoader.playerGameObject.transform);
			// Truncated whole seconds: at 1.4 s timeElapsed is 1 and the text reads "2"; at 0 s it
			// reads "3".
			int timeElapsed = (int)(Time.time - countdownStartTime);
			countdownText.text = string.Empty + (3 - timeElapsed);
			
			// time to start the race
			if (Time.time - countdownStartTime >= 3f)
			{
				// Runs once, because StartRace sets hasRaceStarted and later frames skip this
				// branch.
				StartRace();
			}
		}
		else if (isContestEnded)
		{
			// we won, now we're just waiting for the timer to finish before
			// we move on to the next session.
			carController.HoldAtStop();
			// Held each frame until LoadLevelAfterDelay switches scenes.
			HideButtons();
		}
		else
		{
			// normal racing

			// increase the time
			raceElapsedTime += Time.deltaTime;
            // calc the time segments
            int minutes = (int)raceElapsedTime / 60;
            // The int cast happens before the division, so 125.37 s gives minutes 2 and seconds
            // 5.37, shown as "02:05.37".
            float seconds = raceElapsedTime - (minutes * 60); // remove minutes
			
            timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00.00"); // format it to mins:sec.ms

			// respond if the user taps the reset button
			if (resetButton && resetButton.IsTapped())
			{
				// Returns the car to the last trigger passed, or to the start if none has been
				// passed.
				DoResetVehicle();
			}
			
			if (raceElapsedTime > maxCourseTime)
			{
				timerText.text = "Time's Up!";
				// A time-out goes through the same path as a finish and is recorded with useLowAsBest
				// true and the elapsed time.
				DoRaceWin();
			}
		}
	}

	// take care of starting the race after the countdown
	void StartRace ()
	{
		ShowButtons();
		aiControl.SetTarget(waypointTarget.transform);
		Camera.main.GetComponent<CameraFollowSmooth>().enabled = true;
		hasRaceStarted = true;
		tiltIndicator.SetActive(true);

		if (countdownText)
		{
			// Enabling Fade here makes the "GO!" text fade out.
			countdownText.gameObject.GetComponent<Fade>().enabled = true;
			countdownText.text = "GO!";
		}
	}

	// keep track of this event and go to next screen
	void DoRaceWin ()
	{
		// Triggers can call this on every physics step while the car stays inside, so this guard
		// keeps the result from being recorded more than once.
		if (isContestEnded) return;
		
		isContestEnded = true;
		gameWinParticles.gameObject.SetActive(true);
		// The loaded scene name identifies which track the recorded time belongs to.
		WinSceneControllerV2.RecordContestResult(Application.loadedLevelName, raceElapsedTime, useLowAsBest:true);
		StartCoroutine(LoadLevelAfterDelay(3f));
	}

	// wait for a quick course of time so that the user can enjoy the win-celebration before
	// moving on to the win screen

	IEnumerator LoadLevelAfterDelay (float delay)
	{
		// Second guard so only one scene transition is ever started from this coroutine.
		if (!isLoading)
		{
			isLoading = true;
			yield return new WaitForSeconds(delay);
			SceneTransitionManager.StartFadeToNextScreen("WinScene");
		}
	}
	
	// check to see if user tagged the midpoint or end point
	public void HandleTrigger (TrackRaceTrigger trackRaceTrigger)
	{
		// every time we hit a trigger, we'll consider it in case the user
		// drove off the road, so we can put them back into play at the last
		// known good location
		startingPosition = trackRaceTrigger.transform;
		
		// The end trigger is ignored before the midpoint, so touching the finish line at the start
		// does not end the race.
		if (!hasHitMidpoint)
		{
			// on our way...
			if (trackRaceTrigger == midTrigger) hasHitMidpoint = true;
		}
		else
		{
			// we've already hit the first one; let's see if we just finished it
			if (trackRaceTrigger == endTrigger) DoRaceWin();
		}
	}

	// get rid of all the hud elements

	void HideHUD ()
	{
		tiltIndicator.SetActive(false);
		HideButtons();
	}

	// show all the hud elements
	void ShowHUD ()
	{
		tiltIndicator.SetActive(true);
		ShowButtons();
	}

	// toggle the hud buttons on/off
	public void HideButtons ()
	{
		// Each button is null-checked because Start leaves any button it could not find
		// unassigned.
		if (jumpButton) jumpButton.gameObject.SetActive(false);
		if (turboButton) turboButton.gameObject.SetActive(false);
		if (accelerateButton) accelerateButton.gameObject.SetActive(false);
		if (brakeButton) brakeButton.gameObject.SetActive(false);
		if (stuntButton) stuntButton.gameObject.SetActive(false);
		if (hornButton) hornButton.gameObject.SetActive(false);
		if (lightsButton) lightsButton.gameObject.SetActive(false);
		if (resetButton) resetButton.gameObject.SetActive(false);
		if (sirenButton) sirenButton.gameObject.SetActive(false);
	}
	
	// toggle the hud buttons on/off
	public void ShowButtons ()
	{
		if (jumpButton) jumpButton.gameObject.SetActive(true);
		if (turboButton) turboButton.gameObject.SetActive(true);
		if (accelerateButton) accelerateButton.gameObject.SetActive(true);
		if (brakeButton) brakeButton.gameObject.SetActive(true);
		if (stuntButton) stuntButton.gameObject.SetActive(true);
		if (hornButton) hornButton.gameObject.SetActive(true);
		if (lightsButton) lightsButton.gameObject.SetActive(true);
		if (resetButton) resetButton.gameObject.SetActive(true);
		if (sirenButton) sirenButton.gameObject.SetActive(true);
	}
}
