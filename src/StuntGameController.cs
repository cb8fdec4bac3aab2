/*
 * Runs a timed stunt contest. The car is placed at the start, an intro overlay shows best results,
 * and a three-second countdown follows. Points then accrue for air time, rolls, flips, spins and
 * smashes until levelDuration runs out. Update acts as a state machine over isOverlayShowing,
 * hasRaceStarted and isContestEnded, checked in that order. While the car is airborne, the
 * RotationCounter added to it feeds UpdateRotationTracking, and every award passes through
 * DoStuntAchievement, which adds to score and animates one of five pooled overlays. At the end the
 * score is recorded and WinScene loads five seconds later.
 */
using UnityEngine;
using System.Collections;
using UnitySampleAssets.Vehicles.Car;

public class StuntGameController : MonoBehaviour
{
	public bool showDebug;

	public TextMesh timerText;
	public Transform startingPosition;
	public TextMesh countdownText;
	public TextMesh airtimeText;
	public TextMesh scoreText;
	public ParticleSystem gameWinParticles;
	public EnergyBar timeBar;
	public TrailRenderer airborneTrail;
	public float levelDuration = 120;

	private float levelElapsedTime;

	public Button2D cancelButton;
	public Button2D continueButton;
	public GameObject introOverlay;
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
	private RotationCounter countRotations;
	/// <summary>
	/// Pool of five overlays used in turn; overlayIndex names the next one.
	/// </summary>
	private GameObject[] achievementOverlays;
	private int overlayIndex = 0;
	/// <summary>
	/// Local spot under the camera where overlays wait; hidden ones are sent 1.5 above it.
	/// </summary>
	private Vector3 achievementOffscreenPosition = new Vector3 (0, -1, 0.1f);
	private int score = 0;
	private Vector3 lastLandedRotation = Vector3.zero;
	private float lastTestTime = -1;
	private float testInterval = 0.1f;
	private float countdownStartTime = 0;
	private bool hasRaceStarted;
	private float elapsedAirTime = 0;
	private bool isOverlayShowing = true;
	/// <summary>
	/// Each flag lets a stunt pay once per jump; all are cleared on landing.
	/// </summary>
	private bool didRoll = false;
	private bool didForwardFlip = false;
	private bool didBackFlip = false;
	private bool did90 = false;
	private bool did180 = false;
	private bool did360 = false;
	private bool isContestEnded = false;
	private bool isLoading;
	void Start ()
	{
		// Every Update state calls this CarController, so it must be found on the loaded car.
		CarLoader.playerGameObject.AddComponent<CarPlayerController> ();
		carController = CarLoader.playerGameObject.GetComponent<CarController> ();
		// A zero trail time keeps the trail empty until the car leaves the ground and
		// UpdateRunningEvent sets it to 2.
		airborneTrail.time = 0;
		airborneTrail.transform.position = CarLoader.playerGameObject.transform.position + new Vector3 (0, 1, 0);
		airborneTrail.transform.parent = CarLoader.playerGameObject.transform;
		
		DoResetVehicle ();
		countRotations = CarLoader.playerGameObject.AddComponent<RotationCounter> ();
		Camera.main.GetComponent<CameraFollowSmooth> ().target = CarLoader.playerGameObject.transform;
		achievementOverlays = new GameObject[5];
		GameObject achievementOverlayPrefab = Resources.Load ("AchievementOverlay") as GameObject;
		for (int i = 0; i < achievementOverlays.Length; i++) {
			achievementOverlays [i] = Instantiate (achievementOverlayPrefab) as GameObject;
			achievementOverlays [i].transform.parent = Camera.main.transform;
			achievementOverlays [i].transform.localPosition = achievementOffscreenPosition;
			// MoveTo stays off until DoStuntAchievement first uses the overlay.
			achievementOverlays [i].GetComponent<MoveTo> ().enabled = false;
		}
		#region Buttons
		// Each button is optional; a missing one stays null, and later code checks for it before
		// use.
		GameObject temp;
		temp = GameObject.Find ("AccelerateButton");
		if (temp) {
			accelerateButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("BrakeButton");
		if (temp) {
			brakeButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("StuntButton");
		if (temp) {
			stuntButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("JumpButton");
		if (temp) {
			jumpButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("TurboButton");
		if (temp) {
			turboButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("MusicButton");
		if (temp) {
			musicButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("HornButton");
		if (temp) {
			hornButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("LightsButton");
		if (temp) {
			lightsButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("ResetButton");
		if (temp) {
			resetButton = temp.GetComponent<Button2D> ();
		}
		temp = GameObject.Find ("SirenButton");
		if (temp) {
			sirenButton = temp.GetComponent<Button2D> ();
		}
		#endregion
		tiltIndicator = GameObject.Find ("TiltIndicator");
		if (tiltIndicator) {
			// Without an accelerometer the indicator shows arrow keys instead, stretched to double
			// height.
			if (!SystemInfo.supportsAccelerometer) {
				tiltIndicator.renderer.material.mainTexture = Resources.Load ("ArrowKeys") as Texture;
				tiltIndicator.transform.localScale = Vector3.Scale (tiltIndicator.transform.localScale, new Vector3 (1, 2, 1));
			}
			tiltIndicator.SetActive (true);
		} else {
			Debug.LogError ("Missing tilt indicator!!!");
		}
		// Hidden until DoLevelEnd shows the win particles.
		gameWinParticles.gameObject.SetActive (false);
		SetupIntroOverlay ();
	}

	void DoResetVehicle ()
	{
		CarLoader.playerGameObject.transform.position = startingPosition.position;
		CarLoader.playerGameObject.transform.eulerAngles = startingPosition.eulerAngles;
		// Only linear velocity is cleared; position and rotation come from startingPosition.
		CarLoader.playerGameObject.rigidbody.velocity = Vector3.zero;
	}

	private void SetupIntroOverlay ()
	{
		// Best results are cast to int for display, dropping any fraction.
		int alltimeBest = (int)WinSceneControllerV2.GetAlltimeBestResult (Application.loadedLevelName);
		int dailyBest = (int)WinSceneControllerV2.GetDailyBestResult (Application.loadedLevelName);
		Transform alltimeTransform = introOverlay.transform.FindChild ("AlltimeBestResult");
		Transform dailyTransform = introOverlay.transform.FindChild ("DailyBestResult");
		alltimeTransform.guiText.text = "Alltime Best: " + alltimeBest;
		dailyTransform.guiText.text = "Today's Best: " + dailyBest;
		
	}

	void OnGUI ()
	{
		if (showDebug) {
			GUI.Label (new Rect (0, 0, 1000, 200), "Rotation: " + countRotations.rotationCounter);
			GUI.Label (new Rect (0, 25, 1000, 200), "Last Landed Rotation: " + lastLandedRotation);
		}
	}

	void Update ()
	{
		// Escape returns to the map from every state.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			SceneTransitionManager.StartFadeToNextScreen ("MapScene");
		}

		scoreText.text = "Score: " + score;
		// While the intro shows, the timer stays at full duration and countdownStartTime keeps
		// being set to now. The countdown therefore begins when Continue is tapped.
		if (isOverlayShowing) {
			if (cancelButton && cancelButton.IsTapped ()) {
				SceneTransitionManager.StartFadeToNextScreen ("MapScene");
			}
			if (continueButton && continueButton.IsTapped ()) {
				isOverlayShowing = false;
				introOverlay.GetComponent<MoveTo> ().targetPosition = new Vector3 (0.5f, 12, 0);
			}
			carController.HoldAtStop ();
			UpdateTimer (levelDuration);
			countdownText.text = string.Empty;
			tiltIndicator.SetActive (false);
			countdownStartTime = Time.time;
			
			HideButtons ();
			levelElapsedTime = 0;
		} else if (!hasRaceStarted) {
			carController.HoldAtStop ();
			Camera.main.GetComponent<CameraFollowSmooth> ().enabled = false;
			// The camera drifts 3 units a second in x and 1 in y, aimed at the car.
			Camera.main.transform.position += new Vector3 (Time.deltaTime * 3, Time.deltaTime, 0);
			Camera.main.transform.LookAt (CarLoader.playerGameObject.transform);
			// The text shows 3, 2, 1: 1.4 s after Continue this is 1 and the text reads 2, and at
			// 3 s StartCompetition runs.
			int secondsSinceCountdown = (int)(Time.time - countdownStartTime);
			countdownText.text = string.Empty + (3 - secondsSinceCountdown);
			if (Time.time - countdownStartTime >= 3) {
				// About to start!
				StartCompetition ();
			}
		} else if (isContestEnded) {
			carController.HoldAtStop ();
			HideButtons ();
		} else {
			UpdateRunningEvent ();
		}
	}
	
	IEnumerator HideStuntAchievement (int index, float delay)
	{
		yield return new WaitForSeconds (delay);
		// MoveTo stays enabled, so the overlay slides up out of view.
		achievementOverlays [index].GetComponent<MoveTo> ().targetPosition = achievementOffscreenPosition + new Vector3 (0, 1.5f, 0);
	}

	void DoStuntAchievement (string achievement, int points)
	{
		// Once the contest has ended, stunts and smashes add nothing.
		if (isContestEnded) {
			return;
		}
		score += points;
		GameObject overlay = achievementOverlays [overlayIndex];
		// Snapping back first makes a reused overlay restart its slide from the waiting spot.
		overlay.transform.localPosition = achievementOffscreenPosition;
		overlay.GetComponent<TextMesh> ().text = achievement + "\n+ " + points + "!";
		float xOffset = 0.05f;
		// Even slots go to x -0.05 and odd ones to +0.05, so consecutive awards sit side by side.
		if (overlayIndex % 2 == 0) {
			xOffset *= -1;
		}
		overlay.GetComponent<MoveTo> ().targetPosition = new Vector3 (xOffset, 0, 0.5f);
		overlay.GetComponent<MoveTo> ().enabled = true;
		StartCoroutine (HideStuntAchievement (overlayIndex, 1f));
		overlayIndex++;
		// Wraps through 0..4, so a sixth award within a second takes over the first overlay.
		if (overlayIndex >= achievementOverlays.Length) {
			overlayIndex = 0;
		}
	}
	
	/// <summary>
	/// Spins pay at each Y threshold separately, so one full 360 spin pays 200+500+1000=1700. A Z
	/// turn of 180 or more pays as a back flip when positive and as a flip when negative.
	/// </summary>
	void UpdateRotationTracking ()
	{
		if (Mathf.Abs (countRotations.rotationCounter.x) >= 180) {
			if (!didRoll) {
				DoStuntAchievement ("Roll!", 500);
			}
			didRoll = true;
		}
		if (countRotations.rotationCounter.z <= -180) {
			if (!didForwardFlip) {
				DoStuntAchievement ("Flip!", 500);
			}
			didForwardFlip = true;
		}
		if (countRotations.rotationCounter.z >= 180) {
			if (!didBackFlip) {
				DoStuntAchievement ("Back Flip!", 500);
			}
			didBackFlip = true;
		}
		
		if (Mathf.Abs (countRotations.rotationCounter.y) >= 90) {
			if (!did90) {
				DoStuntAchievement ("90 Spin!", 200);
			}
			did90 = true;
		}
		if (Mathf.Abs (countRotations.rotationCounter.y) >= 180) {
			if (!did180) {
				DoStuntAchievement ("180 Spin!", 500);
			}
			did180 = true;
		}
		if (Mathf.Abs (countRotations.rotationCounter.y) >= 360) {
			if (!did360) {
				DoStuntAchievement ("360 Spin!", 1000);
			}
			did360 = true;
		}
	}

	void UpdateTimer (float remainingTime)
	{
		// For 125.7 s, minutes is 2 and seconds 5, giving 2:05; fractions are truncated.
		int minutes = (int)(remainingTime / 60);
		float seconds = (int)remainingTime - minutes * 60;
		timerText.text = minutes.ToString ("0") + ":" + seconds.ToString ("00");
	}

	private void UpdateRunningEvent ()
	{
		// Reset moves the car only; score and clock carry on.
		if (resetButton && resetButton.IsTapped ()) {
			DoResetVehicle ();
		}
		levelElapsedTime += Time.deltaTime;
		// The bar shows the share of time left: 30 of 120 s elapsed draws 0.75.
		timeBar.percentageToDraw = Mathf.Clamp (1 - levelElapsedTime / levelDuration, 0, 1);
		// After this, Update takes the ended branch, so this method stops running.
		if (levelElapsedTime > levelDuration) {
			DoLevelEnd ();
		}
		float remainingTime = Mathf.Max (levelDuration - levelElapsedTime, 0);
		UpdateTimer (remainingTime);
		// Touching counts if any wheel or the body itself is on the ground.
		if (carController.anyWheelOnGround || carController.isBodyOnGround) {
			// Still touching the ground...
			if (elapsedAirTime > 0.1) {
				lastLandedRotation = countRotations.rotationCounter;
			}
			// A jump over 0.5 s pays (t*10)^2, so 1.5 s of air gives 225 points.
			if (elapsedAirTime > 0.5) {
				DoStuntAchievement (elapsedAirTime.ToString ("0.00") + "s Air!", (int)(elapsedAirTime * 10 * (elapsedAirTime * 10)));
			}
			elapsedAirTime = 0;
			// Clearing the counter and flags on the ground makes each jump measured from its own
			// takeoff.
			countRotations.Reset ();
			didRoll = didForwardFlip = didBackFlip = did90 = did180 = did360 = false;
			// The trail shortens 2 seconds of length per second until it is 0.
			airborneTrail.time = Mathf.Max (airborneTrail.time - Time.deltaTime * 2, 0);
		} else {
			airborneTrail.time = 2;
			elapsedAirTime += Time.deltaTime;
			if (elapsedAirTime > 0.1) {
				airtimeText.gameObject.GetComponent<Fade> ().ResetAndStart ();
				airtimeText.text = "Air Time!\n" + elapsedAirTime.ToString ("00.00");
			}
		}

		// Rotation is checked whenever no wheel touches, even while the body lies on the ground.
		if (!carController.anyWheelOnGround) {
			UpdateRotationTracking ();
		}
	}
	
	void StartCompetition ()
	{
		ShowButtons ();
		Camera.main.GetComponent<CameraFollowSmooth> ().enabled = true;
		hasRaceStarted = true;
		tiltIndicator.SetActive (true);
		countdownText.gameObject.GetComponent<Fade> ().enabled = true;
		countdownText.text = "GO!";
	}

	void DoLevelEnd ()
	{
		if (isContestEnded) {
			// In case the vehicle jumps the level before the time has ended...
			return;
		}
		isContestEnded = true;
		gameWinParticles.gameObject.SetActive (true);
		StartCoroutine (LoadLevelAfterDelay (5));
		// Records the score as it stands when time ran out.
		WinSceneControllerV2.RecordContestResult (Application.loadedLevelName, score);
	}

	IEnumerator LoadLevelAfterDelay (float delay)
	{
		// isLoading keeps a second call from starting another fade.
		if (!isLoading) {
			isLoading = true;
			
			yield return new WaitForSeconds (delay);
			SceneTransitionManager.StartFadeToNextScreen ("WinScene");
		}
	}

	public void HandleTrigger (TrackRaceTrigger trackRaceTrigger)
	{
	}
	
	void HideHUD ()
	{
		tiltIndicator.SetActive (false);
		HideButtons ();
	}

	void ShowHUD ()
	{
		tiltIndicator.SetActive (true);
		ShowButtons ();
	}

	public void HideButtons ()
	{
		if (jumpButton) {
			jumpButton.gameObject.SetActive (false);
		}
		if (turboButton) {
			turboButton.gameObject.SetActive (false);
		}
		if (accelerateButton) {
			accelerateButton.gameObject.SetActive (false);
		}
		if (brakeButton) {
			brakeButton.gameObject.SetActive (false);
		}
		if (stuntButton) {
			stuntButton.gameObject.SetActive (false);
		}
		if (hornButton) {
			hornButton.gameObject.SetActive (false);
		}
		if (lightsButton) {
			lightsButton.gameObject.SetActive (false);
		}
		if (resetButton) {
			resetButton.gameObject.SetActive (false);
		}
		if (sirenButton) {
			sirenButton.gameObject.SetActive (false);
		}
	}
	
	public void ShowButtons ()
	{
		if (jumpButton) {
			jumpButton.gameObject.SetActive (true);
		}
		if (turboButton) {
			turboButton.gameObject.SetActive (true);
		}
		if (accelerateButton) {
			accelerateButton.gameObject.SetActive (true);
		}
		if (brakeButton) {
			brakeButton.gameObject.SetActive (true);
		}
		if (stuntButton) {
			stuntButton.gameObject.SetActive (true);
		}
		if (hornButton) {
			hornButton.gameObject.SetActive (true);
		}
		if (lightsButton) {
			lightsButton.gameObject.SetActive (true);
		}
		if (resetButton) {
			resetButton.gameObject.SetActive (true);
		}
		if (sirenButton) {
			sirenButton.gameObject.SetActive (true);
		}
	}

	public void DoSmashPoints (int points)
	{
		// Smashes go through the same award path as stunts, including its ended-contest check.
		DoStuntAchievement ("SMASH!", points);
	}
}
