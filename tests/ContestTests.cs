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
	static void ContestBase()
	{
		RegisterEdition(false);
		Floor();
		LoadPlayerCar();
		Camera camera = MainCamera();
		camera.transform.position = new Vector3(0, 5, -15);
		camera.gameObject.AddComponent<CameraFollowSmooth>();
		Make("TiltIndicator");
		Button("StuntButton", 0.9f, 0.2f).gameObject.AddComponent<Flash>().enabled = false;
		Button("ResetButton", 0.1f, 0.9f);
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

	void BuildRace()
	{
		ContestBase();
		race = Make("TrackRace").AddComponent<TrackRaceController>();
		race.maxCourseTime = 30;
		race.timerText = Text("Timer");
		race.countdownText = Text("Countdown", true);
		race.startingPosition = Make("Start").transform;
		race.gameWinParticles = Make("WinParticles").AddComponent<ParticleSystem>();
		race.cancelButton = Button("CancelButton", 0.3f, 0.5f);
		race.continueButton = Button("ContinueButton", 0.7f, 0.5f);
		race.introOverlay = Overlay();
		race.endTrigger = RaceTrigger("EndTrigger", 12);
		race.midTrigger = RaceTrigger("MidTrigger", 60);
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
		System.Console.WriteLine("DBG " + player.transform.Find("Body").renderer.sharedMaterial.color + " " + opponent.transform.Find("Body").renderer.sharedMaterial.color + " " + player.GetComponent<ColorSwitcher>().currentColorIndex + " " + opponent.GetComponent<ColorSwitcher>().currentColorIndex + " " + ReferenceEquals(player.transform.Find("Body").renderer.sharedMaterial, opponent.transform.Find("Body").renderer.sharedMaterial));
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
		Assert.Equal(3, opponent.transform.position.x, 0);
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
		Assert.Equal(Race, Application.loadedLevelName);
		EngineHost.Run(1.2f);
		Assert.Equal("WinScene", Application.loadedLevelName);
	}
}
