using System.Linq;
using UnityEngine;
using UnitySampleAssets.Utility;
using Xunit;

/// <summary>Issue 6: the stunt arena, the track race and the results screen.</summary>
public class ContestTests : GameTest
{
	const string Stunt = "StadiumStuntScene", Race = "StadiumRaceScene";

	/// <summary>The player's car as CarLoader loads it from RaceCars/; Unity deserialises an unset array as empty.</summary>
	static void LoadPlayerCar()
	{
		GameObject prefab = CarPrefab("Car");
		prefab.tag = "Player";
		prefab.GetComponent<ColorSwitcher>().colorSwitchSets[0].textureArray = new Texture[0];
		EngineHost.RegisterResource("RaceCars/Car", prefab);
		GameObject go = Make("CarLoader");
		go.SetActive(false);
		CarLoader loader = go.AddComponent<CarLoader>();
		loader.resourcesPath = "RaceCars/";
		loader.defaultPrefabName = "Car";
		go.SetActive(true);
	}

	static Button2D Button(string name, float x, float y)
	{
		GameObject go = Make(name);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.zero;
		go.AddComponent<GUITexture>().pixelInset = new Rect(-30, -30, 60, 60);
		return go.AddComponent<Button2D>();
	}

	static void Press(Button2D button) { Tap(button.guiTexture.GetScreenRect().center); }

	static TextMesh Text(string name, bool fades = false)
	{
		GameObject go = Make(name);
		go.AddComponent<MeshRenderer>();
		if (fades) go.AddComponent<Fade>().enabled = false;
		return go.AddComponent<TextMesh>();
	}

	static GameObject Overlay()
	{
		GameObject overlay = Make("IntroOverlay");
		overlay.AddComponent<MoveTo>();
		Make("AlltimeBestResult", overlay.transform).AddComponent<GUIText>();
		Make("DailyBestResult", overlay.transform).AddComponent<GUIText>();
		return overlay;
	}

	/// <summary>The parts both contest scenes hold: floor, car, camera, HUD.</summary>
	Button2D resetButton;

	void ContestBase()
	{
		RegisterEdition(false);
		Floor();
		LoadPlayerCar();
		Camera camera = MainCamera();
		camera.transform.position = new Vector3(0, 5, -15);
		camera.gameObject.AddComponent<CameraFollowSmooth>();
		Make("TiltIndicator");
		Button("StuntButton", 0.9f, 0.2f).gameObject.AddComponent<Flash>().enabled = false;
		resetButton = Button("ResetButton", 0.1f, 0.9f);
	}

	StuntGameController stunt;

	void BuildStunt()
	{
		ContestBase();
		EngineHost.RegisterResource("AchievementOverlay", EngineHost.BuildPrefab(() =>
		{
			GameObject o = new GameObject("AchievementOverlay");
			o.AddComponent<MeshRenderer>();
			o.AddComponent<TextMesh>();
			o.AddComponent<MoveTo>();
			return o;
		}));
		stunt = Make("StuntGame").AddComponent<StuntGameController>();
		stunt.levelDuration = 20;
		stunt.timerText = Text("Timer");
		stunt.countdownText = Text("Countdown", true);
		stunt.airtimeText = Text("Airtime", true);
		stunt.scoreText = Text("Score");
		stunt.startingPosition = Make("Start").transform;
		stunt.gameWinParticles = Make("WinParticles").AddComponent<ParticleSystem>();
		stunt.timeBar = Make("TimeBar").AddComponent<EnergyBar>();
		stunt.timeBar.indicatorTexture = new Texture2D(256, 32);
		stunt.airborneTrail = Make("Trail").AddComponent<TrailRenderer>();
		stunt.cancelButton = Button("CancelButton", 0.3f, 0.5f);
		stunt.continueButton = Button("ContinueButton", 0.7f, 0.5f);
		stunt.introOverlay = Overlay();
		GameObject crate = Make("Crate");
		crate.AddComponent<BoxCollider>().size = new Vector3(4, 6, 1);
		crate.transform.position = new Vector3(0, 0, 40);
		crate.AddComponent<StuntPointTrigger>();
	}

	TrackRaceController race;
	float courseTime = 30;

	void BuildRace()
	{
		ContestBase();
		race = Make("TrackRace").AddComponent<TrackRaceController>();
		race.maxCourseTime = courseTime;
		race.timerText = Text("Timer");
		race.countdownText = Text("Countdown", true);
		race.startingPosition = Make("Start").transform;
		race.gameWinParticles = Make("WinParticles").AddComponent<ParticleSystem>();
		race.cancelButton = Button("CancelButton", 0.3f, 0.5f);
		race.continueButton = Button("ContinueButton", 0.7f, 0.5f);
		race.introOverlay = Overlay();
		race.endTrigger = RaceTrigger("EndTrigger", 12);
		race.midTrigger = RaceTrigger("MidTrigger", 40);
		race.waypointCircuit = Make("Circuit").AddComponent<WaypointCircuit>();
		foreach (Vector3 p in new[] { new Vector3(3, 0, 0), new Vector3(3, 0, 200), new Vector3(-30, 0, 200), new Vector3(-30, 0, 0) })
			Make("Waypoint", race.waypointCircuit.transform).transform.position = p;
	}

	static TrackRaceTrigger RaceTrigger(string name, float z)
	{
		GameObject go = Make(name);
		go.transform.position = new Vector3(0, 1, z);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(40, 4, 1);
		return go.AddComponent<TrackRaceTrigger>();
	}

	static void Countdown(Button2D continueButton)
	{
		Press(continueButton);
		EngineHost.Run(3);
	}

	WinSceneControllerV2 win;
	readonly AudioClip goodJob = new AudioClip { name = "GoodJob" };
	readonly AudioClip[] tips = { new AudioClip { name = "Tip0" }, new AudioClip { name = "Tip1" } };

	void BuildWin()
	{
		RegisterEdition(false);
		LoadPlayerCar();
		MainCamera().transform.position = new Vector3(0, 2, -10);
		GameObject pedestal = Make("Pedestal");
		pedestal.transform.position = new Vector3(0, -0.5f, 0);
		pedestal.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		pedestal.AddComponent<Rotate>().rotationRate = new Vector3(0, 45, 0);
		win = Make("WinScene").AddComponent<WinSceneControllerV2>();
		win.pedastal = pedestal;
		win.nextLevelName = "GarageScene";
		win.continueButton = Button("ContinueButton", 0.85f, 0.1f);
		win.continueButton.gameObject.AddComponent<FlashText>().enabled = false;
		win.scoreTitleText = Make("ScoreTitle").AddComponent<GUIText>();
		win.scoreValueText = Make("ScoreValue").AddComponent<GUIText>();
		Make("TextLabel").AddComponent<GUIText>();
		win.goodJobClip = goodJob;
		win.betterLuckClip = new AudioClip { name = "BetterLuck" };
		win.tipClips = tips;
		GameObject balloon = Make("Balloon");
		balloon.transform.position = new Vector3(6, -3, 0);
		balloon.AddComponent<SphereCollider>();
		balloon.AddComponent<Rigidbody>();
		balloon.AddComponent<MeshRenderer>();
		balloon.AddComponent<AudioSource>();
		TapTarget target = balloon.AddComponent<TapTarget>();
		target.shouldFloat = target.spawnAtStart = true;
		target.explosionPrefab = EngineHost.BuildPrefab(() => new GameObject("Explosion"));
	}

	static string Title(string name) { return GameObject.Find(name).guiText.text; }

	static string[] PopUps()
	{
		return Camera.main.GetComponentsInChildren<TextMesh>().Select(t => t.text).Where(t => t != "").ToArray();
	}

	static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void StuntArenaCountsStuntsAndSmashesThenRecordsTheScoreAndLoadsWinScene()
	{
		PlayerPrefs.SetFloat(Stunt + "-allTimeBestResult", 2500);
		PlayerPrefs.SetFloat(Stunt + "-dailyBestResult", 1200.4f);
		EngineHost.SceneBuilder = name => { if (name == Stunt) BuildStunt(); };
		Load(Stunt);
		Assert.Equal("Alltime Best: 2500", stunt.introOverlay.transform.Find("AlltimeBestResult").guiText.text);
		Assert.Equal("Today's Best: 1200", stunt.introOverlay.transform.Find("DailyBestResult").guiText.text);
		Assert.Equal("0:20", stunt.timerText.text);

		Press(stunt.continueButton);
		Assert.Equal("3", stunt.countdownText.text);
		EngineHost.Run(1.5f);
		Assert.Equal("2", stunt.countdownText.text);
		EngineHost.Run(1.5f);
		Assert.Equal("GO!", stunt.countdownText.text);
		Assert.True(stunt.countdownText.GetComponent<Fade>().enabled);

		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Press(GameObject.Find("StuntButton").GetComponent<Button2D>());
		EngineHost.Run(2);
		string[] shown = PopUps();
		Assert.Contains("Back Flip!\n+ 500!", shown);
		string air = shown.Single(t => t.Contains("s Air!"));
		int airPoints = int.Parse(air.Split('+')[1].TrimEnd('!'));
		Assert.InRange(airPoints, 50, 200);
		Assert.Equal("Score: " + (500 + airPoints), stunt.scoreText.text);

		EngineHost.Run(3);
		Assert.Contains("SMASH!\n+ 1000!", PopUps());
		int score = 1500 + airPoints;
		Assert.Equal("Score: " + score, stunt.scoreText.text);
		Assert.Equal("0:13", stunt.timerText.text);
		Assert.InRange(stunt.timeBar.percentageToDraw, 0.65f, 0.7f);

		EngineHost.Run(14.1f);
		Assert.Equal("0:00", stunt.timerText.text);
		Assert.Equal(Stunt, PlayerPrefs.GetString("ContestResultsPrefix"));
		Assert.Equal(score, PlayerPrefs.GetFloat(Stunt + "-lastContestResult"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("RaceCompleted"));
		Assert.True(stunt.gameWinParticles.gameObject.activeSelf);
		EngineHost.Run(4.9f);
		Assert.Equal(Stunt, Application.loadedLevelName);
		EngineHost.Run(1.2f);
		Assert.Equal("WinScene", Application.loadedLevelName);
	}

	[Fact]
	public void TrackRaceAgainstTheOpponentIsWonByTheMidThenTheEndTriggerAndRecordsALowIsBestTime()
	{
		EngineHost.SceneBuilder = name => { if (name == Race) BuildRace(); };
		Load(Race);
		GameObject player = CarLoader.playerGameObject, opponent = CarLoader.opponentGameObject;
		Assert.NotEqual(player, opponent);
		Assert.NotNull(opponent.GetComponent<UnitySampleAssets.Vehicles.Car.CarAIControl>());
		Assert.Null(opponent.GetComponent<CarPlayerController>());
		Assert.Equal("Untagged", opponent.tag);
		Assert.NotEqual(player.GetComponent<ColorSwitcher>().currentColorIndex, opponent.GetComponent<ColorSwitcher>().currentColorIndex);
		Assert.NotEqual(player.transform.Find("Body").renderer.material.color, opponent.transform.Find("Body").renderer.material.color);
		Assert.Equal(new Vector3(3, 0, 0), opponent.transform.position);

		Input.SetAxis("Vertical", 1);
		EngineHost.Run(2);
		Assert.Equal(0, player.transform.position.z, 2);
		Assert.Equal(0, opponent.transform.position.z, 2);
		Countdown(race.continueButton);
		Assert.Equal("GO!", race.countdownText.text);

		EngineHost.Run(2.5f);
		Assert.Equal("00:02.5", race.timerText.text.Substring(0, 7));
		Assert.InRange(player.transform.position.z, 14, 40);
		Assert.InRange(opponent.transform.position.z, 14, 40);
		Assert.InRange(opponent.transform.position.x, 1.5f, 4.5f);
		EngineHost.Run(3);
		Assert.True(player.transform.position.z > 62);
		Assert.False(race.gameWinParticles.gameObject.activeSelf);

		// Round the lap: back before the finish line.
		player.transform.position = new Vector3(0, 0, 5);
		EngineHost.Run(0.5f);
		Assert.True(race.gameWinParticles.gameObject.activeSelf);
		float time = PlayerPrefs.GetFloat(Race + "-lastContestResult");
		Assert.InRange(time, 5.5f, 6.5f);
		Assert.Equal(1, PlayerPrefs.GetInt(Race + "-useLowResultsAsBest"));
		string shown = race.timerText.text;
		EngineHost.Run(2.4f);
		Assert.Equal(shown, race.timerText.text);
		Assert.False(CameraFade.isFading);
		EngineHost.Run(2);
		Assert.Equal("WinScene", Application.loadedLevelName);
	}

	[Fact]
	public void ResultsScreenShowsAndSavesTheNewBestPlaysClipsPopsBalloonsAndContinues()
	{
		AudioSource.clipsPlayedAtPoint.Clear();
		WinSceneControllerV2.RecordContestResult(Stunt, 1234.567f);
		PlayerPrefs.SetString("WinString", "Great driving!");
		EngineHost.SceneBuilder = name => { if (name == "WinScene") BuildWin(); };
		Load("WinScene");
		Assert.Equal("New High Score!", Title("ScoreTitle"));
		Assert.Equal("1234.57", Title("ScoreValue"));
		Assert.Equal(1234.567f, WinSceneControllerV2.GetAlltimeBestResult(Stunt));
		Assert.Equal(1234.567f, WinSceneControllerV2.GetDailyBestResult(Stunt));
		Assert.Equal(System.DateTime.Now.ToString("MM/dd/yy"), PlayerPrefs.GetString(Stunt + "-dailyBestResultTimeStamp"));
		Assert.Equal(0f, PlayerPrefs.GetFloat(Stunt + "-lastContestResult"));
		Assert.Equal("Great driving!", Title("TextLabel"));
		Assert.Equal("", PlayerPrefs.GetString("WinString"));

		GameObject car = CarLoader.playerGameObject;
		Assert.Equal(win.pedastal.transform, car.transform.parent);
		EngineHost.Run(1.6f);
		Assert.Empty(AudioSource.clipsPlayedAtPoint);
		Assert.InRange(car.transform.eulerAngles.y, 160, 166);
		Assert.Equal(0, car.transform.position.y, 1);

		GameObject balloon = GameObject.Find("Balloon");
		Tap(balloon);
		Assert.True(balloon.audio.isPlaying);
		Assert.True(balloon.transform.Find("Explosion(Clone)").gameObject.activeSelf);
		EngineHost.Run(0.4f);
		Assert.Equal(new[] { goodJob }, AudioSource.clipsPlayedAtPoint);
		Assert.Equal(Vector3.zero, balloon.transform.localScale);
		Assert.False(balloon.renderer.enabled);
		EngineHost.Run(2);
		Assert.Equal(new[] { goodJob, tips[0] }, AudioSource.clipsPlayedAtPoint);

		Assert.False(win.continueButton.GetComponent<FlashText>().enabled);
		EngineHost.Run(1.1f);
		Assert.True(win.continueButton.GetComponent<FlashText>().enabled);
		Press(win.continueButton);
		EngineHost.Run(1.2f);
		Assert.Equal("GarageScene", Application.loadedLevelName);
	}

	static int Score(StuntGameController game) { return int.Parse(game.scoreText.text.Substring(7)); }

	/// <summary>Resets the car to the raised start, turns it at the given rate while it falls, and returns the points scored.</summary>
	int Fall(Vector3 angularVelocity)
	{
		int before = Score(stunt);
		Press(resetButton);
		CarLoader.playerGameObject.rigidbody.angularVelocity = angularVelocity;
		EngineHost.Run(3);
		return Score(stunt) - before;
	}

	[Fact]
	public void StuntRotationsCountOnlyInTheAirAndEachGivesItsAchievement()
	{
		EngineHost.SceneBuilder = name => { if (name == Stunt) BuildStunt(); };
		Load(Stunt);
		Countdown(stunt.continueButton);
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		EngineHost.Run(3);
		Assert.InRange(CarLoader.playerGameObject.transform.eulerAngles.y, 150, 359);
		Assert.Equal("Score: 0", stunt.scoreText.text);

		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		stunt.startingPosition.position = new Vector3(0, 30, 0);
		Assert.InRange(Fall(new Vector3(0, 2 * Mathf.PI, 0)) - 1700, 400, 800);
		Assert.Contains("90 Spin!\n+ 200!", PopUps());
		Assert.Contains("180 Spin!\n+ 500!", PopUps());
		Assert.Contains("360 Spin!\n+ 1000!", PopUps());
		Assert.InRange(Fall(new Vector3(Mathf.PI, 0, 0)) - 500, 400, 800);
		Assert.Contains("Roll!\n+ 500!", PopUps());
		Assert.InRange(Fall(new Vector3(0, 0, -Mathf.PI)) - 500, 400, 800);
		Assert.Contains("Flip!\n+ 500!", PopUps());
	}

	[Fact]
	public void StuntIntroHoldsTheCarAndCancelFadesToMapScene()
	{
		EngineHost.SceneBuilder = name => { if (name == Stunt) BuildStunt(); };
		Load(Stunt);
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Assert.Equal(0, CarLoader.playerGameObject.transform.position.z, 2);
		Press(stunt.cancelButton);
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void RaceResetReturnsToTheLastTriggerOnlyThePlayerTripsTriggersAndTimeRunsOut()
	{
		courseTime = 7;
		EngineHost.SceneBuilder = name => { if (name == Race) BuildRace(); };
		Load(Race);
		Transform player = CarLoader.playerGameObject.transform;
		Countdown(race.continueButton);
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(2);
		Press(resetButton);
		Assert.Equal(12, player.position.z, 1);
		EngineHost.Run(3.3f);
		Assert.True(player.position.z > 42);
		Press(resetButton);
		Assert.Equal(40, player.position.z, 1);
		CarLoader.opponentGameObject.transform.position = new Vector3(0, 0, 12);
		EngineHost.Run(0.2f);
		Assert.False(race.gameWinParticles.gameObject.activeSelf);

		EngineHost.Run(1.5f);
		Assert.Equal("Time's Up!", race.timerText.text);
		Assert.True(race.gameWinParticles.gameObject.activeSelf);
		Assert.InRange(PlayerPrefs.GetFloat(Race + "-lastContestResult"), 7, 7.05f);
		Assert.Equal(1, PlayerPrefs.GetInt(Race + "-useLowResultsAsBest"));
		EngineHost.Run(4.1f);
		Assert.Equal("WinScene", Application.loadedLevelName);
	}

	string[] Visit(float time)
	{
		WinSceneControllerV2.RecordContestResult(Race, time, true);
		Load("WinScene");
		return new[] { Title("ScoreTitle"), Title("ScoreValue"), "" + WinSceneControllerV2.GetAlltimeBestResult(Race), "" + WinSceneControllerV2.GetDailyBestResult(Race) };
	}

	[Fact]
	public void RaceTimesKeepTheLowestAsBestAndTheDailyBestStartsAgainEachDay()
	{
		EngineHost.SceneBuilder = name => { if (name == "WinScene") BuildWin(); };
		Assert.Equal(new[] { "New High Score!", "60.25", "60.25", "60.25" }, Visit(60.25f));
		Assert.Equal(new[] { "Your Result: ", "70", "60.25", "60.25" }, Visit(70));
		PlayerPrefs.SetString(Race + "-dailyBestResultTimeStamp", "01/01/99");
		Assert.Equal(new[] { "New Daily Best!", "65.5", "60.25", "65.5" }, Visit(65.5f));
		Assert.Equal(new[] { "New High Score!", "50", "50", "50" }, Visit(50));
	}

	[Fact]
	public void AReloadAddsNothingBetterLuckSilencesTheCheerTipsTakeTurnsAndEscapeGoesToTheMap()
	{
		AudioSource.clipsPlayedAtPoint.Clear();
		EngineHost.SceneBuilder = name => { if (name == "WinScene") BuildWin(); };
		PlayerPrefs.SetInt("WinScreenBetterLuck", 1);
		Assert.Equal(new[] { "New High Score!", "42", "42", "42" }, Visit(42));
		EngineHost.Run(4);
		Assert.Equal(new[] { tips[0] }, AudioSource.clipsPlayedAtPoint);
		Assert.Equal(0, PlayerPrefs.GetInt("WinScreenBetterLuck"));

		Load("WinScene");
		Assert.Equal("", Title("ScoreTitle"));
		Assert.Equal(42f, WinSceneControllerV2.GetAlltimeBestResult(Race));
		EngineHost.Run(4);
		Assert.Equal(new[] { tips[0], goodJob, tips[1] }, AudioSource.clipsPlayedAtPoint);
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}
}
