using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 11: the route map, the NGUI check-up screen and the scene helper components.</summary>
public class RouteMapTests : GameTest
{
	GameObject[] waypoints;
	Transform marker;
	Camera uiCamera;
	GamePlay play;

	static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	static void Click(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button, name + " is not on screen");
		button.SendMessage("OnClick");
	}

	static void RunUntilLoaded(string level)
	{
		for (int i = 0; i < 200 && Application.loadedLevelName != level; i++) EngineHost.Frame();
		Assert.Equal(level, Application.loadedLevelName);
	}

	/// <summary>MapScene: the NGUI camera, the doctor waypoints with levels "1" to "8", the doctor marker, the alert and the buttons.</summary>
	void BuildMap()
	{
		uiCamera = Make("UICamera").AddComponent<Camera>();
		uiCamera.orthographic = true;
		uiCamera.transform.position = new Vector3(0, 0, -10);
		uiCamera.gameObject.AddComponent<UICamera>();
		MapManager map = Make("MapManager").AddComponent<MapManager>();
		foreach (string name in new[] { "NEXT", "PLAY", "BACK", "MUSIC_ON", "MUSIC_OFF" }) Make(name).AddComponent<MapClickHandler>();
		map.musicOn = GameObject.Find("MUSIC_ON");
		map.musicOff = Off(GameObject.Find("MUSIC_OFF"));
		waypoints = new GameObject[9];
		for (int i = 8; i >= 0; i--)
		{
			waypoints[i] = Make(i == 0 ? "Hospital" : i.ToString());
			waypoints[i].transform.position = new Vector3(i % 3 * 2 - 2, i / 3 * 2 - 2, 0);
			waypoints[i].AddComponent<DoctorWaypoint>().nextWaypoint = i < 8 ? waypoints[i + 1] : null;
		}
		FollowWaypoints doctor = Make("Doctor").AddComponent<FollowWaypoints>();
		doctor.firstWaypoint = waypoints[0].GetComponent<DoctorWaypoint>();
		marker = doctor.transform;
		Make("AlertButton");
	}

	/// <summary>Runs until the marker stops, returning the waypoints it passed through, in order.</summary>
	List<int> Walk()
	{
		List<int> passed = new List<int>();
		for (int i = 0; i < 600; i++)
		{
			int at = System.Array.FindIndex(waypoints, w => w.transform.position == marker.position);
			if (at >= 0 && (passed.Count == 0 || passed.Last() != at)) passed.Add(at);
			EngineHost.Frame();
		}
		return passed;
	}

	void OpenMap(bool forward)
	{
		RegisterEdition(false);
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMap(); };
		LevelLoaderScript.LoadMapScene(forward);
		RunUntilLoaded("MapScene");
	}

	[Fact]
	public void MapSendsTheDoctorOutToALevelAndBackThenOnToCheckin()
	{
		OpenMap(true); // as the title's PLAY does
		int level = FollowWaypoints.endTargetIndex;
		Assert.InRange(level, 2, 8); // level 1 never comes first
		Assert.Equal(Enumerable.Range(0, level + 1), Walk());
		Vector3 spot = uiCamera.WorldToViewportPoint(waypoints[level].transform.position);
		Assert.Equal(new Vector3(spot.x, spot.y, 0), GameObject.Find("AlertButton").transform.position);
		Assert.Null(GameProperties.characterName);
		Click("NEXT");
		EngineHost.Frame();
		Assert.Equal("PickupScene", Application.loadedLevelName);
		Assert.NotNull(GameProperties.characterName);

		OpenMap(false); // as the pickup's GO does
		Assert.Null(GameObject.Find("AlertButton"));
		Assert.Equal(Enumerable.Range(0, level + 1).Reverse(), Walk());
		Click("NEXT");
		EngineHost.Frame();
		Assert.Equal("CheckinScene", Application.loadedLevelName);
	}

	[Fact]
	public void EightVisitsGoToEveryLevelOnceEachWithItsOwnPatient()
	{
		List<int> levels = new List<int>();
		HashSet<string> patients = new HashSet<string>();
		for (int visit = 0; visit < 8; visit++)
		{
			OpenMap(true);
			levels.Add(FollowWaypoints.endTargetIndex);
			Click("NEXT");
			EngineHost.Frame();
			patients.Add(GameProperties.characterName + GameProperties.currentProcedure + GameProperties.nextProcedure);
		}
		Assert.NotEqual(1, levels[0]);
		Assert.Equal(Enumerable.Range(1, 8), levels.OrderBy(l => l));
		Assert.Equal(8, patients.Count);
	}

	[Fact]
	public void MapButtonsSwapTheMusicIconsAndLeaveForTheirScenes()
	{
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMap(); };
		foreach (string way in new[] { "PLAY", "BACK", "Escape" })
		{
			Application.LoadLevel("MapScene");
			EngineHost.Run(0.05f);
			Click("MUSIC_ON");
			Assert.True(GameObject.Find("MUSIC_OFF") && !GameObject.Find("MUSIC_ON"));
			Click("MUSIC_OFF");
			Assert.True(GameObject.Find("MUSIC_ON") && !GameObject.Find("MUSIC_OFF"));
			if (way == "Escape") Input.SetKey(KeyCode.Escape, true); else Click(way);
			EngineHost.Frame();
			Input.SetKey(KeyCode.Escape, false);
			Assert.Equal(way == "PLAY" ? "ProcedureScene" : "TitleScene", Application.loadedLevelName);
		}
	}

	/// <summary>The check-up screen: GamePlay with its screens, readings, notes and tools, and NGUI buttons.</summary>
	void BuildCheckup()
	{
		MainCamera();
		play = Make("GamePlay").AddComponent<GamePlay>();
		play.LevelScreen = Make("LevelScreen");
		play.PlayScreen = Off(Make("PlayScreen"));
		play.NoteScreen = Off(Make("NoteScreen"));
		play.thermo = Off(Make("ThermoReading"));
		play.stethact = Off(Make("StethReading"));
		play.temp = Make("Temp", play.thermo.transform).AddComponent<UILabel>();
		play.tempSprite = Make("TempBar", play.thermo.transform).AddComponent<UISprite>();
		play.steth1 = Make("Steth1", play.stethact.transform).AddComponent<UISprite>();
		play.steth2 = Make("Steth2", play.stethact.transform).AddComponent<UISprite>();
		play.tempSprite.fillAmount = play.steth1.fillAmount = play.steth2.fillAmount = 0;
		play.chthe = Off(Make("ThermoTick", play.NoteScreen.transform));
		play.chste = Off(Make("StethTick", play.NoteScreen.transform));
		play.chsyr = Off(Make("SyringeTick", play.NoteScreen.transform));
		play.chton = Off(Make("TonicTick", play.NoteScreen.transform));
		play.ThermoMeter = Make("ThermoMeter");
		play.Stethescope = Make("Stethescope");
		play.Syringe = Make("Syringe");
		play.Spoon = Make("Spoon");
		foreach (string name in new[] { "LEVEL1", "NOTEPAD", "BACK_LEVEL", "BACK_MAIN", "EXIT" }) Make(name).AddComponent<GamePlayClickHandler>();
	}

	[Fact]
	public void CheckupScreenSwitchesScreensAndTheThermometerReadsAFeverIntoItsNote()
	{
		RegisterEdition(false);
		BuildCheckup();
		EngineHost.Frame();
		Click("LEVEL1");
		Assert.True(play.PlayScreen.activeSelf && !play.LevelScreen.activeSelf);
		Click("BACK_LEVEL");
		Assert.True(play.LevelScreen.activeSelf && !play.PlayScreen.activeSelf);
		Click("NOTEPAD");
		Assert.True(play.NoteScreen.activeSelf && !play.PlayScreen.activeSelf);
		play.NoteScreen.SetActive(false);

		play.ThermoMeter.transform.position = new Vector3(3, 0, 0); // held on the patient
		play.gameObject.SendMessage("ThermoMeterFun");
		EngineHost.Run(5, 0.05f);
		Assert.True(play.thermo.activeSelf);
		Assert.Equal("100.0F", play.temp.text);
		EngineHost.Run(0.3f, 0.05f);
		Assert.Equal("106.0F", play.temp.text);
		Assert.Equal(0.636f, play.tempSprite.fillAmount, 2);
		EngineHost.Run(3, 0.05f);
		Assert.Equal("106.0F", play.temp.text);
		Assert.False(play.thermo.activeSelf);
		Assert.True(play.NoteScreen.activeSelf && play.chthe.activeSelf && !play.chste.activeSelf);
		Assert.Equal(Vector3.zero, play.ThermoMeter.transform.position);
		EngineHost.Run(6, 0.05f);
		Assert.False(play.NoteScreen.activeSelf);

		Click("EXIT");
		Assert.True(Application.hasQuit);
		Click("BACK_MAIN");
		RunUntilLoaded("MapScene");
	}
}
