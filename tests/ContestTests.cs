/*
 * Exercises the stunt arena, the track race and the results screen by building each scene in code
 * whenever the engine host loads a level of that name. Each test then drives the simulated engine
 * with button presses, axis input and timed runs, and checks on-screen text, player prefs, loaded
 * level names and played clips. The constructor installs a scene builder that maps the three name
 * constants to BuildStunt, BuildRace and BuildWin. ContestBase supplies the floor, player car,
 * buttons and intro overlay that both contest scenes share. The builders store the controllers
 * they create in fields, so tests can reach them after Load.
 */
using System.Linq;
using UnityEngine;
using UnitySampleAssets.Utility;
using Xunit;

public class ContestTests : GameTest
{
	/// <summary>
	/// These names also serve as prefixes of player pref keys, as in Stunt + "-allTimeBestResult".
	/// </summary>
	const string Stunt = "StadiumStuntScene", Race = "StadiumRaceScene", Win = "WinScene";
	StuntGameController stunt;
	TrackRaceController race;
	WinSceneControllerV2 win;
	Button2D resetButton;
	/// <summary>
	/// BuildRace copies this into maxCourseTime when the scene is built, so a test must change it
	/// before Load(Race) for the change to apply.
	/// </summary>
	float courseTime = 30;
	/// <summary>
	/// The clips are fresh objects, and tests compare them by reference and in play order against
	/// AudioSource.clipsPlayedAtPoint.
	/// </summary>
	readonly AudioClip goodJob = new AudioClip();
	readonly AudioClip[] tips = { new AudioClip(), new AudioClip() };

	public ContestTests()
	{
		// The list is emptied here so that clip assertions see only the clips played during this
		// test.
		AudioSource.clipsPlayedAtPoint.Clear();
		// Any other level name, such as MapScene or GarageScene, gets no objects from this
		// builder.
		EngineHost.SceneBuilder = name =>
		{
			if (name == Stunt) BuildStunt();
			if (name == Race) BuildRace();
			if (name == Win) BuildWin();
		};
	}

	/// <summary>
	/// Creates a new GameObject with the given name and returns the single component of type T
	/// added to it.
	/// </summary>
	static T Add<T>(string name) where T : Component { return Make(name).AddComponent<T>(); }

	// The prefab is tagged Player; Unity deserialises an unset array as empty.
	static void LoadPlayerCar()
	{
		// Registers the settings resource with isFreeVersion false, which makes the contests run
		// as the paid edition.
		RegisterEdition(false);
		GameObject prefab = CarPrefab("Car");
		prefab.tag = "Player";
		prefab.GetComponent<ColorSwitcher>().colorSwitchSets[0].textureArray = new Texture[0];
		EngineHost.RegisterResource("RaceCars/Car", prefab);
		GameObject go = Make("CarLoader");
		// The loader is created inactive so that resourcesPath and defaultPrefabName are already
		// set when it wakes on SetActive(true).
		go.SetActive(false);
		go.AddComponent<CarLoader>().resourcesPath = "RaceCars/";
		go.GetComponent<CarLoader>().defaultPrefabName = "Car";
		go.SetActive(true);
	}

	/// <summary>
	/// Contest buttons are 60-pixel squares centred at the given viewport point.
	/// </summary>
	static Button2D Button(string name, float x, float y) { return ScreenButton(name, x, y, 60); }

	/// <summary>
	/// With fades set, a disabled Fade is added, so a test can check that the game enables it; the
	/// stunt test does this after "GO!".
	/// </summary>
	static TextMesh Text(string name, bool fades = false)
	{
		GameObject go = Make(name);
		go.AddComponent<MeshRenderer>();
		if (fades) go.AddComponent<Fade>().enabled = false;
		return go.AddComponent<TextMesh>();
	}

	/// <summary>
	/// No controller field refers to these objects; the tests reach StuntButton and the two
	/// best-result texts by name. The returned overlay goes to introOverlay, and resetButton is
	/// kept for Fall and the race reset test.
	/// </summary>
	GameObject ContestBase()
	{
		Floor();
		LoadPlayerCar();
		MainCamera().gameObject.AddComponent<CameraFollowSmooth>();
		Make("TiltIndicator");
		Button("StuntButton", 0.9f, 0.2f).gameObject.AddComponent<Flash>().enabled = false;
		resetButton = Button("ResetButton", 0.1f, 0.9f);
		GameObject overlay = Make("IntroOverlay");
		overlay.AddComponent<MoveTo>();
		Make("AlltimeBestResult", overlay.transform).AddComponent<GUIText>();
		Make("DailyBestResult", overlay.transform).AddComponent<GUIText>();
		return overlay;
	}

	void BuildStunt()
	{
		GameObject overlay = ContestBase();
		// Registers a loadable resource named AchievementOverlay that carries a MeshRenderer, a
		// TextMesh and a MoveTo.
		EngineHost.RegisterResource("AchievementOverlay", EngineHost.BuildPrefab(() =>
			new GameObject("AchievementOverlay", typeof(MeshRenderer), typeof(TextMesh), typeof(MoveTo))));
		stunt = Add<StuntGameController>("StuntGame");
		stunt.introOverlay = overlay;
		// With 20 seconds, the stunt test expects "0:13" and a time bar between 0.65 and 0.7 about
		// six seconds after GO, and "0:00" after 14 more seconds.
		stunt.levelDuration = 20;
		stunt.timerText = Text("Timer");
		stunt.countdownText = Text("Countdown", true);
		stunt.airtimeText = Text("Airtime", true);
		stunt.scoreText = Text("Score");
		stunt.startingPosition = Make("Start").transform;
		stunt.gameWinParticles = Add<ParticleSystem>("WinParticles");
		stunt.timeBar = Add<EnergyBar>("TimeBar");
		stunt.timeBar.indicatorTexture = new Texture2D(256, 32);
		Add<EnergyBar>("ThrottleBar"); // a throttle bar, but no accelerate button
		stunt.airborneTrail = Add<TrailRenderer>("Trail");
		stunt.cancelButton = Button("CancelButton", 0.3f, 0.5f);
		stunt.continueButton = Button("ContinueButton", 0.7f, 0.5f);
		// The crate sits on the car's straight path at z 40 and keeps its default points, which
		// the stunt test expects to pay "SMASH! + 1000".
		BoxCollider crate = Add<BoxCollider>("Crate");
		crate.size = new Vector3(4, 6, 1);
		crate.transform.position = new Vector3(0, 0, 40);
		crate.gameObject.AddComponent<StuntPointTrigger>();
		// The barrel at x 100 is off the path; the stunt test moves it onto the car to check that
		// its 250 points are paid a single time.
		BoxCollider barrel = Add<BoxCollider>("Barrel");
		barrel.size = new Vector3(4, 4, 6);
		barrel.transform.position = new Vector3(100, 0, 0);
		barrel.gameObject.AddComponent<StuntPointTrigger>().points = 250;
	}

	void BuildRace()
	{
		GameObject overlay = ContestBase();
		race = Add<TrackRaceController>("TrackRace");
		race.introOverlay = overlay;
		// Reads the field at build time, which is why tests set courseTime before loading.
		race.maxCourseTime = courseTime;
		race.timerText = Text("Timer");
		race.countdownText = Text("Countdown", true);
		race.startingPosition = Make("Start").transform;
		race.gameWinParticles = Add<ParticleSystem>("WinParticles");
		race.cancelButton = Button("CancelButton", 0.3f, 0.5f);
		race.continueButton = Button("ContinueButton", 0.7f, 0.5f);
		// A car starting at z 0 and driving toward +z crosses the end trigger at 12 first, then
		// the mid trigger at 40. The race tests expect a win only when the end trigger is crossed
		// after the mid one.
		race.endTrigger = RaceTrigger("EndTrigger", 12);
		race.midTrigger = RaceTrigger("MidTrigger", 40);
		race.waypointCircuit = Add<WaypointCircuit>("Circuit");
		// The four waypoints mark out a rectangle; the race test expects the opponent to start on
		// the first of them, at (3, 0, 0).
		foreach (Vector3 p in new[] { new Vector3(3, 0, 0), new Vector3(3, 0, 200), new Vector3(-30, 0, 200), new Vector3(-30, 0, 0) })
			Make("Waypoint", race.waypointCircuit.transform).transform.position = p;
	}

	/// <summary>
	/// Builds a trigger slab 40 wide, 4 high and 1 deep, centred at y 1, so it spans the track
	/// across x.
	/// </summary>
	static TrackRaceTrigger RaceTrigger(string name, float z)
	{
		BoxCollider box = Add<BoxCollider>(name);
		box.transform.position = new Vector3(0, 1, z);
		box.isTrigger = true;
		box.size = new Vector3(40, 4, 1);
		return box.gameObject.AddComponent<TrackRaceTrigger>();
	}

	/// <summary>
	/// Unlike the contest scenes, this one uses no ContestBase. Its camera stands 10 units behind
	/// the pedestal and 2 units up.
	/// </summary>
	void BuildWin()
	{
		LoadPlayerCar();
		MainCamera().transform.position = new Vector3(0, 2, -10);
		win = Add<WinSceneControllerV2>("WinScene");
		// The box is 1 unit thick and centred at y -0.5, so its top is at y 0; Rotate turns it 45
		// degrees per second about y.
		win.pedastal = Add<BoxCollider>("Pedestal").gameObject;
		win.pedastal.GetComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		win.pedastal.transform.position = new Vector3(0, -0.5f, 0);
		win.pedastal.AddComponent<Rotate>().rotationRate = new Vector3(0, 45, 0);
		win.nextLevelName = "GarageScene";
		win.continueButton = Button("ContinueButton", 0.85f, 0.1f);
		win.continueButton.gameObject.AddComponent<FlashText>().enabled = false;
		win.scoreTitleText = Add<GUIText>("ScoreTitle");
		win.scoreValueText = Add<GUIText>("ScoreValue");
		Add<GUIText>("TextLabel");
		// The tip clips are compared by index, so tips[0] and tips[1] must stay distinct objects.
		win.goodJobClip = goodJob;
		win.tipClips = tips;
		// The balloon starts below the view at y -3. The results test expects it to rise to a peak
		// between 8 and 11 and then reappear at -3.
		GameObject balloon = new GameObject("Balloon", typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(AudioSource));
		balloon.transform.position = new Vector3(6, -3, 0);
		TapTarget target = balloon.AddComponent<TapTarget>();
		target.shouldFloat = target.spawnAtStart = true;
		// After a tap, the results test expects an active child named "Explosion(Clone)" on the
		// balloon.
		target.explosionPrefab = EngineHost.BuildPrefab(() => new GameObject("Explosion"));
	}

	/// <summary>
	/// Runs the host for two sixtieths of a second after the load, so the new scene's objects have
	/// had their first frames before any assertion.
	/// </summary>
	static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Run(2 / 60f);
	}

	/// <summary>
	/// The stunt test shows the countdown going "3" at the press, "2" at 1.5 s and "GO!" at 3 s, so
	/// this returns at GO.
	/// </summary>
	static void Countdown(Button2D continueButton)
	{
		Press(continueButton);
		EngineHost.Run(3);
	}

	static string Shown(string name) { return GameObject.Find(name).guiText.text; }

	/// <summary>
	/// Collects the text of the active TextMeshes on the main camera and its children, which is
	/// where the tests look for score pop-ups.
	/// </summary>
	static string[] PopUps() { return Camera.main.GetComponentsInChildren<TextMesh>().Select(t => t.text).ToArray(); }

	/// <summary>
	/// Parses the score text after its first seven characters; a seven-character label followed by
	/// 1750 yields 1750.
	/// </summary>
	int Score() { return int.Parse(stunt.scoreText.text.Substring(7)); }

	[Fact]
	public void StuntArenaScoresStuntsAndSmashesRecordsTheScoreAndLoadsWinScene()
	{
		// The daily best of 900 carries an old stamp. The intro then shows "Today's Best: 0", so a
		// stale stamp discards the daily best while the all-time best of 2500 stays.
		PlayerPrefs.SetFloat(Stunt + "-allTimeBestResult", 2500);
		PlayerPrefs.SetFloat(Stunt + "-dailyBestResult", 900);
		PlayerPrefs.SetString(Stunt + "-dailyBestResultTimeStamp", "01/01/99");
		Load(Stunt);
		Assert.Equal(Vector3.zero, CarLoader.playerGameObject.GetComponent<RotationCounter>().rotationCounter);
		Assert.Equal("Alltime Best: 2500", Shown("AlltimeBestResult"));
		Assert.Equal("Today's Best: 0", Shown("DailyBestResult"));

		// Pressing continue on the intro starts the countdown.
		Press(stunt.continueButton);
		Assert.Equal("3", stunt.countdownText.text);
		EngineHost.Run(1.5f);
		Assert.Equal("2", stunt.countdownText.text);
		EngineHost.Run(1.5f);
		Assert.Equal("GO!", stunt.countdownText.text);
		Assert.True(stunt.countdownText.GetComponent<Fade>().enabled);

		// Full throttle for one second, then the stunt button. The test expects a back flip worth
		// 500 plus some air-time points.
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Press(GameObject.Find("StuntButton").GetComponent<Button2D>());
		EngineHost.Run(2);
		Assert.Contains("Back Flip!\n+ 500!", PopUps());
		// The air pop-up is split at '+', and the part after it is trimmed of '!' and parsed; for
		// example, "+ 120!" gives " 120", which int.Parse reads as 120.
		int airPoints = int.Parse(PopUps().Single(t => t.Contains("s Air!")).Split('+')[1].TrimEnd('!'));
		Assert.InRange(airPoints, 50, 200);
		Assert.Equal(500 + airPoints, Score());

		// Three more seconds of driving bring the car to the crate at z 40.
		EngineHost.Run(3);
		Assert.Contains("SMASH!\n+ 1000!", PopUps());
		Assert.Equal(1500 + airPoints, Score());
		Assert.Equal("0:13", stunt.timerText.text);
		Assert.InRange(stunt.timeBar.percentageToDraw, 0.65f, 0.7f);

		// A barrel the body and all four wheels meet at once pays once.
		GameObject.Find("Barrel").transform.position = CarLoader.playerGameObject.transform.position;
		// The overlap adds 250 once, taking the score from 1500 + air to 1750 + air.
		EngineHost.Run(0.1f);
		Assert.Equal(1750 + airPoints, Score());

		// When time runs out, the results are written under the stunt prefix and RaceCompleted is
		// set to 1.
		EngineHost.Run(14);
		Assert.Equal("0:00", stunt.timerText.text);
		Assert.Equal(Stunt, PlayerPrefs.GetString("ContestResultsPrefix"));
		Assert.Equal(1750 + airPoints, PlayerPrefs.GetFloat(Stunt + "-lastContestResult"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("RaceCompleted"));
		Assert.True(stunt.gameWinParticles.gameObject.activeSelf);
		// At 4.9 s after the end the stunt scene is still loaded; by 6.1 s the win scene has
		// replaced it.
		EngineHost.Run(4.9f);
		Assert.Equal(Stunt, Application.loadedLevelName);
		EngineHost.Run(1.2f);
		Assert.Equal(Win, Application.loadedLevelName);
		// The score is below the all-time 2500, so it beats only the stale daily best.
		Assert.Equal("New Daily Best!", Shown("ScoreTitle"));
	}

	// Points scored by a fall from the raised start while turning.
	int Fall(Vector3 angularVelocity)
	{
		int before = Score();
		Press(resetButton);
		CarLoader.playerGameObject.rigidbody.angularVelocity = angularVelocity;
		EngineHost.Run(3);
		return Score() - before;
	}

	[Fact]
	public void StuntRotationsCountOnlyInTheAirAndEachGivesItsAchievement()
	{
		Load(Stunt);
		Countdown(stunt.continueButton);
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		// Turning on the ground for three seconds changes the car's yaw but must score nothing.
		EngineHost.Run(3);
		Assert.InRange(CarLoader.playerGameObject.transform.eulerAngles.y, 150, 359);
		Assert.Equal(0, Score());

		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		// Raising the start to y 30 makes each reset in Fall drop the car from that height.
		stunt.startingPosition.position = new Vector3(0, 30, 0);
		// A spin of 2π radians per second about y is expected to pay the 90, 180 and 360 spin
		// bonuses, 200 + 500 + 1000 = 1700. The remaining 400 to 800 comes from the rest of the
		// jump.
		Assert.InRange(Fall(new Vector3(0, 2 * Mathf.PI, 0)) - 1700, 400, 800);
		Assert.Contains("90 Spin!\n+ 200!", PopUps());
		Assert.Contains("180 Spin!\n+ 500!", PopUps());
		Assert.Contains("360 Spin!\n+ 1000!", PopUps());
		// The same spin on a later jump pays again.
		Assert.InRange(Fall(new Vector3(0, 2 * Mathf.PI, 0)) - 1700, 400, 800);
		// A spin about x is expected to score a Roll and a spin about -z a Flip, each worth 500 on
		// top of the 400 to 800 base.
		Assert.InRange(Fall(new Vector3(1.8f, 0, 0)) - 500, 400, 800);
		Assert.Contains("Roll!\n+ 500!", PopUps());
		Assert.InRange(Fall(new Vector3(0, 0, -1.8f)) - 500, 400, 800);
		Assert.Contains("Flip!\n+ 500!", PopUps());
	}

	[Fact]
	public void StuntIntroCancelFadesToMapScene()
	{
		Load(Stunt);
		// Cancel on the intro fades out and loads MapScene within 1.2 s.
		Press(stunt.cancelButton);
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void TrackRaceIsWonByMidThenEndTriggerAndRecordsALowIsBestTime()
	{
		Load(Race);
		GameObject player = CarLoader.playerGameObject, opponent = CarLoader.opponentGameObject;
		// The opponent must be driven by the AI rather than the player controller, must be
		// untagged, must be painted differently and must start on the first waypoint.
		Assert.NotNull(opponent.GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>());
		Assert.Null(opponent.GetComponent<CarPlayerController>());
		Assert.Equal("Untagged", opponent.tag);
		Assert.NotEqual(player.transform.Find("Body").renderer.material.color, opponent.transform.Find("Body").renderer.material.color);
		Assert.Equal(new Vector3(3, 0, 0), opponent.transform.position);

		// Throttle held before the countdown moves neither car; both stay at z 0 to two decimal
		// places.
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(2);
		Assert.Equal(0, player.transform.position.z, 2);
		Assert.Equal(0, opponent.transform.position.z, 2);
		Countdown(race.continueButton);
		Assert.Equal("GO!", race.countdownText.text);

		// Two and a half seconds after GO, the timer starts with "00:02.5" and both cars are
		// between the end trigger at 12 and the mid trigger at 40.
		EngineHost.Run(2.5f);
		Assert.Equal("00:02.5", race.timerText.text.Substring(0, 7));
		Assert.InRange(player.transform.position.z, 14, 40);
		Assert.InRange(opponent.transform.position.z, 14, 40);
		// The player is now past the mid trigger but has not yet crossed the end trigger after it,
		// so no win is shown.
		EngineHost.Run(3);
		Assert.True(player.transform.position.z > 42);
		Assert.False(race.gameWinParticles.gameObject.activeSelf);

		// Round the lap: back before the finish line.
		player.transform.position = new Vector3(0, 0, 5);
		// From z 5 the car crosses the end trigger at 12 within half a second; the recorded time
		// of 5.5 to 6.5 s is the race clock at that moment.
		EngineHost.Run(0.5f);
		Assert.True(race.gameWinParticles.gameObject.activeSelf);
		Assert.InRange(PlayerPrefs.GetFloat(Race + "-lastContestResult"), 5.5f, 6.5f);
		// A flag of 1 marks this contest as one where lower results are better.
		Assert.Equal(1, PlayerPrefs.GetInt(Race + "-useLowResultsAsBest"));
		// No fade has started by 2.4 s after the win; the win scene is loaded within the next 2 s.
		EngineHost.Run(2.4f);
		Assert.False(CameraFade.isFading);
		EngineHost.Run(2);
		Assert.Equal(Win, Application.loadedLevelName);
	}

	[Fact]
	public void RaceResetGoesToTheLastTriggerOnlyThePlayerTripsTriggersAndTimeRunsOut()
	{
		courseTime = 7;
		Load(Race);
		Transform player = CarLoader.playerGameObject.transform;
		Countdown(race.continueButton);
		Input.SetAxis("Vertical", 1);
		// After two seconds the car has crossed only the end trigger, so a reset puts it there, at
		// z 12.
		EngineHost.Run(2);
		Press(resetButton);
		Assert.Equal(12, player.position.z, 1);
		// After 3.3 s more it has crossed the mid trigger, so the next reset puts it at z 40.
		EngineHost.Run(3.3f);
		Assert.True(player.position.z > 42);
		Press(resetButton);
		Assert.Equal(40, player.position.z, 1);
		// Putting the opponent on the end trigger must not win the race, because only the player
		// trips triggers.
		CarLoader.opponentGameObject.transform.position = new Vector3(0, 0, 12);
		EngineHost.Run(0.2f);
		Assert.False(race.gameWinParticles.gameObject.activeSelf);

		// About 7 s have passed on the race clock, so time is up. The time-out still shows the win
		// particles and records the 7-second limit as the result.
		EngineHost.Run(1.5f);
		Assert.Equal("Time's Up!", race.timerText.text);
		Assert.True(race.gameWinParticles.gameObject.activeSelf);
		Assert.InRange(PlayerPrefs.GetFloat(Race + "-lastContestResult"), 7, 7.05f);
		Assert.Equal(1, PlayerPrefs.GetInt(Race + "-useLowResultsAsBest"));
		EngineHost.Run(4.1f);
		Assert.Equal(Win, Application.loadedLevelName);
	}

	[Fact]
	public void ResultsScreenSavesTheNewBestPlaysClipsPopsBalloonsAndContinues()
	{
		// Seeds Unity's random sequence so that the results scene makes the same choices on every
		// run.
		Random.seed = 3;
		// The recorded 1234.567 is a first result, so it becomes both the all-time and the daily
		// best. It is shown rounded to "1234.57", and the last-result pref is reset to 0.
		WinSceneControllerV2.RecordContestResult(Stunt, 1234.567f);
		// The scene shows this string in TextLabel and then clears the pref.
		PlayerPrefs.SetString("WinString", "Great driving!");
		Load(Win);
		Assert.Equal("New High Score!", Shown("ScoreTitle"));
		Assert.Equal("1234.57", Shown("ScoreValue"));
		Assert.Equal(1234.567f, WinSceneControllerV2.GetAlltimeBestResult(Stunt));
		Assert.Equal(1234.567f, WinSceneControllerV2.GetDailyBestResult(Stunt));
		Assert.Equal(System.DateTime.Now.ToString("MM/dd/yy"), PlayerPrefs.GetString(Stunt + "-dailyBestResultTimeStamp"));
		Assert.Equal(0f, PlayerPrefs.GetFloat(Stunt + "-lastContestResult"));
		Assert.Equal("Great driving!", Shown("TextLabel"));
		Assert.Equal("", PlayerPrefs.GetString("WinString"));

		GameObject car = CarLoader.playerGameObject;
		Assert.Equal(win.pedastal.transform, car.transform.parent);
		// No clip has played 1.6 s after the load.
		EngineHost.Run(1.6f);
		Assert.Empty(AudioSource.clipsPlayedAtPoint);
		Assert.InRange(car.transform.eulerAngles.y, 160, 166);
		Assert.Equal(0, car.transform.position.y, 1);

		GameObject balloon = GameObject.Find("Balloon");
		// The tap plays the balloon's audio and shows its explosion. Within 0.4 s the balloon's
		// scale is zero and goodJob has played; tips[0] follows after two more seconds.
		Tap(balloon);
		Assert.True(balloon.audio.isPlaying);
		Assert.True(balloon.transform.Find("Explosion(Clone)").gameObject.activeSelf);
		EngineHost.Run(0.4f);
		Assert.Equal(new[] { goodJob }, AudioSource.clipsPlayedAtPoint);
		Assert.Equal(Vector3.zero, balloon.transform.localScale);
		EngineHost.Run(2);
		Assert.Equal(new[] { goodJob, tips[0] }, AudioSource.clipsPlayedAtPoint);

		// The continue button starts flashing between 4 and 5.1 s after the load.
		Assert.False(win.continueButton.GetComponent<FlashText>().enabled);
		EngineHost.Run(1.1f);
		Assert.True(win.continueButton.GetComponent<FlashText>().enabled);
		// Once it floats out of the camera's view it starts again from below.
		float highest = balloon.transform.position.y;
		// The condition raises highest with each new y before comparing, so it turns true on the
		// first frame the balloon is more than one unit below its peak. For example, with a peak
		// of 10, a y of 8.9 ends the wait; the limit passed is 15.
		LaunchTests.Until(() => balloon.transform.position.y < (highest = Mathf.Max(highest, balloon.transform.position.y)) - 1, 15);
		Assert.InRange(highest, 8, 11);
		Assert.Equal(-3, balloon.transform.position.y, 1);
		// Continue fades out and loads the level set in nextLevelName.
		Press(win.continueButton);
		EngineHost.Run(1.2f);
		Assert.Equal("GarageScene", Application.loadedLevelName);
	}

	/// <summary>
	/// Records a race time with the third argument true, which the tests treat as lower-is-better.
	/// It then loads the results scene and returns the title, the shown value, the all-time best
	/// and the daily best as strings.
	/// </summary>
	string[] Visit(float time)
	{
		WinSceneControllerV2.RecordContestResult(Race, time, true);
		Load(Win);
		return new[] { Shown("ScoreTitle"), Shown("ScoreValue"), "" + WinSceneControllerV2.GetAlltimeBestResult(Race), "" + WinSceneControllerV2.GetDailyBestResult(Race) };
	}

	[Fact]
	public void RaceTimesKeepTheLowestAsBestAndTheDailyBestRestartsEachDay()
	{
		// 60.25 is the first result, so it sets both bests. 70 is worse and changes neither. After
		// the daily stamp is made stale, 65.5 becomes only the daily best. 50 beats both.
		Assert.Equal(new[] { "New High Score!", "60.25", "60.25", "60.25" }, Visit(60.25f));
		Assert.Equal(new[] { "Your Result: ", "70", "60.25", "60.25" }, Visit(70));
		PlayerPrefs.SetString(Race + "-dailyBestResultTimeStamp", "01/01/99");
		Assert.Equal(new[] { "New Daily Best!", "65.5", "60.25", "65.5" }, Visit(65.5f));
		Assert.Equal(new[] { "New High Score!", "50", "50", "50" }, Visit(50));
	}

	[Fact]
	public void ReloadAddsNothingBetterLuckSilencesTheCheerTipsTakeTurnsEscapeGoesToMap()
	{
		// With the better-luck flag set, the first visit plays tips[0] without goodJob and clears
		// the flag.
		PlayerPrefs.SetInt("WinScreenBetterLuck", 1);
		Visit(42);
		EngineHost.Run(4);
		Assert.Equal(new[] { tips[0] }, AudioSource.clipsPlayedAtPoint);
		Assert.Equal(0, PlayerPrefs.GetInt("WinScreenBetterLuck"));

		// A reload with no new result shows an empty title and keeps the best at 42. This visit
		// plays goodJob and then tips[1], so the tips take turns across visits.
		Load(Win);
		Assert.Equal("", Shown("ScoreTitle"));
		Assert.Equal(42f, WinSceneControllerV2.GetAlltimeBestResult(Race));
		EngineHost.Run(4);
		Assert.Equal(new[] { tips[0], goodJob, tips[1] }, AudioSource.clipsPlayedAtPoint);
		// Holding Escape leaves the results scene for MapScene.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}
}
