/*
 * Drives the town map scene from start to finish. BuildMap makes the objects that
 * MainMapController, CarLoader, GameOverlayManager and the HUD buttons look up by name, and
 * LoadMap installs it as the MapScene builder and loads it. Each test then feeds Input axes, mouse
 * holds, taps and tilt, steps frames, and asserts on the car, camera, HUD, PlayerPrefs and the
 * loaded level. RegisterCar has to run before LoadMap so CarLoader can find RaceCars/Car and its
 * extra resources. Within a test, state carries across loads through PlayerPrefs and statics such
 * as MapPortal.lastSavedPortalForThisLevel, which later loads are checked to restore.
 */
using System.Linq;
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using Xunit;

/// <summary>The town map: driving, portals and targets, level overlays and the stadium event pick.</summary>
public class MapTests : GameTest
{
	/// <summary>
	/// BuildMap sets these on each load, so they always refer to the current scene's camera,
	/// stadium HUD and throttle bar.
	/// </summary>
	Camera cam;
	GameObject stadiumHud;
	EnergyBar throttle;

	/// <summary>
	/// This is read fresh each time, so it follows whichever car the latest LoadMap spawned.
	/// </summary>
	static GameObject Car { get { return CarLoader.playerGameObject; } }
	static CarController Ctl { get { return Car.GetComponent<CarController>(); } }
	/// <summary>
	/// Converts viewport fractions to screen pixels. On an 800-pixel-wide screen, for example, x
	/// 0.9 becomes 720.
	/// </summary>
	static Vector3 At(float x, float y) { return new Vector3(x * Screen.width, y * Screen.height); }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static bool Flashing(string button) { return GameObject.Find(button).GetComponent<Flash>().enabled; }
	static Texture Target() { return Object.FindObjectOfType<MainMapController>().mapMarker.texture; }
	static Transform Marker(string portal) { return Find(portal).GetComponent<MapPortal>().markerButton.transform; }
	/// <summary>
	/// GameObject.Find skips inactive objects, so this returns null for a hidden timer and a string
	/// for a shown one, even if that string is blank.
	/// </summary>
	static string Timer() { return Find("TimerText") ? Find("TimerText").GetComponent<TextMesh>().text : null; }
	static void Axes(float v, float h = 0) { Input.SetAxis("Vertical", v); Input.SetAxis("Horizontal", h); }
	/// <summary>
	/// Button 0 stays held across frames until this is called again with down set to false.
	/// </summary>
	static void Hold(float x, float y, bool down = true) { Input.mousePosition = At(x, y); Input.SetMouseButton(0, down); }
	static void Run(float seconds, float step = 1 / 60f) { EngineHost.Run(seconds, step); }
	/// <summary>
	/// Stops after 900 frames without failing, so the asserts that follow must catch a condition
	/// that never came true.
	/// </summary>
	static void RunUntil(System.Func<bool> done) { for (int i = 0; i < 900 && !done(); i++) EngineHost.Frame(); }
	bool Following { get { return cam.GetComponent<CameraFollowSmooth>().enabled; } }
	/// <summary>
	/// Any log line starting with Exception or Error fails the test.
	/// </summary>
	static void NoErrors() { Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception") || l.StartsWith("Error")); }

	/// <summary>
	/// Makes an 80-pixel HUD button at a viewport point, optionally under a parent such as the
	/// stadium HUD.
	/// </summary>
	static Button2D Hud(string name, float x, float y, Transform parent = null) { return ScreenButton(name, x, y, 80, parent, true); }

	static ButtonIn3D Button3D(string name, Vector3 position, Texture texture = null)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		// The 3-unit box collider gives the world-space button its hit area for taps.
		go.AddComponent<BoxCollider>().size = Vector3.one * 3;
		go.AddComponent<MeshRenderer>().material.mainTexture = texture;
		Make("Arrow", go.transform);
		return go.AddComponent<ButtonIn3D>();
	}

	/// <summary>A portal on the z axis (the garage's sits aside) whose first child is its return pose.</summary>
	static void Portal(string name, float z, float back, float yaw, GameObject activation = null)
	{
		GameObject go = Make(name);
		// Portals sit at (0, 0, z). The garage, at z 0, is moved aside to (-40, 0, 0) so the car
		// does not start inside its trigger.
		go.transform.position = new Vector3(z == 0 ? -40 : 0, 0, z);
		Transform ret = Make("Return", go.transform).transform;
		// The return pose is set in world space. WashPortal, for example, sends the car back to
		// (0, 0, 110) facing 180 degrees, as later tests assert.
		ret.position = new Vector3(0, 0, back);
		ret.eulerAngles = new Vector3(0, yaw, 0);
		BoxCollider trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(6, 8, 6);
		MapPortal portal = go.AddComponent<MapPortal>();
		portal.activationObject = activation;
		// The marker texture is named after the portal, which lets Target().name report the portal
		// the map has picked.
		portal.markerButton = Button3D(name + "Marker", go.transform.position + Vector3.up * 6, new Texture2D(4, 4) { name = name });
	}

	/// <summary>A car as RaceCars/ holds it, tagged Player, with turbo fire, lights, sirens and the Sample Assets parts.</summary>
	static void RegisterCar(bool analog = false)
	{
		// The parts are added inside BuildPrefab's callback, and that same car object is
		// registered as RaceCars/Car.
		GameObject car = CarPrefab("Car");
		EngineHost.BuildPrefab(() =>
		{
			car.tag = "Player";
			car.GetComponent<CarController>().useAnalogAccelerateButton = analog;
			Make("TurboParticlesLocation", car.transform);
			Make("Headlight", car.transform).AddComponent<Light>();
			SirenContainer sirens = Make("Sirens", car.transform).AddComponent<SirenContainer>();
			sirens.sirenLights = new[] { Make("SirenA", sirens.transform), Make("SirenB", sirens.transform) };
			foreach (GameObject s in sirens.sirenLights) s.AddComponent<Light>();
			GameObject brake = Make("BrakeLight", car.transform);
			brake.AddComponent<MeshRenderer>();
			brake.AddComponent<BrakeLight>().car = car.GetComponent<CarController>();
			car.AddComponent<CarSelfRighting>();
			Wheel wheel = car.GetComponentsInChildren<Wheel>(true)[0];
			Mudguard guard = Make("Mudguard", car.transform).AddComponent<Mudguard>();
			guard.wheel = wheel;
			// This offset from the wheel is what TheCarsOwnPartsWorkWhileItDrives checks against
			// the wheel model's position.
			guard.transform.localPosition = new Vector3(-1, 0.5f, 1.4f);
			Make("Spring", car.transform).AddComponent<Suspension>().wheel = wheel;
			Make("Skid", wheel.transform).AddComponent<MeshRenderer>().gameObject.AddComponent<SkidTrail>();
			return car;
		});
		EngineHost.RegisterResource("RaceCars/Car", car);
		// The turbo prefab builds an object named Fire, so its instance on the car is found as
		// "Fire(Clone)".
		EngineHost.RegisterResource("TurboParticles", EngineHost.BuildPrefab(() => new GameObject("Fire", typeof(ParticleSystem))));
		EngineHost.RegisterResource("AnalogAccelerateButtonTexture", new Texture2D(8, 8));
	}

	/// <summary>The map scene's objects, under the names the code looks up.</summary>
	void BuildMap(bool overlays)
	{
		Floor();
		cam = MainCamera();
		cam.gameObject.AddComponent<CameraFollowSmooth>();
		cam.gameObject.AddComponent<MoveTo>().rate = 2;
		// The camera starts with MoveTo and LookAt both disabled. The first test expects the map
		// to turn them on for the opening pan.
		cam.gameObject.AddComponent<LookAt>().enabled = cam.GetComponent<MoveTo>().enabled = false;
		Camera ui = Make("UI Camera").AddComponent<Camera>();
		ui.orthographic = true;

		// The stadium HUD starts inactive and is the activation object of StadiumPortal.
		stadiumHud = Make("StadiumSelectHud");
		stadiumHud.SetActive(false);
		StadiumSelectHud pick = stadiumHud.AddComponent<StadiumSelectHud>();
		Transform t = stadiumHud.transform;
		pick.stuntSelect1 = Hud("Stunt1", .3f, .5f, t);
		pick.stuntSelect2 = Hud("Stunt2", .4f, .5f, t);
		pick.trackSelect1 = Hud("Track1", .6f, .5f, t);
		pick.trackSelect2 = Hud("Track2", .7f, .5f, t);
		Portal("GaragePortal", 0, 0, 0);
		// WashPortal sits at z 120 and StadiumPortal at z -30, so driving forward reaches the wash
		// and reversing reaches the stadium.
		Portal("WashPortal", 120, 110, 180);
		Portal("StadiumPortal", -30, -20, 0, stadiumHud);

		// Tests tap these viewport points: accelerate (.9, .2), brake (.1, .2), stunt (.75, .2),
		// jump (.6, .2), turbo (.75, .45), horn (.1, .8), lights (.2, .8), siren (.3, .8) and
		// reset (.9, .8).
		string[] names = { "AccelerateButton", "BrakeButton", "StuntButton", "JumpButton", "TurboButton", "HornButton", "LightsButton", "SirenButton", "ResetButton" };
		float[] x = { .9f, .1f, .75f, .6f, .75f, .1f, .2f, .3f, .9f }, y = { .2f, .2f, .2f, .2f, .45f, .8f, .8f, .8f, .8f };
		for (int i = 0; i < names.Length; i++) Hud(names[i], x[i], y[i]);
		Make("TiltIndicator").AddComponent<MeshRenderer>();
		throttle = Make("ThrottleBar").AddComponent<EnergyBar>();
		throttle.indicatorTexture = new Texture2D(100, 20);
		Make("GameWinParticles");

		if (overlays)
		{
			// The overlays are built only when requested. GoButton sits at (.5, .3), and
			// DialogCharacter at (3, 2, 1) is the placeholder a given character replaces.
			GameObject intro = Make("LevelIntroOverlay"), win = Make("LevelWinOverlay"), lose = Make("LevelLoseOverlay");
			foreach (GameObject o in new[] { intro, win, lose }) o.AddComponent<MoveTo>();
			Hud("GoButton", .5f, .3f, intro.transform);
			foreach (string text in new[] { "IntroTitleText", "LevelObjectiveText" }) Make(text, intro.transform).AddComponent<GUIText>();
			Make("HighlightQuad", intro.transform).AddComponent<MeshRenderer>();
			Make("DialogCharacter", intro.transform).transform.position = new Vector3(3, 2, 1);
			foreach (string part in new[] { "WinText", "Award1", "Award2", "Award3" }) Make(part, win.transform).AddComponent<GUIText>();
			Make("LoseText", lose.transform).AddComponent<GUIText>();
			Make("Overlays").AddComponent<GameOverlayManager>();
		}

		GameObject loader = Make("CarLoader");
		// The fields are set while the loader is inactive so that CarLoader's Awake sees the path
		// and the default name, as in the Scene helper.
		loader.SetActive(false);
		loader.AddComponent<CarLoader>().resourcesPath = "RaceCars/";
		loader.GetComponent<CarLoader>().defaultPrefabName = "Car";
		loader.SetActive(true);

		MainMapController map = Make("MapController").AddComponent<MainMapController>();
		map.mapMarker = Make("MapMarker").AddComponent<GUITexture>();
		map.uiCamera = ui;
		map.stadiumSelectHud = stadiumHud;
		map.overviewCameraCenter = Make("OverviewCenter");
		map.overviewCameraHolder = Make("OverviewHolder", map.overviewCameraCenter.transform);
		map.overviewCameraHolder.transform.localPosition = new Vector3(0, 0, -15);
		map.missionMarkerButton = Button3D("MissionMarker", new Vector3(0, 40, 200));
		map.timerText = Make("TimerText").AddComponent<TextMesh>();
		map.timerBar = Make("TimerBar").AddComponent<EnergyBar>();
		map.timerBar.indicatorTexture = throttle.indicatorTexture;
		map.cancelTimerButton = Button3D("CancelTimer", new Vector3(0, 8, 10));
		// The timer, its bar, the cancel button and the mission marker start hidden, so Timer()
		// returns null until the controller shows them.
		foreach (Component c in new Component[] { map.timerText, map.timerBar, map.cancelTimerButton, map.missionMarkerButton }) c.gameObject.SetActive(false);
		map.lockedItemManagerPrefab = EngineHost.BuildPrefab(() => new GameObject("Unlocks", typeof(LockedItemManager))).GetComponent<LockedItemManager>();
		map.lockedItemManagerPrefab.lockedItemArray = new LockedItem[0];
	}

	void LoadMap(bool overlays = false)
	{
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMap(overlays); };
		Application.LoadLevel("MapScene");
		// Two frames run after the load so start-up has happened before tests assert on the spawn
		// pose or the target.
		EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void DrivingTheMapPansThenFollowsAndTheButtonsDriveAndResetTheCar()
	{
		RegisterEdition(false);
		RegisterCar();
		LoadMap();
		// For the first second the camera pans with MoveTo, and LookAt on the car, while following
		// and the driving HUD are still off.
		Run(1);
		Assert.False(Following || Find("AccelerateButton"));
		Assert.True(cam.GetComponent<MoveTo>().enabled);
		Assert.Equal(Car.transform, cam.GetComponent<LookAt>().target);
		// By 3.6 s the camera follows, the HUD is up and the pan is over.
		Run(2.6f);
		Assert.True(Following && Find("AccelerateButton") && Find("TiltIndicator"));
		Assert.False(cam.GetComponent<MoveTo>().enabled);

		// Standing still for 5 s grows the reset button and flashes it; driving puts it back.
		GUITexture reset = Find("ResetButton").guiTexture;
		float width = reset.pixelInset.width;
		// The extra 1.6 s brings the time since load to 5.2 s, which is past the 5 s of standing
		// still.
		Run(1.6f);
		Assert.True(Flashing("ResetButton"));
		Assert.Equal(width * 1.5f, reset.pixelInset.width, 3);

		// Holding accelerate fills the throttle bar and reaches a speed of 5 to 12 within a
		// second. The slight steer makes the car turn, and moving restores the reset button.
		Hold(.9f, .2f);
		Input.SetAxis("Horizontal", 0.3f);
		Run(1);
		Assert.Equal(1f, throttle.percentageToDraw);
		Assert.InRange(Ctl.CurrentSpeed, 5, 12);
		Assert.False(Flashing("ResetButton"));
		Assert.Equal(width, reset.pixelInset.width, 3);

		Hold(.9f, .2f, false);
		Axes(0);
		EngineHost.Frame();
		// Holding brake for 2 s drives the car backwards at a speed below -2.
		Hold(.1f, .2f);
		Run(2);
		Assert.True(Ctl.CurrentSpeed < -2);
		Hold(.1f, .2f, false);
		Run(0.1f);
		Assert.True(Car.transform.position.magnitude > 2 && Car.transform.eulerAngles.y > 5);
		// Tapping reset puts the moved, turned car back at the origin with a yaw of 0.
		Tap(At(.9f, .8f));
		Assert.True(Car.transform.position.magnitude < 0.01f && Mathf.Abs(Mathf.DeltaAngle(Car.transform.eulerAngles.y, 0)) < 0.1f);

		// Holding Escape leaves for GarageScene within 1.2 s.
		Input.SetKey(KeyCode.Escape, true);
		Run(1.2f);
		Assert.Equal("GarageScene", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void AnalogThrottleFollowsTheFingerAndTiltAndIdleCreepShapeTheInput()
	{
		RegisterCar(true);
		LoadMap();
		Run(3.6f);
		GUITexture accelerate = Find("AccelerateButton").guiTexture;
		// With the analog option, the accelerate button swaps in the analog texture.
		Assert.Same(Resources.Load("AnalogAccelerateButtonTexture"), accelerate.texture);
		Rect r = accelerate.GetScreenRect();
		// Each pair is a press height as a fraction of the button's height and the throttle
		// expected: .5 gives .5/.75, .95 is capped at 1, and .1 gives 1/3.
		foreach (float[] press in new[] { new[] { .5f, .5f / .75f }, new[] { .95f, 1 }, new[] { .1f, 1 / 3f } })
		{
			Input.mousePosition = new Vector3(r.center.x, r.y + r.height * press[0]);
			Input.SetMouseButton(0, true);
			EngineHost.Frame();
			Assert.Equal(press[1], throttle.percentageToDraw, 3);
		}
		Assert.True(throttle.gameObject.activeSelf);
		// The throttle bar is placed at the button's x, measured through the UI camera.
		Assert.Equal(r.center.x, Find("UI Camera").camera.WorldToScreenPoint(throttle.transform.position).x, 1);
		Input.SetMouseButton(0, false);

		// Tilt is scaled by 10, squared under 1.5 or amplified over it, and replaces the keyboard axis.
		Input.SetAxis("Horizontal", -0.5f);
		foreach (float[] tilt in new[] { new[] { .1f, 2 }, new[] { -.1f, -2 }, new[] { .3f, 20.25f }, new[] { 0, -22.5f } })
		{
			Input.acceleration = new Vector3(tilt[0], 0, 0);
			Run(0.1f);
			Assert.Equal(tilt[1], Ctl.CurrentSteerAngle, 2);
		}
		// Steering from a standstill with no throttle creeps forwards, but only up to walking pace.
		Run(2);
		Assert.InRange(Ctl.CurrentSpeed, 0.8f, 1.6f);
		NoErrors();
	}

	[Fact]
	public void HornLightsAndSirensActOnTheCarAndTurboJumpAndStuntOpenAFlashWindow()
	{
		RegisterCar();
		LoadMap();
		// A nonzero offset lets the test see the stunt clear it and then restore it.
		cam.GetComponent<CameraFollowSmooth>().lookAtOffset = Vector3.up;
		Run(3.6f);
		Light headlight = Car.transform.Find("Headlight").light;
		SirenContainer sirens = Car.GetComponentInChildren<SirenContainer>();
		Light a = sirens.sirenLights[0].light, b = sirens.sirenLights[1].light;
		Assert.False(headlight.enabled || sirens.enabled);
		// Taps horn, lights and siren in turn.
		Tap(At(.1f, .8f));
		Tap(At(.2f, .8f));
		Tap(At(.3f, .8f));
		Assert.True(Car.audio.isPlaying && headlight.enabled && sirens.enabled);
		// The siren lights alternate, so exactly one is on at each half-second check.
		for (int i = 0; i < 2; i++)
		{
			Run(0.5f);
			Assert.NotEqual(a.enabled, b.enabled);
		}
		// A second siren tap turns the sirens off along with both of their lights.
		Tap(At(.3f, .8f));
		Assert.False(sirens.enabled || a.enabled || b.enabled);

		// The turbo tap starts the turbo and the fire particles, hides the drive, brake, jump and
		// stunt buttons, and flashes the turbo button.
		Tap(At(.75f, .45f));
		Assert.True(Ctl.isTurboing && Car.transform.Find("Fire(Clone)").particleSystem.isPlaying);
		Assert.False(Find("AccelerateButton") || Find("BrakeButton") || Find("JumpButton") || Find("StuntButton"));
		Assert.True(Flashing("TurboButton"));
		// While the window is open the flashing button and the lights are shown but do nothing.
		Run(2.5f);
		Tap(At(.75f, .45f));
		Tap(At(.2f, .8f));
		Assert.False(Ctl.isTurboing);
		Assert.True(headlight.enabled);
		// About 4.1 s after the turbo tap the window has closed and the drive buttons are back.
		Run(1.6f);
		Assert.False(Flashing("TurboButton"));
		Assert.True(Find("AccelerateButton") && Find("StuntButton"));

		// The stunt launches the car upward and zeroes the camera's look-at offset. Within 4.1 s
		// the car lands upright and the offset returns.
		Tap(At(.75f, .2f));
		Assert.True(Ctl.isDoingStunt && Ctl.rigidbody.velocity.y > 0 && Flashing("StuntButton"));
		Assert.Equal(Vector3.zero, cam.GetComponent<CameraFollowSmooth>().lookAtOffset);
		Run(4.1f);
		Assert.Equal(Vector3.up, cam.GetComponent<CameraFollowSmooth>().lookAtOffset);
		Assert.True(Car.transform.up.y > 0.99f);
		Tap(At(.6f, .2f));
		Assert.True(Ctl.rigidbody.velocity.y > 0 && Flashing("JumpButton"));
		NoErrors();
	}

	[Fact]
	public void TheCarsOwnPartsWorkWhileItDrives()
	{
		RegisterCar();
		LoadMap();
		Run(3.6f);
		Transform guard = Car.transform.Find("Mudguard"), spring = Car.transform.Find("Spring"), wheel = Car.transform.Find("Wheel0/Model");
		Renderer brakeLight = Car.transform.Find("BrakeLight").renderer;
		// The spring's resting height, for the jump check below.
		float rest = spring.localPosition.y;
		// At full throttle and full right for a second, the brake light is off, the mudguard is
		// yawed 45 degrees, and it stays at its offset from the wheel model.
		Axes(1, 1);
		Run(1);
		Assert.False(brakeLight.enabled);
		Assert.Equal(45, guard.localEulerAngles.y, 1);
		Assert.True((guard.position - wheel.position - new Vector3(-1, 0.5f, 1.4f)).magnitude < 0.01f);
		// Reversing the throttle while moving forward lights the brake light.
		Axes(-1, 1);
		Run(0.2f);
		Assert.True(brakeLight.enabled);
		Axes(0);
		Run(2);

		// A jump compresses the spring to 0.2 below rest within 0.2 s, and it settles back within
		// 2 s.
		Tap(At(.6f, .2f));
		Run(0.2f);
		Assert.Equal(rest - 0.2f, spring.localPosition.y, 2);
		Run(2);
		Assert.Equal(rest, spring.localPosition.y, 2);

		// A skid trail left behind fades away; a car on its roof rights itself after 3 s.
		GameObject skid = Car.GetComponentInChildren<SkidTrail>().gameObject;
		// Unparenting leaves the trail behind to fade out on its own. A destroyed object converts
		// to false, which the assert below relies on.
		skid.transform.parent = null;
		Car.transform.position += Vector3.up * 2;
		// The car is lifted and turned onto its roof.
		Car.transform.eulerAngles = new Vector3(0, 0, 180);
		Run(2);
		Assert.False(skid);
		// Still upside down after 2 s, upright by 4 s.
		Assert.True(Car.transform.up.y < -0.9f);
		Run(2);
		Assert.True(Car.transform.up.y > 0.9f);
		NoErrors();
	}

	[Fact]
	public void DrivingIntoAPortalSavesItShowsTheOverviewAndFadesToItsScene()
	{
		RegisterEdition(false);
		RegisterCar();
		LoadMap();
		Run(3.6f);
		Axes(1);
		// Driving forward reaches WashPortal, which is saved under "LastPortalUsed" plus the level
		// name.
		RunUntil(() => PlayerPrefs.GetString("LastPortalUsedMapScene") == "WashPortal");
		Axes(0);
		// In the overview, following stops and LookAt aims at the portal while MapScene is still
		// loaded. CarWashScene is loaded by about 4.1 s after entry.
		Run(2.9f);
		Assert.False(Following);
		Assert.Equal(Find("WashPortal").transform, cam.GetComponent<LookAt>().target);
		Assert.Equal("MapScene", Application.loadedLevelName);
		Run(1.2f);
		Assert.Equal("CarWashScene", Application.loadedLevelName);

		// Back on the map the car starts at the portal's return pose.
		LoadMap();
		Assert.Equal(new Vector3(0, 0, 110), Car.transform.position);
		Assert.Equal(180, Car.transform.eulerAngles.y, 2);
		NoErrors();
	}

	[Fact]
	public void ASavedMapLocationOrPortalBringsTheCarBackThere()
	{
		RegisterCar();
		LoadMap();
		Axes(1, 0.5f);
		Run(2);
		Vector3 position = Car.transform.position, eulers = Car.transform.eulerAngles;
		// This is saved after 2 s of curved driving, so the pose it restores is away from the
		// origin.
		MainMapController.SetStartFromLastLocation();
		Axes(0);
		// The next load restores the pose and clears UseLastMapLocation, so the load after that
		// starts at the origin again.
		LoadMap();
		Assert.True((Car.transform.position - position).magnitude < 0.001f && Mathf.Abs(Mathf.DeltaAngle(Car.transform.eulerAngles.y, eulers.y)) < 0.01f);
		Assert.Equal(0, PlayerPrefs.GetInt("UseLastMapLocation"));
		LoadMap();
		Assert.Equal(Vector3.zero, Car.transform.position);
		// Saving a portal for MapScene makes the next load start at its return pose.
		MapPortal.SavePortalForLevel("WashPortal", "MapScene");
		LoadMap();
		Assert.Equal(new Vector3(0, 0, 110), Car.transform.position);
		NoErrors();
	}

	[Fact]
	public void TheMapPicksTheTargetInTurnOrTheNamedOneAndAMarkerTapRetargets()
	{
		RegisterCar();
		// With no named target, successive loads cycle Garage, Wash, Stadium and back to Garage.
		// The target's marker is scaled to 1.5 and the other two to 1.
		foreach (string portal in new[] { "GaragePortal", "WashPortal", "StadiumPortal", "GaragePortal" })
		{
			LoadMap();
			Assert.Equal(portal, Target().name);
			Assert.Equal(1.5f, Marker(portal).localScale.x);
			Assert.Equal(2, Object.FindObjectsOfType<MapPortal>().Count(p => p.markerButton.transform.localScale.x == 1));
		}
		// A named target is used once and then the preference is cleared.
		PlayerPrefs.SetString("NextTargetPortal", "StadiumPortal");
		LoadMap();
		Assert.Equal("StadiumPortal", Target().name);
		Assert.Equal("", PlayerPrefs.GetString("NextTargetPortal"));
		Assert.Null(Timer());
		Run(3.6f);
		// Tapping another portal's marker retargets the map to it and shrinks the old target's
		// marker back to 1.
		Tap(Marker("WashPortal").gameObject);
		Assert.Equal("WashPortal", Target().name);
		Assert.Equal(1, Marker("StadiumPortal").localScale.x);
		NoErrors();

		// An unknown name logs an error and leaves no active MapMarker.
		PlayerPrefs.SetString("NextTargetPortal", "Nowhere");
		LoadMap();
		Assert.Contains("Error: InitializeLocationFromLastPortalUsed: targetPortal not found: Nowhere", Debug.logs);
		Assert.False(Find("MapMarker"));
	}

	[Fact]
	public void AnUnattendedTargetStartsATimerThatCanBeCancelledOrSendsTheCarThroughThePortal()
	{
		RegisterEdition(false);
		RegisterCar();
		LoadMap();
		// The fixed step matches the 0.1 s frames the Run calls below use.
		Time.fixedDeltaTime = 0.1f;
		// Left alone, the timer shows after about 60 s at 0:59, along with its bar, the cancel
		// button and the mission marker. The portal markers are hidden meanwhile.
		Run(59, 0.1f);
		Assert.Null(Timer());
		Run(1.5f, 0.1f);
		Assert.Equal("0:59", Timer());
		Assert.True(Find("TimerBar") && Find("CancelTimer") && Find("MissionMarker"));
		Assert.False(Find("GaragePortalMarker") || Find("WashPortalMarker"));

		// Cancelling picks the next target and stops the timer; the new target is left alone too.
		Tap(Find("CancelTimer"));
		Assert.Null(Timer());
		Assert.False(Find("CancelTimer") || Find("MissionMarker"));
		Assert.Equal("WashPortal", Target().name);
		// The new target gets the same grace period: no timer and an unmoved car after 59.7 s,
		// then the timer a second later.
		Run(59.7f, 0.1f);
		Assert.Null(Timer());
		Assert.True(Car.transform.position.magnitude < 0.1f);
		Run(1, 0.1f);
		Assert.Equal("0:59", Timer());

		// When the countdown runs out, the car is moved to the wash portal's position, the portal
		// is saved and the timer controls hide.
		Run(60, 0.1f);
		Assert.Equal(new Vector3(0, 0, 120), Car.transform.position);
		Assert.Equal("WashPortal", MapPortal.lastSavedPortalForThisLevel);
		Assert.False(Find("TimerBar") || Find("CancelTimer"));
		// The car is sent once: it drives off while the scene fades.
		Axes(1);
		Run(1, 0.1f);
		Assert.True(Car.transform.position.x > 1);
		// CarWashScene loads about 4.1 s after the car is sent.
		Run(3.1f, 0.1f);
		Assert.Equal("CarWashScene", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void TheIntroOverlayHoldsTheMapAndItsMissionTimerUntilGo()
	{
		RegisterCar();
		// These mission settings are WashPortal, a 30 s limit and the mission flag.
		PlayerPrefs.SetString("NextTargetPortal", "WashPortal");
		PlayerPrefs.SetFloat("NextTargetPortalTimeLimit", 30);
		PlayerPrefs.SetInt("NextTargetPortalIsMission", 1);
		LoadMap(true);
		Transform intro = Find("LevelIntroOverlay").transform;
		// The intro sequence is running, while the win and lose overlays are hidden.
		Assert.True(GameOverlayManager.isIntroSequenceRunning);
		Assert.False(Find("LevelWinOverlay") || Find("LevelLoseOverlay"));

		// The title and objective are shown; the character takes the place of the one in the overlay.
		Texture highlight = new Texture2D(4, 4);
		GameObject character = Make("Nurse");
		GameOverlayManager.SetIntroOverlayAttributes("Rush hour", "", highlight, character);
		// The second call sets the objective. Passing no texture or character leaves the first
		// call's highlight and character in place.
		GameOverlayManager.SetIntroOverlayAttributes("Rush hour", "Go!");
		Assert.Equal("Rush hour Go!", intro.Find("IntroTitleText").guiText.text + " " + intro.Find("LevelObjectiveText").guiText.text);
		Assert.Same(highlight, intro.Find("HighlightQuad").renderer.material.mainTexture);
		// After 5 s the character, renamed DialogCharacter, is the overlay's only child by that
		// name and sits at the placeholder's position.
		Run(5);
		Assert.Equal(new Vector3(3, 2, 1), intro.GetComponentsInChildren<Transform>().Single(c => c.name == "DialogCharacter").position);
		Assert.Same(character.transform, intro.Find("DialogCharacter"));

		// Before Go, the driving HUD and mission marker are hidden, and the timer is shown with
		// empty text.
		Assert.False(Find("AccelerateButton") || Find("TiltIndicator") || Find("MissionMarker"));
		Assert.Equal("", Timer());
		// Tapping Go hides the intro within 0.6 s and sends it back to y 18. It starts the 30 s
		// limit, hides the wash marker and shows the mission marker, but the camera does not
		// follow yet.
		Tap(At(.5f, .3f));
		Run(0.6f);
		Assert.False(intro.gameObject.activeSelf || GameOverlayManager.isSequenceRunning || Find("WashPortalMarker"));
		Assert.Equal(new Vector3(0, 18, 0), intro.GetComponent<MoveTo>().targetPosition);
		Assert.Equal("0:29", Timer());
		Assert.True(Find("MissionMarker") && !Following);
		Run(3.5f);
		// 3.5 s later the driving HUD is up and the camera follows.
		Assert.True(Find("AccelerateButton") && Following);

		// Joystick button 0 hides the intro too.
		LoadMap(true);
		Input.SetKey(KeyCode.JoystickButton0, true);
		Run(0.6f);
		Assert.False(GameOverlayManager.isSequenceRunning || Find("LevelIntroOverlay"));
		NoErrors();
	}

	[Fact]
	public void WinAndLoseSequencesShowTheirTextAndAwardForFourSecondsThenLeave()
	{
		RegisterCar();
		LoadMap(true);
		GameOverlayManager overlays = Object.FindObjectOfType<GameOverlayManager>();
		GameObject win = GameOverlayManager.winOverlay, lose = GameOverlayManager.loseOverlay;
		// Only the award matching min(award, 3) shows: 2 gives Award2, 5 gives Award3, 1 gives
		// Award1, and 0 gives none.
		foreach (int award in new[] { 2, 5, 1, 0 })
		{
			overlays.StartCoroutine(GameOverlayManager.DoWinSequence("Well done", award));
			Assert.Equal("Well done", win.transform.Find("WinText").guiText.text);
			for (int level = 1; level <= 3; level++)
				Assert.Equal(level == Mathf.Min(award, 3), win.transform.Find("Award" + level).gameObject.activeSelf);
			// Each sequence is still running at 3.9 s and over by 4.6 s.
			Run(3.9f);
			Assert.True(win.activeSelf && GameOverlayManager.isSequenceRunning);
			Run(0.7f);
			Assert.False(win.activeSelf || GameOverlayManager.isSequenceRunning);
		}
		overlays.StartCoroutine(GameOverlayManager.DoLoseSequence("Out of time"));
		Assert.Equal("Out of time", lose.transform.Find("LoseText").guiText.text);
		Run(3.9f);
		Assert.True(lose.activeSelf && GameOverlayManager.isSequenceRunning);
		Run(0.7f);
		Assert.False(lose.activeSelf || GameOverlayManager.isSequenceRunning);
		NoErrors();
	}

	[Fact]
	public void AStadiumPortalHoldsTheCarAndItsButtonsPickStuntOrRace()
	{
		RegisterEdition(false);
		RegisterCar();
		// Each case reloads the map, reverses into StadiumPortal at z -30, and taps one pick.
		foreach (string[] pick in new[] { new[] { "Stunt2", "StadiumStuntScene" }, new[] { "Track1", "StadiumRaceScene" } })
		{
			LoadMap();
			Run(3.6f);
			Axes(-1);
			RunUntil(() => stadiumHud.activeSelf);
			Run(1);
			// The car is held at a stop and the portal is saved. The driving HUD hides, and the
			// scene stays loaded until a pick is made.
			Assert.True(Ctl.holdAtStop && Ctl.rigidbody.velocity.magnitude < 0.5f);
			Assert.Equal("StadiumPortal", MapPortal.lastSavedPortalForThisLevel);
			Assert.False(Find("AccelerateButton") || Find("TiltIndicator"));
			Axes(0);
			Assert.Equal("MapScene", Application.loadedLevelName);
			Transform button = stadiumHud.transform.Find(pick[0]);
			// The button's position holds its viewport point, which At turns into the screen point
			// to tap.
			Tap(At(button.position.x, button.position.y));
			Run(1.2f);
			Assert.Equal(pick[1], Application.loadedLevelName);
		}
		NoErrors();
	}
}
