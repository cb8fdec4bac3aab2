/*
 * Runs the map, check-up and helper scenes through EngineHost frames and checks the state each
 * component leaves. The scene tests install an EngineHost.SceneBuilder that rebuilds the needed
 * objects on every level load. They then send clicks with SendMessage("OnClick") and step time
 * with Frame or Run. The helper-component tests put everything under one inactive root and switch
 * it on at once. Static state, such as FollowWaypoints.endTargetIndex, GameProperties and queued
 * Input values, carries across calls within a test. That is why tests read it right after a load
 * and release keys after one frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using SA = UnitySampleAssets;

// The route map, the NGUI check-up screen and the scene helper components.
public class RouteMapTests : GameTest
{
	/// <summary>
	/// Index 0 is the Hospital start point and 1 to 8 are the level waypoints. BuildMap fills the
	/// array, and Walk and the alert-position check read it.
	/// </summary>
	GameObject[] waypoints;
	/// <summary>
	/// The Doctor's transform, whose position Walk compares with each waypoint.
	/// </summary>
	Transform marker;
	Camera uiCamera;
	GamePlay play;

	/// <summary>
	/// Deactivates and returns the same object, so it can be switched off inline while being
	/// assigned.
	/// </summary>
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static string Level { get { return Application.loadedLevelName; } }
	static void Frame() { EngineHost.Frame(); }
	static void Run(float seconds) { EngineHost.Run(seconds); }

	static void Click(string name)
	{
		// Fails with the button's name instead of a null reference when the object is missing or
		// inactive. GameObject.Find only returns active objects.
		True(Find(name), name + " is not on screen");
		Find(name).SendMessage("OnClick");
	}

	static void RunUntilLoaded(string level)
	{
		// A load can take several frames, so this polls for up to 200 frames and then asserts. A
		// load that never happens fails here instead of looping forever.
		for (int i = 0; i < 200 && Level != level; i++) Frame();
		Equal(level, Level);
	}

	// MapScene: the NGUI camera, waypoints with levels "1" to "8", the marker, the alert and the buttons.
	void BuildMap()
	{
		uiCamera = Make("UICamera").AddComponent<Camera>();
		uiCamera.gameObject.AddComponent<UICamera>();
		var map = Make("MapManager").AddComponent<MapManager>();
		// Each button gets its own object under the name the tests click it by.
		foreach (string name in new[] { "NEXT", "PLAY", "BACK", "MUSIC_ON", "MUSIC_OFF" }) Make(name).AddComponent<MapClickHandler>();
		map.musicOn = Find("MUSIC_ON");
		// MUSIC_OFF starts inactive so the first MUSIC_ON click can be seen swapping the two.
		map.musicOff = Off(Find("MUSIC_OFF"));
		waypoints = new GameObject[9];
		// Built from 8 down so that waypoints[i + 1] already exists when waypoint i links to it.
		// Waypoint 8 ends the chain with no next waypoint.
		for (int i = 8; i >= 0; i--)
		{
			waypoints[i] = Make(i == 0 ? "Hospital" : i.ToString());
			// Lays the nine points on a 3 by 3 grid at depth 10. For example, i = 5 gives x = 5 %
			// 3 * 2 - 2 = 2 and y = 5 / 3 * 2 - 2 = 0.
			waypoints[i].transform.position = new Vector3(i % 3 * 2 - 2, i / 3 * 2 - 2, 10);
			waypoints[i].AddComponent<DoctorWaypoint>().nextWaypoint = i < 8 ? waypoints[i + 1] : null;
		}
		// The doctor starts its route at the Hospital waypoint.
		var doctor = Make("Doctor").AddComponent<FollowWaypoints>(); doctor.firstWaypoint = waypoints[0].GetComponent<DoctorWaypoint>();
		marker = doctor.transform;
		// An empty object the map positions. The first test expects it at the target's viewport
		// point on the outward trip and absent on the return.
		Make("AlertButton");
	}

	// The waypoints the marker passes through in ten seconds, in order.
	List<int> Walk()
	{
		var passed = new List<int>();
		// Samples once per frame for 600 frames. Frame runs after each sample through the loop's
		// increment clause.
		for (int i = 0; i < 600; i++, Frame())
		{
			// An exact position match means the marker stands on that waypoint. Frames spent
			// between points give -1 and are ignored.
			var at = System.Array.FindIndex(waypoints, w => w.transform.position == marker.position);
			// Recording only changes of index counts a waypoint once, however many frames the
			// marker rests on it. A forward trip to level 3 yields 0, 1, 2, 3.
			if (at >= 0 && (passed.Count == 0 || passed.Last() != at)) passed.Add(at);
		}
		return passed;
	}

	void OpenMap(bool forward)
	{
		RegisterEdition(false);
		// The builder runs on every level load, so only MapScene gets the map objects and other
		// scenes load empty.
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMap(); };
		// The direction flag decides which way the doctor walks and whether the alert appears, as
		// the two halves of the first test check.
		LevelLoaderScript.LoadMapScene(forward);
		RunUntilLoaded("MapScene");
		// One more frame after the load, before the test reads what the map has set up.
		Frame();
	}

	[Fact]
	public void MapSendsTheDoctorOutToALevelAndBackThenOnToCheckin()
	{
		OpenMap(true); // as the title's PLAY does
		var level = FollowWaypoints.endTargetIndex;
		InRange(level, 2, 8); // level 1 never comes first
		// Enumerable.Range(0, level + 1) is the Hospital followed by every waypoint up to the
		// target. Level 4 expects 0, 1, 2, 3, 4.
		Equal(Enumerable.Range(0, level + 1), Walk());
		var spot = uiCamera.WorldToViewportPoint(waypoints[level].transform.position);
		// The button sits at the target's viewport coordinates with z dropped to 0.
		Equal(new Vector3(spot.x, spot.y, 0), Find("AlertButton").transform.position);
		Click("NEXT");
		Frame();
		Equal("PickupScene", Level);
		// NEXT on the outward trip picks a patient before PickupScene loads.
		NotNull(GameProperties.characterName);

		OpenMap(false); // as the pickup's GO does
		Null(Find("AlertButton"));
		// The return retraces the same waypoints from the target back to the Hospital.
		Equal(Enumerable.Range(0, level + 1).Reverse(), Walk());
		Click("NEXT");
		Frame();
		Equal("CheckinScene", Level);
	}

	[Fact]
	public void EightVisitsGoToEveryLevelOnceEachWithItsOwnPatient()
	{
		var levels = new List<int>();
		var patients = new HashSet<string>();
		// Eight forward visits, with the static state carrying over from one visit to the next.
		for (int visit = 0; visit < 8; visit++)
		{
			OpenMap(true);
			levels.Add(FollowWaypoints.endTargetIndex);
			Click("NEXT");
			Frame();
			// The name and both procedures joined give one key per patient, so eight distinct keys
			// means no patient repeated.
			patients.Add(GameProperties.characterName + GameProperties.currentProcedure + GameProperties.nextProcedure);
		}
		NotEqual(1, levels[0]);
		// The sorted levels must be exactly 1 to 8, which rules out both repeats and gaps.
		Equal(Enumerable.Range(1, 8), levels.OrderBy(l => l));
		Equal(8, patients.Count);
	}

	[Fact]
	public void MapButtonsSwapTheMusicIconsAndLeaveForTheirScenes()
	{
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMap(); };
		// Each pass reloads the map and leaves it one of three ways. PLAY goes to ProcedureScene,
		// and BACK and the Escape key go to TitleScene.
		foreach (string way in new[] { "PLAY", "BACK", "Escape" })
		{
			Application.LoadLevel("MapScene");
			// A short run lets the load finish before clicking.
			Run(0.05f);
			Click("MUSIC_ON");
			// Find sees only active objects, so this checks that the click swapped which icon is
			// shown.
			True(Find("MUSIC_OFF") && !Find("MUSIC_ON"));
			Click("MUSIC_OFF");
			True(Find("MUSIC_ON") && !Find("MUSIC_OFF"));
			if (way == "Escape") Input.SetKey(KeyCode.Escape, true); else Click(way);
			Frame();
			// Released after one frame so the key does not carry into the next pass.
			Input.SetKey(KeyCode.Escape, false);
			Equal(way == "PLAY" ? "ProcedureScene" : "TitleScene", Level);
		}
	}

	void BuildCheckup()
	{
		RegisterEdition(false);
		MainCamera();
		// Every screen and reading that GamePlay switches between is made here and wired into its
		// fields. The play, note and reading screens start inactive, with the level screen
		// showing.
		play = Make("GamePlay").AddComponent<GamePlay>();
		play.LevelScreen = Make("LevelScreen");
		play.PlayScreen = Off(Make("PlayScreen"));
		play.NoteScreen = Off(Make("NoteScreen"));
		play.thermo = Off(Make("ThermoReading"));
		play.stethact = Off(Make("StethReading"));
		// The temperature label and bar sit under the thermometer reading, and both stethoscope
		// sprites under the stethoscope reading, so hiding a reading hides its parts.
		play.temp = Make("Temp", play.thermo.transform).AddComponent<UILabel>();
		play.tempSprite = Make("TempBar", play.thermo.transform).AddComponent<UISprite>();
		play.steth1 = Make("Steth1", play.stethact.transform).AddComponent<UISprite>();
		play.steth2 = Make("Steth2", play.stethact.transform).AddComponent<UISprite>();
		// Fills start empty so the sweeps checked later begin from zero.
		play.tempSprite.fillAmount = play.steth1.fillAmount = play.steth2.fillAmount = 0;
		// Four note ticks, one per tool in the order thermometer, stethoscope, syringe, spoon, all
		// hidden until that step is done.
		var ticks = Enumerable.Range(0, 4).Select(i => Off(Make("Tick" + i, play.NoteScreen.transform))).ToArray();
		play.chthe = ticks[0]; play.chste = ticks[1]; play.chsyr = ticks[2]; play.chton = ticks[3];
		play.ThermoMeter = Make("ThermoMeter"); play.Stethescope = Make("Stethescope"); play.Syringe = Make("Syringe"); play.Spoon = Make("Spoon");
		foreach (string name in new[] { "LEVEL1", "NOTEPAD", "BACK_LEVEL", "BACK_MAIN", "EXIT" }) Make(name).AddComponent<GamePlayClickHandler>();
		Frame();
		// Moved only after the first frame. The tests later expect a finished tool back at
		// Vector3.zero, where it was made.
		foreach (GameObject tool in new[] { play.ThermoMeter, play.Stethescope, play.Syringe, play.Spoon })
			tool.transform.position = Vector3.one; // held on the patient
	}

	[Fact]
	public void CheckupScreenSwitchesScreensAndTheThermometerReadsAFeverIntoItsNote()
	{
		BuildCheckup();
		// LEVEL1 opens the play screen, BACK_LEVEL returns to the level screen, and NOTEPAD opens
		// the notes in place of the play screen.
		Click("LEVEL1");
		True(play.PlayScreen.activeSelf && !play.LevelScreen.activeSelf);
		Click("BACK_LEVEL");
		True(play.LevelScreen.activeSelf && !play.PlayScreen.activeSelf);
		Click("NOTEPAD");
		True(play.NoteScreen.activeSelf && !play.PlayScreen.activeSelf);
		play.NoteScreen.SetActive(false);

		// 5.3 seconds in 0.05-second steps reaches the shown reading.
		play.gameObject.SendMessage("ThermoMeterFun");
		EngineHost.Run(5.3f, 0.05f);
		True(play.thermo.activeSelf);
		// The reading shows 106.0F with the bar filled to 0.636, compared to two decimals.
		Equal("106.0F", play.temp.text);
		Equal(0.636f, play.tempSprite.fillAmount, 2);
		// Three more seconds close the reading, tick only the thermometer and send the tool back
		// to the origin.
		EngineHost.Run(3, 0.05f);
		False(play.thermo.activeSelf);
		True(play.NoteScreen.activeSelf && play.chthe.activeSelf && !play.chste.activeSelf);
		Equal(Vector3.zero, play.ThermoMeter.transform.position);
		// The note then closes by itself within six seconds.
		EngineHost.Run(6, 0.05f);
		False(play.NoteScreen.activeSelf);
		play.gameObject.SendMessage("ThermoMeterFun"); // a second reading starts from the beginning again
		EngineHost.Run(5.3f, 0.05f);
		True(play.thermo.activeSelf);
		Equal("106.0F", play.temp.text);
		Equal(0.636f, play.tempSprite.fillAmount, 2);

		// EXIT asks the application to quit, and BACK_MAIN then loads the map.
		Click("EXIT");
		True(Application.hasQuit);
		Click("BACK_MAIN");
		RunUntilLoaded("MapScene");
	}

	[Fact]
	public void StethoscopeSweepsBothSpritesAndTheSyringeAndSpoonEndTheirStepsInTheirNotes()
	{
		BuildCheckup();
		// At 3.5 s the first sprite sweeps inverted while the second fills. At 8.5 s the second
		// has taken over the inverted sweep. At 10.5 s the reading is gone and the stethoscope is
		// ticked.
		play.gameObject.SendMessage("StethFun");
		Run(3.5f);
		True(play.stethact.activeSelf);
		True(play.steth1.invert && play.steth2.fillAmount > 0);
		Run(5);
		True(!play.steth1.invert && play.steth2.invert);
		Run(2);
		False(play.stethact.activeSelf || play.steth2.invert);
		True(play.chste.activeSelf && play.NoteScreen.activeSelf);
		Run(6);
		// Setting sy starts the syringe step. It finishes between 2.9 and 3.1 seconds later with
		// its tick shown and the syringe back at the origin.
		play.sy = true;
		Run(2.9f);
		False(play.chsyr.activeSelf);
		Run(0.2f);
		True(play.chsyr.activeSelf && play.NoteScreen.activeSelf);
		Equal(Vector3.zero, play.Syringe.transform.position);
		Run(6);
		// The spoon, started through sp, finishes within 3.1 seconds in the same way.
		play.sp = true;
		Run(3.1f);
		True(play.chton.activeSelf && play.NoteScreen.activeSelf);

		// TempReading is built inactive and switched on only after its fields are set, so its
		// start-up sees the label, sprite and digits object.
		var reading = Off(Make("Reading")).AddComponent<TempReading>(); reading.temp = Make("Digits", reading.transform);
		reading.tempRead = reading.gameObject.AddComponent<UILabel>();
		reading.tempSprite = reading.gameObject.AddComponent<UISprite>();
		var beat = Make("Beat", reading.transform).AddComponent<HeartBeat>(); beat.wave = beat.gameObject.AddComponent<UISprite>();
		beat.wave.fillAmount = 0;
		reading.gameObject.SetActive(true);
		Run(7.5f);
		// After 7.5 s the label holds a temperature ending in F, between 102.1 and 105.7.
		InRange(float.Parse(reading.tempRead.text.TrimEnd('F')), 102.1f, 105.7f);
		True(beat.gameObject.activeSelf);
		Run(4.5f);
		False(beat.gameObject.activeSelf); // four sweeps of two seconds
		False(reading.gameObject.activeSelf);
	}

	// A component on a new object under the holder, which stays off until the test has set every field.
	static T Add<T>(GameObject holder, float x = 0, string name = null) where T : Component
	{
		var go = Make(name ?? typeof(T).Name, holder.transform); go.transform.position = new Vector3(x, 0, 0);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Adds a MeshRenderer first, so components that colour or fade a renderer find one on their
	/// own object.
	/// </summary>
	static T Add<T>(string name, GameObject holder) where T : Component { return Add<MeshRenderer>(holder, 0, name).gameObject.AddComponent<T>(); }

	/// <summary>
	/// Tagged MainCamera, orthographic and 10 units back on z, so the screen and world conversions
	/// below use a known camera.
	/// </summary>
	static Camera OrthoCamera(GameObject holder)
	{
		var camera = Add<Camera>(holder, 0, "Main Camera"); camera.tag = "MainCamera"; camera.orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	/// <summary>
	/// The alpha of the object's renderer material, used to read fades and blinks.
	/// </summary>
	static float Alpha(Component c) { return c.GetComponent<Renderer>().material.color.a; }

	[Fact]
	public void MotionHelpersMoveTheirObjects()
	{
		// Every component below is added under this inactive root and wakes together when it is
		// activated.
		var scene = Off(Make("Scene"));
		var camera = OrthoCamera(scene);
		var rotate = Add<Rotate>(scene); rotate.rotationRate = new Vector3(0, 90, 0);
		var oscillate = Add<Oscillate>(scene); oscillate.randomizeOffset = false; oscillate.positionAmount = Vector3.up;
		oscillate.positionRate = Vector3.up * 2;
		var wobble = Add<Wobble>(scene); wobble.rotationMagnitude = new Vector3(0, 0, 30); wobble.rotationRate = Vector3.forward;
		var target = Make("Target", scene.transform).transform; target.position = new Vector3(5, 2, 0);
		Add<LookAt>(scene).target = target;
		var away = Add<LookAt>(scene, 0, "LookAway"); away.target = target; away.isInverted = away.useLerp = true; away.lerpRate = 1;
		var move = Add<MoveTo>(scene); move.targetPosition = new Vector3(10, 0, 0); move.rate = 1;
		var shifted = Make("Shifted", scene.transform); shifted.transform.position = Vector3.up * 5;
		var local = Add<MoveTo>(shifted, 1, "Local"); local.useLocalPosition = true; local.rate = 60;
		var follow = Add<FollowTarget>(scene); follow.target = target.gameObject; follow.offset = Vector3.right;
		Add<SA.Utility.FollowTarget>(scene, 0, "Above").target = target;
		var swarm = Add<SwarmCenter>(scene); swarm.speed = 90;
		var shake = Add<ShakeCamera>(scene);
		var slide = Add<TouchSlide>(scene);
		var chase = Add<CameraFollowSmooth>("Chase", scene); chase.target = target; chase.followMode = CameraFollowSmooth.FollowMode.BiasX;
		// A 100 by 100 ground tagged for InfiniteLevelLoop, which tiles it around the player.
		var ground = Add<BoxCollider>(scene, 0, "Ground").gameObject; ground.tag = InfiniteLevelLoop.Tag;
		ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		var loop = Add<InfiniteLevelLoop>(scene); loop.referenceObject = Make("Player", scene.transform);
		loop.referenceObject.AddComponent<Rigidbody>().isKinematic = true;
		loop.constrainedObjects = new[] { Make("Follower", scene.transform) };
		// Clicking this tile later turns it off and clones the Sticker.
		var tile = Add<Drag>(scene, 3, "NguiTile"); tile.mo = Off(Make("Sticker"));
		scene.SetActive(true);

		Frame();
		// The heading is taken after the first frame, so the turn checked later is measured from
		// here.
		var heading = swarm.transform.eulerAngles.y;
		shake.DoCameraShake();
		// Shaking drops the camera 0.3 at once. It is back at 0 by the later check.
		Equal(-0.3f, camera.transform.position.y, 4);
		Input.SetTouches(new Touch { position = new Vector2(500, 300), phase = TouchPhase.Began });
		Run(0.05f);
		Input.SetTouches(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Moved });
		Run(0.05f);
		Input.SetTouches();
		// A 100-pixel drag on a 1024-pixel-wide screen moves the slider 100 / 1024 * 60, about
		// 5.859 units.
		Equal(100f / 1024 * 60, slide.transform.position.x, 3);
		// Putting the player past the ground's 100-unit extent, at 101, triggers one wrap.
		loop.referenceObject.transform.position = new Vector3(101, 0, 0);
		Run(0.9f);
		// Each rate is checked against elapsed time: 90 degrees a second, sin(2t) up and down, and
		// 30 * sin(t) degrees of wobble.
		Equal(90 * Time.time, rotate.transform.eulerAngles.y, 0);
		Equal(Mathf.Sin(Time.time * 2), oscillate.transform.position.y, 4);
		Equal(30 * Mathf.Sin(Time.time), wobble.transform.localEulerAngles.z, 2);
		// The plain LookAt at the origin faces the target at (5, 2, 0), and the inverted, lerped
		// one ends facing straight away.
		Equal(new Vector3(5, 2, 0).normalized, Find("LookAt").transform.forward);
		Equal(-new Vector3(5, 2, 0).normalized, away.transform.forward);
		// The local mover starts 1 unit right of a parent at y 5 and goes to its parent's origin,
		// which is (0, 5, 0) in the world.
		Equal(Vector3.up * 5, local.transform.position);
		InRange(move.transform.position.x, 6, 6.7f);
		// The follower sits 1 unit right of the target, at x 6, while staying at y 0.
		Equal(new Vector3(6, 0, 0), follow.transform.position);
		// The sample-assets follower ends 7.5 above the target, at (5, 9.5, 0).
		Equal(new Vector3(5, 9.5f, 0), Find("Above").transform.position);
		// At speed 90 the swarm centre has turned 90 degrees since the captured heading.
		Equal(90, Mathf.DeltaAngle(heading, swarm.transform.eulerAngles.y), 0);
		Equal(0, camera.transform.position.y, 4);
		// The smooth chase camera settles at height 7 and keeps its z of -10.
		Equal(new Vector2(7, -10), new Vector2(chase.transform.position.y, chase.transform.position.z));
		// The ground and its tiles give nine tagged objects.
		Equal(9, GameObject.FindGameObjectsWithTag(InfiniteLevelLoop.Tag).Length);
		// One wrap moves the player back 200 units, from 101 to -99, and moves the follower by
		// -200.
		Equal(new[] { -99f, -200 }, new[] { loop.referenceObject, loop.constrainedObjects[0] }.Select(o => o.transform.position.x));

		SA.Utility.LerpControlledBob bob = new SA.Utility.LerpControlledBob { BobDuration = 0.2f, BobAmount = 0.1f };
		// The bob runs as a coroutine on any active component. Midway its offset is between 0.01
		// and 0.1, and after the 0.2-second cycle it is back to 0.
		rotate.StartCoroutine(bob.DoBobCycle());
		Run(0.1f);
		InRange(bob.Offset(), 0.01f, 0.1f);
		Run(0.4f);
		Equal(0, bob.Offset());

		tile.SendMessage("OnClick");
		False(tile.gameObject.activeSelf);
		// The clone carries Instantiate's "(Clone)" suffix.
		True(Find("Sticker(Clone)"));

		// A wrap seen again before the physics step, or a touch begun between steps, moves nothing twice;
		// a local mover goes back to its own start.
		local.MoveBackToStart();
		loop.referenceObject.transform.position = new Vector3(101, 0, 0);
		Frame();
		Input.SetTouches(new Touch { position = new Vector2(300, 300), phase = TouchPhase.Began });
		EngineHost.Frame(0.001f);
		Input.SetTouches(new Touch { position = new Vector2(350, 300), phase = TouchPhase.Moved });
		Run(0.05f);
		Input.SetTouches(new Touch { position = new Vector2(450, 300), phase = TouchPhase.Moved });
		Run(0.05f);
		Input.SetTouches();
		// The second wrap adds another -200 to the follower, -400 in all, while the player again
		// reads -99.
		Equal(new[] { -99f, -400 }, new[] { loop.referenceObject, loop.constrainedObjects[0] }.Select(o => o.transform.position.x));
		// Only the 350 to 450 move, 100 pixels, counts, taking the slider from about 5.859 back to
		// 0.
		Equal(0, slide.transform.position.x, 3);
		// MoveBackToStart returns the local mover to the world point it started at, (1, 0, 0).
		Equal(Vector3.right, local.transform.position);
	}

	[Fact]
	public void LookHelpersChangeHowTheirObjectsShow()
	{
		var scene = Off(Make("Scene"));
		var camera = OrthoCamera(scene);
		// The gradient starts with a blue top, which the fog trigger swaps while the camera is
		// inside it.
		var gradient = camera.gameObject.AddComponent<GradientBackground>(); gradient.topColor = Color.blue;
		var flash = Add<Flash>("Flash", scene);
		var flashText = Add<GUIText>(scene).gameObject.AddComponent<FlashText>(); flashText.softFade = false;
		var fade = Add<Fade>("Fade", scene);
		Make("Part", fade.transform).AddComponent<MeshRenderer>();
		var lamp = Add<Light>(scene).gameObject.AddComponent<LightOscillate>();
		var randomColor = Add<ColorRandomizer>("Random", scene);
		var arrayColor = Add<RandomColorFromArray>("FromArray", scene); arrayColor.colorArray = new[] { Color.green };
		Make("Part", arrayColor.transform).AddComponent<MeshRenderer>();
		var switcher = Add<ColorSwitcher>("Switcher", scene);
		switcher.colorSwitchSets = new[] { new ColorSwitcher.ColorSwitchSet { colorArray = new[] { Color.red, Color.green, Color.blue }, textureArray = new Texture[0] } };
		switcher.forceColorIndexAtStart = 2;
		// Two siren lights. After 0.2 s the first is off and the second on.
		var siren = Add<SirenContainer>(scene); siren.sirenLights = new[] { Add<Light>(scene).gameObject, Add<Light>(scene).gameObject };
		var scroll = Add<ScrollTexture>("Scroll", scene); scroll.scrollSpeed = new Vector2(0.5f, 0);
		var tile = Add<MeshFilter>(scene, 0, "Tile"); tile.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 3, 0)) };
		tile.gameObject.AddComponent<TileRepeat>().repeatCount = 1;
		var queue = Add<SetRenderQueue>("Queue", scene);
		var inverted = Add<MeshFilter>(scene, 0, "Inside");
		inverted.sharedMesh = new Mesh { vertices = new Vector3[3], normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
		inverted.gameObject.AddComponent<InvertMesh>();
		var score = Add<GUIText>(scene, 0, "Score"); score.text = "12";
		var shadow = Add<GUIText>(score.gameObject); shadow.gameObject.AddComponent<ShadowText>();
		var lone = Add<ShadowText>(scene).gameObject;
		Add<ScrollingText>(scene).textArray = new[] { "Thanks", "The end" };
		var talk = Off(Make("Talk", scene.transform)).AddComponent<TalkBubble>();
		var said = Add<TextMesh>(talk.gameObject, 0, "BubbleText");
		// The bubble wraps at 10 characters and shows its lines in order, this one first and "Bye"
		// later.
		talk.textArray = new[] { "Open wide and say aah", "Bye" }; talk.textWrapLimit = 10; talk.gameObject.SetActive(true);
		// 1.5 is out of range, and the bar clamps it to 1.
		var bar = Add<GuiLinearIndicator>(scene); bar.indicatorTexture = new Texture2D(100, 20); bar.percentageToDraw = 1.5f;
		var fog = Add<FogTriggerObject>(scene); fog.volumeFogObject = Make("VolumeFog", scene.transform); fog.fogColor = Color.yellow;
		scene.SetActive(true);

		Run(0.2f);
		Equal(new[] { false, true }, siren.sirenLights.Select(l => l.light.enabled));
		// With the camera at the origin inside the fog trigger, fog is on, the gradient takes the
		// yellow fog colour and the volume fog object is off. Moving the camera up one unit
		// reverses all three.
		True(RenderSettings.fog);
		Equal(Color.yellow, gradient.topColor);
		False(fog.volumeFogObject.activeSelf);
		camera.transform.position = Vector3.up;
		Run(0.3f);
		False(RenderSettings.fog);
		Equal(Color.blue, gradient.topColor);
		True(fog.volumeFogObject.activeSelf);
		// The flash alpha tracks elapsed time, the hard-edged FlashText stays opaque, and the fade
		// is about halfway at 0.5 s.
		Equal(Time.time, Alpha(flash), 4);
		Equal(1, flashText.guiText.color.a);
		Equal(0.5f, Alpha(fade), 1);
		Equal(Mathf.Abs(Mathf.Sin(Time.time)), lamp.light.intensity, 4);
		var random = randomColor.renderer.material.color;
		// The random colour is normalized, so its RGB length is 1.
		Equal(1, new Vector3(random.r, random.g, random.b).magnitude, 4);
		Equal(Color.green, arrayColor.transform.GetChild(0).renderer.material.color);
		switcher.Increment();
		Equal(Color.red, switcher.renderer.material.color); // from the forced 2, round to 0
		// A scroll speed of 0.5 a second gives 0.25 after 0.5 s.
		Equal(0.25f, scroll.renderer.material.mainTextureOffset.x, 2);
		// TileRepeat with repeatCount 1 makes eight clones of the tile.
		Equal(8, Object.FindObjectsOfType<MeshFilter>().Count(f => f.name == "Tile(Clone)"));
		Equal(3000, queue.renderer.material.renderQueue);
		// InvertMesh reverses each triangle's winding, so 0, 1, 2 becomes 2, 1, 0.
		Equal(new[] { 2, 1, 0 }, inverted.sharedMesh.triangles);
		Equal("12", shadow.text);
		// A ShadowText with no parent text turns itself off.
		False(lone.activeSelf);
		// GUI.shownText lists the scrolling lines in reverse of textArray.
		Equal(new[] { "The end", "Thanks" }, GUI.shownText);
		Equal(AltaNix.Utilities.WrapText("Open wide and say aah", 10), said.text);
		Equal(1, bar.percentageToDraw);
		EngineHost.Frame(0.3f); // a long frame's time is applied once
		Run(3);
		// By now 3.8 s have passed. 0.5 * 3.8 = 1.9, which reads as 0.9 of the texture width.
		Equal(0.9f, scroll.renderer.material.mainTextureOffset.x, 2);
		Equal(0, Alpha(fade.transform.GetChild(0)));
		// The fade ends with its child fully transparent and then disables itself.
		False(fade.enabled);
		Equal(AltaNix.Utilities.WrapText("Bye", 10), said.text);
	}

	[Fact]
	public void LifeCycleHelpersSpawnPoolTimeAndSwitchObjects()
	{
		var scene = Off(Make("Scene"));
		var spawner = Add<PrefabSpawnManager>(scene); spawner.gameObjectArray = new[] { EngineHost.BuildPrefab(() => new GameObject("Tree")) };
		// Sequential spawning spaces three trees across -6 to 6 in steps of 12 / 3 = 4, giving -6,
		// -2, 2.
		spawner.spawnCount = 3; spawner.xMin = spawner.zMin = -6; spawner.xMax = spawner.zMax = 6; spawner.spawnSequentiallyX = true;
		var pool = Add<GameObjectPool>(scene); pool.prefab = EngineHost.BuildPrefab(() => new GameObject("Bullet")); pool.poolSize = 2;
		var sparks = Add<ParticleSystem>(scene); sparks.duration = 1; sparks.startLifetime = 0.5f;
		sparks.gameObject.AddComponent<ParticleSystemAutoDestroy>();
		var smoke = Add<SA.Utility.TimedObjectDestructor>(scene).gameObject;
		GameObject[] timed = { Off(Make("Shown", scene.transform)), Make("Hidden", scene.transform), Make("Gone", scene.transform) };
		// Entry i takes action i. Shown is activated, Hidden deactivated and Gone destroyed, each
		// after 0.5 s.
		Add<SA.Utility.TimedObjectActivator>(scene).entries.entries = Enumerable.Range(0, 3).Select(i => new SA.Utility.TimedObjectActivator.Entry
			{ target = timed[i], delay = 0.5f, action = (SA.Utility.TimedObjectActivator.Action)i }).ToArray();
		var blink = Add<Activate>("Blink", scene);
		var label = Add<TextMesh>("Label", blink.gameObject).GetComponent<TextMesh>();
		var player = Add<BoxCollider>(scene, 0, "Player").gameObject; player.tag = "Player"; player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<DeactivateColliders>().targetNames = new[] { "Rock" };
		// Rock1 overlaps the player at x 0.5, and its name starts with Rock, the player's target
		// name. After the first run Find no longer sees it.
		Add<BoxCollider>(scene, 0.5f, "Rock1");
		var gate = Add<BoxCollider>(scene, -0.5f, "Gate").gameObject.AddComponent<EnableObjectOnCollision>();
		gate.target = Off(Make("Prize", gate.transform));
		// Three clones at one-unit steps beside the original coin.
		var coins = Add<CloneContainer>(scene); coins.cloneCount = 3; coins.offset = Vector3.right;
		Make("Coin", coins.transform);
		var menu = Add<SA.Utility.SimpleActivatorMenu>(scene); menu.camSwitchButton = menu.gameObject.AddComponent<GUIText>();
		menu.objects = new[] { "CamA", "CamB", "CamC" }.Select(n => Make(n, scene.transform)).ToArray();
		var once = Add<AudioSource>(scene);
		once.gameObject.AddComponent<PlayAudioOnVisible>();
		// A half-second clip set to repeat every 2 s.
		var repeated = Add<AudioSource>(scene); repeated.clip = new AudioClip { length = 0.5f };
		repeated.gameObject.AddComponent<PlayRepeatedSound>().repeatInterval = 2;
		scene.SetActive(true);

		Frame();
		// The time of the first frame sets the blink's phase.
		var started = Time.time; // the blink's phase
		Equal(new[] { -6f, -2, 2 }, spawner.GetComponentsInChildren<Transform>().Skip(1).Select(t => (float)System.Math.Round(t.position.x, 3)));
		// Moved past the -6 edge, it reappears at 6 after the next run.
		var tree = spawner.transform.GetChild(0); tree.position = new Vector3(-7, 0, 0);
		// A pool of 2 starts with both objects inactive under the pool.
		Equal(2, pool.GetComponentsInChildren<PooledGameObject>(true).Count(p => !p.gameObject.activeSelf));
		var bullet = pool.GetNextObject();
		True(bullet.activeSelf && bullet.transform.parent == null);
		pool.GetNextObject();
		// With both objects out, the third request hands back the first bullet.
		Same(bullet, pool.GetNextObject());
		bullet.GetComponent<PooledGameObject>().ReturnToPool();
		True(!bullet.activeSelf && bullet.transform.parent == pool.transform);
		False(once.isPlaying);
		Equal("CamA", menu.camSwitchButton.text);
		menu.NextCamera();
		Equal(new[] { false, true, false }, menu.objects.Select(o => o.activeSelf));
		Equal("CamB", menu.camSwitchButton.text);
		Run(0.05f);
		Equal(6, tree.position.x);
		True(once.isPlaying);
		False(Find("Rock1"));
		True(gate.target.activeSelf && gate.target.transform.parent == null);
		Equal(new[] { 0f, 1, 2, 3 }, coins.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.position.x));
		Equal((Time.time + started) % 2, Alpha(blink), 3);
		Equal((Time.time + started) % 2, Alpha(label), 3);
		// A proximity of 0.4 is under the gate's distance, so the blink and its label go fully
		// transparent.
		blink.proximityTrigger = gate.gameObject; blink.proximity = 0.4f; // the gate is 0.5 away
		Frame();
		Equal(new[] { 0f, 0 }, new[] { Alpha(blink), Alpha(label) });
		Run(0.6f);
		Equal(new[] { true, false }, timed.Take(2).Select(t => t.activeSelf));
		False(timed[2]);
		// The repeated sound is silent, then playing, then silent, and playing again 1.5 s later,
		// matching a 0.5 s clip every 2 s.
		False(repeated.isPlaying);
		Run(0.5f);
		// The timed destructor removes the smoke first, and the particle system's auto-destroy
		// removes the sparks later.
		False(smoke);
		True(repeated.isPlaying);
		Run(0.5f);
		False(sparks);
		False(repeated.isPlaying);
		Run(1.5f);
		True(repeated.isPlaying);
		Object.Destroy(blink.gameObject);
		Frame();
		// Destroying the blink leaves its label reading DESTROYED!.
		Equal("DESTROYED!", label.text);
	}

	[Fact]
	public void InputCameraAndDebugHelpersAnswerTheirInput()
	{
		var scene = Off(Make("Scene"));
		var camera = OrthoCamera(scene);
		camera.gameObject.AddComponent<InputScript>();
		Add<FpsCounter>(scene);
		var pan = Add<CameraController>(scene);
		var cams = Add<CameraSwitch>(scene); cams.text = Add<UnityEngine.UI.Text>(scene);
		cams.objects = new[] { Make("CamA", scene.transform), Make("CamB", scene.transform) };
		// Tagged BigWound and placed 3 units right, where the mouse points next.
		var wound = Add<BoxCollider>(scene, 3, "Wound").gameObject.AddComponent<TapObject>(); wound.tag = "BigWound";
		var balloon = Add<TapTarget>("Balloon", scene);
		balloon.gameObject.AddComponent<AudioSource>(); balloon.gameObject.AddComponent<Rigidbody>();
		balloon.explosionPrefab = EngineHost.BuildPrefab(() => new GameObject("Pop"));
		balloon.transform.position = new Vector3(-3, 1, 0);
		var hand = Add<HandPress>(scene);
		scene.SetActive(true);

		Frame();
		Equal("CamA", cams.text.text);
		cams.NextCamera();
		Equal("CamB", cams.text.text);
		// The mouse is pressed over the wound, and Horizontal is held for one frame.
		Input.mousePosition = camera.WorldToScreenPoint(wound.transform.position);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Horizontal", 1);
		Frame();
		Input.SetAxis("Horizontal", 0);
		Input.SetMouseButton(0, false);
		Contains("Hit: Wound", Debug.logs);
		Same(wound, TapObject.GetFromCollider(wound.collider));
		// That one frame of Horizontal moves the pan 5 units along (1, 0, -1), giving (5, 0, -5) /
		// √2.
		Equal(new Vector3(5, 0, -5) / Mathf.Sqrt(2), pan.transform.position);
		hand.SelfDestroy();
		balloon.DoTapped();
		True(balloon.audio.isPlaying);
		// The pop effect is parented to the balloon.
		Same(balloon.transform, Find("Pop(Clone)").transform.parent);
		Run(0.3f);
		False(hand);
		// After 0.3 s the balloon has shrunk to zero. By 1.5 s it has respawned at full size and
		// is falling, and the pop is gone.
		Equal(Vector3.zero, balloon.transform.localScale);
		Run(1.2f);
		Equal(Vector3.one, balloon.transform.localScale);
		True(balloon.transform.position.y < 0); // falling since its one respawn
		False(Find("Pop(Clone)"));
		Contains("FPS : 62.00", GUI.shownText); // frames in just over a second
		Input.SetKey(KeyCode.F1, true);
		Frame();
		// F1 clears the debug text.
		Empty(GUI.shownText);

		Equal(0.75f, CameraHelper.GetDistanceToFitLength(90, 2), 4);
		// An orthographic height of 10 on a 1024 by 768 screen gives a width of 10 * 1024 / 768 =
		// 40 / 3, centred on the camera.
		Equal(new Bounds(camera.transform.position, new Vector3(40f / 3, 10, 0)), Helper.ScreenBoundsInUnits());
		// The screen centre at depth 10 maps to the origin.
		Equal(Vector3.zero, Helper.PointInLocalUnits(new Vector3(512, 384, 10)));
		AltaNix.Utilities.PlayerPrefsSetVector3("Spot", new Vector3(1, 2, 3));
		Equal(new Vector3(1, 2, 3), AltaNix.Utilities.PlayerPrefsGetVector3("Spot"));
		var nl = System.Environment.NewLine;
		// Wrapping at 8 breaks after "say aah " and ends every line with a newline.
		Equal("say aah " + nl + "please " + nl, AltaNix.Utilities.WrapText("say aah please", 8));
		int[] shuffled = Enumerable.Range(0, 20).ToArray();
		AltaNix.Utilities.RandomizeArray(shuffled);
		// Shuffling keeps the same twenty values.
		Equal(Enumerable.Range(0, 20), shuffled.OrderBy(i => i));
	}

	[Fact]
	public void ResetsReloadTheLevelAndTheSampleCarDrivesFromTheScrollbars()
	{
		var builds = 0;
		// Counts level builds, since each reload runs the builder again.
		EngineHost.SceneBuilder = level =>
		{
			builds++;
			Make("Reset").AddComponent<LevelReset>();
			Make("Forced").AddComponent<ForcedReset>();
		};
		Application.LoadLevel("Arena");
		Frame();
		// A click on LevelReset reloads the level, making the second build.
		Object.FindObjectOfType<LevelReset>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
		Frame();
		Equal(2, builds);
		Input.SetButton("ResetObject", true);
		Frame();
		// Pressing and releasing ResetObject reloads once more, making the third build.
		Input.SetButton("ResetObject", false);
		Frame();
		Equal(3, builds);
		Equal("Arena", Level);

		Floor();
		var car = (GameObject)Object.Instantiate(CarPrefab("Car"));
		car.AddComponent<SA.Vehicles.Car.CarUserControl>();
		// The throttle scrollbar at 1 drives the Vertical axis, moving the car 1 to 100 units
		// forward in 2 s.
		var throttle = Make("Throttle").AddComponent<SA.CrossPlatformInput.InputAxisScrollbar>(); throttle.axis = "Vertical"; throttle.value = 1;
		Run(2);
		InRange(car.transform.position.z, 1, 100);
		// Steering at 1 then turns the car 5 to 180 degrees within a second.
		var steering = Make("Steering").AddComponent<SA.CrossPlatformInput.InputAxisScrollbar>(); steering.axis = "Horizontal"; steering.value = 1;
		Run(1);
		InRange(car.transform.eulerAngles.y, 5, 180);
	}
}
