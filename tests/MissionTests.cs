/*
 * Tests that play the emergency mission through a simulated engine host. The constructor registers
 * the car and patient prefabs and a scene builder, so each Application.LoadLevel rebuilds a
 * hand-made scene chosen by level name. Helpers move the car, tap screen fractions, click buttons
 * by message and advance simulated time, while the tests read PlayerPrefs and the static
 * GameProperties and Character state to follow the mission across scene loads. The fields are
 * reassigned whenever their scene is built, so they always point at the latest loaded copy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The emergency mission: the call on the town map, the pickup, the rush to hospital and the check-in.</summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// Set by BuildMap on every map load, so after returning to the map they refer to the new
	/// objects, not the earlier ones.
	/// </summary>
	HospitalMissionPortal mission;
	MapPortal hospital;
	MainMapController map;
	/// <summary>
	/// Set by BuildPickup; null until the pickup scene has been built at least once.
	/// </summary>
	GameObject cloth, dot;

	public MissionTests()
	{
		RegisterEdition(false);
		GameObject car = CarPrefab("Car");
		// The car prefab is tagged Player and given a Sirens child, so SirensOn can find its
		// SirenContainer with GetComponentInChildren.
		EngineHost.BuildPrefab(() =>
		{
			car.tag = "Player";
			Make("Sirens", car.transform).AddComponent<SirenContainer>().sirenLights = new GameObject[0];
			return car;
		});
		// The key matches CarLoader's resourcesPath plus defaultPrefabName as set in BuildMap
		// ("RaceCars/" + "Car").
		EngineHost.RegisterResource("RaceCars/Car", car);
		// "Boy" and "Girl" are the values the tests expect GameProperties.characterName to take.
		EngineHost.RegisterResource("Boy", Patient("Boy"));
		EngineHost.RegisterResource("Girl", Patient("Girl"));
		// Any level name other than the three checked falls through to BuildTreatment, so
		// FeverScene, XrayScene and ProcedureScene all get the same layout.
		EngineHost.SceneBuilder = level =>
		{
			if (level == "MapScene") BuildMap();
			else if (level == "PickupScene") BuildPickup();
			else if (level == "CheckinScene") BuildCheckin();
			else BuildTreatment();
		};
	}

	static GameObject Car { get { return CarLoader.playerGameObject; } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// GameObject.Find only sees active objects, so clicking a hidden button throws a
	/// NullReferenceException instead of sending OnClick.
	/// </summary>
	static void Click(string name) { Find(name).SendMessage("OnClick"); }
	/// <summary>
	/// Screen fractions to pixels: on an 800x600 screen At(.4f, .5f) gives (320, 300), the spot of
	/// the Continue button built in BuildMap.
	/// </summary>
	static Vector3 At(float x, float y) { return new Vector3(x * Screen.width, y * Screen.height); }
	static bool SirensOn { get { return Car.GetComponentInChildren<SirenContainer>().enabled; } }
	static Texture Look(string part) { return Character.instance.transform.FindChild(part).renderer.material.mainTexture; }

	/// <summary>
	/// Two frames at 60 fps give the new scene time to build and run its first update before the
	/// test inspects it.
	/// </summary>
	static void Load(string level) { Application.LoadLevel(level); EngineHost.Run(2 / 60f); }

	static void RunUntilLoaded(string level)
	{
		// 1.2 seconds covers the scene transition; the log check then fails the test on any logged
		// exception or error, even when the level did load.
		EngineHost.Run(1.2f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
		EngineHost.Frame();
	}

	static Button2D Hud(string name, float x, float y, Transform parent = null) { return ScreenButton(name, x, y, 60, parent, true); }

	static ButtonIn3D Marker(string name, Texture texture)
	{
		// Called with a null texture for the map's own markers; only portal markers get a real
		// texture.
		GameObject go = Make(name);
		go.AddComponent<MeshRenderer>().material.mainTexture = texture;
		Make("Arrow", go.transform);
		return go.AddComponent<ButtonIn3D>();
	}

	/// <summary>
	/// A trigger cube of side size centred on position, e.g. size 6 at the origin spans -3 to 3 on
	/// each axis.
	/// </summary>
	static GameObject Trigger(string name, Vector3 position, float size)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * size;
		return go;
	}

	static Transform Spot(float x, float z) { Transform t = Make("Spot").transform; t.position = new Vector3(x, 0, z); return t; }

	/// <summary>
	/// The marker is named name + "Marker", which is how the return-trip test checks that portal
	/// markers are hidden.
	/// </summary>
	static MapPortal Portal(string name, Vector3 position, GameObject activation = null)
	{
		GameObject go = Trigger(name, position, 6);
		// The Return child sits 10 units behind the portal on z.
		Make("Return", go.transform).transform.position = position + new Vector3(0, 0, -10);
		MapPortal portal = go.AddComponent<MapPortal>();
		portal.activationObject = activation;
		// The hospital portal gets the inactive mission call as its activation object.
		portal.markerButton = Marker(name + "Marker", new Texture2D(4, 4));
		return portal;
	}

	/// <summary>The patient that check-in and the treatments load: body parts and a set of textures for each.</summary>
	static GameObject Patient(string name)
	{
		return EngineHost.BuildPrefab(() =>
		{
			GameObject p = new GameObject(name);
			Character c = p.AddComponent<Character>();
			GameObject[] parts = new[] { "Body", "Dress", "Hair", "Eye" }.Select(n => Make(n, p.transform)).ToArray();
			foreach (GameObject part in parts) part.AddComponent<MeshRenderer>();
			// Three textures per part, named patient + part + index, e.g. "BoyHair2", so a test
			// can tell which set a chosen texture came from.
			Texture2D[][] sets = parts.Select(part => Enumerable.Range(0, 3).Select(i => new Texture2D(2, 2) { name = name + part.name + i }).ToArray()).ToArray();
			// The assignments follow the order of the parts array: index 0 body, 1 dress, 2 hair,
			// 3 eye.
			c.body_ = parts[0]; c.dress_ = parts[1]; c.hair_ = parts[2]; c.eye_ = parts[3];
			c.body = sets[0]; c.dress = sets[1]; c.hair = sets[2]; c.eye = sets[3];
			c.dirtPatches = Make("Dirt", p.transform);
			return p;
		});
	}

	static GameObject Off(string name, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		// Inactive objects are invisible to Find until the game shows them, which the tests use to
		// check visibility.
		go.SetActive(false);
		return go;
	}

	/// <summary>The town map with the garage and hospital portals; the hospital portal turns the mission on.</summary>
	void BuildMap()
	{
		Floor();
		GameObject cam = MainCamera().gameObject;
		cam.AddComponent<CameraFollowSmooth>();
		cam.AddComponent<MoveTo>().enabled = false;
		cam.AddComponent<LookAt>().enabled = false;
		Hud("HornButton", .1f, .9f);
		Hud("ResetButton", .9f, .9f);
		Make("TiltIndicator").AddComponent<MeshRenderer>();
		Make("GameWinParticles");

		// The call trigger starts inactive and far from the portals; it becomes active through the
		// hospital portal and is then moved to a fever or accident spot.
		GameObject call = Trigger("HospitalMission", new Vector3(0, 0, -100), 4);
		call.SetActive(false);
		HospitalMissionPortal m = mission = call.AddComponent<HospitalMissionPortal>();
		// Fever calls go to (0,40) and then (40,40); the cancel test shows a cancelled call still
		// moves the next call on to the second spot.
		m.feverLocations = new[] { Spot(0, 40), Spot(40, 40) };
		m.feverEvents = new[] { "is very sick!", "has a fever!" };
		m.accidentLocations = new[] { Spot(-40, 40), Spot(-40, 80) };
		m.accidentEvents = new[] { "has been in an accident!", "fell off a bike!" };
		// Each accident location is paired with an object set; the second full mission expects
		// CrashCars moved to (-40,0,40) and Bike left hidden.
		m.accidentObjectSets = new[] { Off("CrashCars"), Off("Bike") };
		m.boyPrefab = EngineHost.BuildPrefab(() => new GameObject("BoyPatient"));
		m.girlPrefab = EngineHost.BuildPrefab(() => new GameObject("GirlPatient"));
		m.alertMarker = new Texture2D(4, 4);
		m.nurseOverlay = Off("NurseOverlay");
		Make("NurseText", m.nurseOverlay.transform).AddComponent<GUIText>();
		m.missionOverlay = Off("MissionOverlay");
		m.missionOverlay.AddComponent<MoveTo>();
		// Continue at (.4,.5) and Cancel at (.6,.5) are the positions Accept and the cancel test
		// tap.
		Hud("ContinueButton", .4f, .5f, m.missionOverlay.transform);
		Hud("CancelButton", .6f, .5f, m.missionOverlay.transform);
		m.missionStartCameraLocation = Make("MissionCamera").transform;
		m.overviewContinueButton = Hud("OverviewContinue", .5f, .3f);
		// The same hidden timer text and bar are handed to the map controller below, so mission
		// and map show one countdown.
		m.timerText = Off("TimerText").AddComponent<TextMesh>();
		m.timeBar = Off("TimerBar").AddComponent<EnergyBar>();
		m.timeBar.indicatorTexture = new Texture2D(100, 20);
		Portal("GaragePortal", new Vector3(0, 0, -60));
		hospital = Portal("HospitalPortal", Vector3.zero, call);

		// Fields are set while the loader is inactive, because Unity does not run Awake on an
		// added component until its object becomes active.
		GameObject loader = Off("CarLoader");
		CarLoader carLoader = loader.AddComponent<CarLoader>();
		carLoader.resourcesPath = "RaceCars/";
		carLoader.defaultPrefabName = "Car";
		loader.SetActive(true);
		map = Make("MapController").AddComponent<MainMapController>();
		map.timerText = m.timerText;
		map.timerBar = m.timeBar;
		map.cancelTimerButton = Marker("CancelTimer", null);
		map.cancelTimerButton.gameObject.SetActive(false);
		map.mapMarker = Make("MapMarker").AddComponent<GUITexture>();
		map.uiCamera = Make("UI Camera").AddComponent<Camera>();
		map.overviewCameraCenter = Make("OverviewCenter");
		map.overviewCameraHolder = Make("OverviewHolder");
		map.missionMarkerButton = Marker("MissionMarker", null);
		map.lockedItemManagerPrefab = EngineHost.BuildPrefab(() => new GameObject("Unlocks", typeof(LockedItemManager))).GetComponent<LockedItemManager>();
		map.lockedItemManagerPrefab.lockedItemArray = new LockedItem[0];
	}

	/// <summary>The pickup: a cloth to pull over the patient, its hint dot, and the GO, cross and Next buttons.</summary>
	void BuildPickup()
	{
		MainCamera().transform.position = new Vector3(0, 0, -10);
		PickupManager pickup = Make("PickupManager").AddComponent<PickupManager>();
		foreach (string b in new[] { "GO", "CROSS_BUTTON", "NEXT_LEVEL" }) Make(b).AddComponent<PickupClickHandler>();
		// The cross button must be found before it is hidden, since Find cannot reach it
		// afterwards.
		pickup.crossButton = Find("CROSS_BUTTON");
		pickup.crossButton.SetActive(false);
		dot = Make("Dot");
		DotScript hint = dot.AddComponent<DotScript>();
		hint.startPoint = hint.endPoint = Make("DotPath").transform;
		cloth = Make("Cloth");
		cloth.transform.position = new Vector3(0, 3, 0);
		cloth.AddComponent<BoxCollider>();
		// A kinematic rigidbody on the cloth lets it raise trigger events with ClothEnd, which has
		// only a collider.
		cloth.AddComponent<Rigidbody>().isKinematic = true;
		ClothScript script = cloth.AddComponent<ClothScript>();
		script.forwardButton = Find("GO");
		script.dot = dot;
		// The end trigger sits at y -3, six units below the cloth's start at y 3.
		script.dotEndPoint = Trigger("ClothEnd", new Vector3(0, -3, 0), 1).transform;
	}

	/// <summary>The check-in: the patient loaded under Patient, the light screen with its animation, and LIGHT and NEXT.</summary>
	void BuildCheckin()
	{
		MainCamera();
		GameObject next = Make("NEXT"), light = Make("LIGHT"), screen = Off("LightScreen");
		next.AddComponent<CheckinClickHandler>();
		light.AddComponent<DownStateLevel>();
		// The light screen and the check-in manager share the NEXT button, which the light test
		// expects to be hidden while the screen is up.
		screen.AddComponent<LightScreenScript>().nextButton = next;
		Make("LightAnimation", screen.transform).AddComponent<LightAnimation>();
		GameObject managers = Make("Managers");
		managers.AddComponent<CheckinManager>().nextButton = next;
		ProcedureManager procedure = managers.AddComponent<ProcedureManager>();
		procedure.lightSc = screen;
		procedure.lightBT = light;
		Loader();
	}

	/// <summary>A treatment or X-ray scene as far as this mission reaches it: GO, Next, the X-ray, the checkout and the patient.</summary>
	void BuildTreatment()
	{
		MainCamera();
		// Here GO and NEXT_LEVEL carry DownStateLevel instead of the pickup's click handler.
		foreach (string b in new[] { "GO", "NEXT_LEVEL" }) Make(b).AddComponent<DownStateLevel>();
		ProcedureManager procedure = Make("ProcedureManager").AddComponent<ProcedureManager>();
		// XraySc starts shown and checkoutSc hidden; the tests read which one is visible after
		// loading XrayScene to tell whether the X-ray was skipped.
		procedure.XraySc = Make("XraySc");
		procedure.checkoutSc = Off("CheckoutSc");
		procedure.TrayElements = Make("Tray");
		Loader();
	}

	static void Loader()
	{
		GameObject loader = Make("CharacterLoader");
		// The check-in test expects the loaded patient parented under this Patient object.
		loader.AddComponent<CharacterLoaderScript>().sceneObject = Make("Patient");
	}

	// The car drives into the hospital portal once the map's opening pan is over.
	void Call()
	{
		EngineHost.Run(4);
		Car.transform.position = hospital.transform.position;
		// After these two frames the first test already finds the call overlay shown and the
		// patient placed.
		EngineHost.Frame();
		EngineHost.Frame();
	}

	// Continue on the call, then Continue on the overview.
	void Accept()
	{
		Tap(At(.4f, .5f));
		// Between the two taps the nurse overlay is up; it is gone after the overview Continue.
		EngineHost.Run(2.1f);
		Tap(At(.5f, .3f));
	}

	// A called patient to check-in: reached, picked up, leaving the pickup by exit, rushed to hospital.
	void ToCheckin(string exit)
	{
		Accept();
		Car.transform.position = mission.transform.position;
		EngineHost.Run(3);
		// The 3 seconds plus RunUntilLoaded's 1.2 cover the return flag, which the return-trip
		// test sees change between 2.9 and 3.1 seconds after arrival.
		RunUntilLoaded("PickupScene");
		// The exit is GO or NEXT_LEVEL; either one leaves the pickup for the map.
		Click(exit);
		RunUntilLoaded("MapScene");
		Car.transform.position = hospital.transform.position;
		EngineHost.Run(3);
		RunUntilLoaded("CheckinScene");
	}

	[Fact]
	public void TheCallPlacesThePatientAndTheRushToItLoadsThePickup()
	{
		Load("MapScene");
		Call();
		GameObject patient = Find("BoyPatient(Clone)") ?? Find("GirlPatient(Clone)");
		bool isBoy = patient.name.StartsWith("Boy");
		Assert.Equal(new Vector3(0, 0, 40), patient.transform.position);
		Assert.Equal(patient.transform.position, mission.transform.position);
		Assert.True(mission.missionOverlay.activeSelf && !Find("HornButton") && !SirensOn);
		// The nurse text is split into trimmed non-empty lines; each must fit in 25 characters,
		// and their join must match the fever wording with a pronoun that agrees with the spawned
		// patient.
		string[] lines = mission.nurseOverlay.transform.FindChild("NurseText").guiText.text.Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
		Assert.True(lines.Length > 1 && lines.All(l => l.Length <= 25));
		Assert.Matches(@"^(Little|Oh No!|Ouch!) [A-Z][a-z]+ is very sick! .*\b" + (isBoy ? "him" : "her") + @"\b.*!$", string.Join(" ", lines));

		Tap(At(.4f, .5f));
		// The index already points at the next fever spot, 1 after using spot 0.
		Assert.Equal(1, PlayerPrefs.GetInt("FeverIndex"));
		Assert.False(hospital.gameObject.activeSelf || Find("GaragePortal") || Find("OverviewContinue"));
		Assert.True(mission.nurseOverlay.activeSelf && Find("MissionMarker"));
		Assert.Same(mission.alertMarker, map.mapMarker.texture);
		EngineHost.Run(2.1f);
		Tap(At(.5f, .3f));
		Assert.True(SirensOn && Find("HornButton") && Find("TimerBar") && !mission.nurseOverlay.activeSelf);
		// The countdown from the 60-second limit shows 0:59 right after the overview closes.
		Assert.Equal("0:59", mission.timerText.text);

		Input.SetAxis("Vertical", 1);
		EngineHost.Run(4);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		Vector3 stop = Car.transform.position;
		// Driving forward stops the car short of the patient at z 40, and IsMissionReturning stays
		// 0 until the pickup is under way.
		Assert.InRange(stop.z, 30, 40);
		EngineHost.Run(3);
		Assert.Equal(isBoy ? "Boy" : "Girl", GameProperties.characterName);
		Assert.Equal("Fever", GameProperties.currentProcedure);
		Assert.Equal(stop, AltaNix.Utilities.PlayerPrefsGetVector3("LastMapPosition"));
		Assert.Equal("HospitalPortal", PlayerPrefs.GetString("NextTargetPortal"));
		Assert.Equal(60f, PlayerPrefs.GetFloat("NextTargetPortalTimeLimit"));
		// The product is 1 only when both flags are 1.
		Assert.Equal(1, PlayerPrefs.GetInt("NextTargetPortalIsMission") * PlayerPrefs.GetInt("IsMissionReturning"));
		RunUntilLoaded("PickupScene");
	}

	[Fact]
	public void PullingTheClothOverThePatientBringsTheCrossThatReturnsToTheMap()
	{
		Load("PickupScene");
		Vector3 from = Camera.main.WorldToScreenPoint(cloth.transform.position);
		Input.mousePosition = from;
		// Pressing on the cloth's screen point shows the hint dot; dragging 40 pixels down and
		// releasing hides the dot and the GO button.
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.True(dot.activeSelf);
		Input.mousePosition = from + new Vector3(0, -40, 0);
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
		EngineHost.Frame();
		Assert.False(dot.activeSelf || Find("GO"));

		EngineHost.Run(3);
		Assert.InRange(cloth.transform.position.y, -2, 2);
		EngineHost.Run(2);
		// The cross is still absent at 5 seconds and is clickable after 6.
		Assert.Null(Find("CROSS_BUTTON"));
		EngineHost.Run(1);
		Assert.True(ClothScript.instance.isClothDragged);
		// Set beforehand so the click can be seen to clear it.
		MapManager.isForward = true;
		Click("CROSS_BUTTON");
		Assert.False(MapManager.isForward || Find("CROSS_BUTTON"));
		RunUntilLoaded("MapScene");
	}

	[Fact]
	public void BackOnTheMapTheTimedRushIntoTheHospitalCountsTheMissionAndLoadsCheckin()
	{
		// What the call saved before the pickup.
		AltaNix.Utilities.PlayerPrefsSetVector3("LastMapPosition", new Vector3(5, 0, 38));
		PlayerPrefs.SetInt("UseLastMapLocation", 1);
		PlayerPrefs.SetString("NextTargetPortal", "HospitalPortal");
		PlayerPrefs.SetFloat("NextTargetPortalTimeLimit", 60);
		PlayerPrefs.SetInt("NextTargetPortalIsMission", 1);
		PlayerPrefs.SetInt("IsMissionReturning", 1);
		Load("MapScene");
		Assert.Equal(new Vector3(5, 0, 38), Car.transform.position);
		Assert.Equal("1:00", map.timerText.text);
		Assert.True(Find("MissionMarker") && !Find("GaragePortalMarker") && !Find("HospitalPortalMarker"));
		// On a returning mission only the mission marker shows, carrying the hospital portal's map
		// texture.
		Assert.Same(hospital.mapMarkerTexture, map.mapMarker.texture);

		EngineHost.Run(5);
		Car.transform.position = hospital.transform.position;
		EngineHost.Frame();
		Assert.Equal(1f, PlayerPrefs.GetFloat("HospitalMissionCompleted"));
		Assert.Null(Find("TimerBar"));
		// The return flag is still set at 2.9 seconds after reaching the hospital and cleared by
		// 3.1, just before check-in loads.
		EngineHost.Run(2.9f);
		Assert.Equal(1, PlayerPrefs.GetInt("IsMissionReturning"));
		EngineHost.Run(.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		RunUntilLoaded("CheckinScene");
	}

	[Fact]
	public void CheckinShowsANewlyDressedPatientKeptIntoTheTreatmentThatNextLoads()
	{
		LevelLoaderScript.SetProcedureData(false, true, true);
		Load("CheckinScene");
		Character patient = Character.instance;
		Texture[] look = { Look("Body"), Look("Dress"), Look("Hair") };
		Assert.Same(Find("Patient").transform, patient.transform.parent);
		// Each shown texture comes from that part's own set of three, and the same textures are
		// saved to GameProperties.
		Assert.True(patient.body.Contains(look[0]) && patient.dress.Contains(look[1]) && patient.hair.Contains(look[2]));
		Assert.Equal(look, new[] { GameProperties.body, GameProperties.dress, GameProperties.hair });
		Assert.True(patient.dirtPatches.activeSelf);

		Click("NEXT");
		RunUntilLoaded("FeverScene");
		// The treatment keeps the check-in textures but hides the dirt patches.
		Assert.Equal(look, new[] { Look("Body"), Look("Dress"), Look("Hair") });
		Assert.False(Character.instance.dirtPatches.activeSelf);
	}

	[Fact]
	public void OneMissionRunsFromTheCallThroughPickupAndHospitalToTheTreatment()
	{
		Load("MapScene");
		Call();
		ToCheckin("GO");
		Assert.Equal(1f, PlayerPrefs.GetFloat("HospitalMissionCompleted"));
		// The loaded patient is a clone of the prefab named by GameProperties.characterName.
		Assert.Equal(GameProperties.characterName + "(Clone)", Character.instance.name);
		Click("NEXT");
		RunUntilLoaded("FeverScene");
	}

	[Fact]
	public void AfterAFeverCaseSkipsItsXrayTheNextPatientIsAnAccidentThatStillGetsOne()
	{
		// The seed fixes the random choices so the two calls bring different patients.
		Random.seed = 2; // a girl, then a boy
		Load("MapScene");
		Call();
		ToCheckin("NEXT_LEVEL");
		string first = GameProperties.characterName;
		Click("NEXT");
		RunUntilLoaded("FeverScene");
		Click("GO");
		RunUntilLoaded("XrayScene");
		// After a fever case the X-ray scene opens straight on checkout.
		Assert.True(Find("CheckoutSc") && !Find("XraySc"));
		Click("NEXT_LEVEL");
		RunUntilLoaded("MapScene");

		Call();
		// The second call is an accident at the first accident spot, and only the matching
		// CrashCars set is moved there.
		Assert.Equal(new Vector3(-40, 0, 40), mission.transform.position);
		Assert.Equal(mission.transform.position, Find("CrashCars").transform.position);
		Assert.Null(Find("Bike"));
		ToCheckin("NEXT_LEVEL");
		Assert.Equal(1, PlayerPrefs.GetInt("AccidentIndex"));
		Assert.Equal("Splinters", GameProperties.currentProcedure);
		Assert.NotEqual(first, GameProperties.characterName);
		// The accident patient gets fresh textures from its own sets and goes through
		// ProcedureScene, where the X-ray screen stays.
		Assert.True(Character.instance.body.Contains(Look("Body")) && Character.instance.hair.Contains(Look("Hair")));
		Click("NEXT");
		RunUntilLoaded("ProcedureScene");
		Click("GO");
		RunUntilLoaded("XrayScene");
		Assert.True(Find("XraySc") && !Find("CheckoutSc"));
	}

	[Fact]
	public void CallsTakeTheFeverSpotsInTurnCancelGivesTheHudBackAndTheTimerAloneStartsThePickup()
	{
		Load("MapScene");
		Call();
		Assert.Equal(new Vector3(0, 0, 40), mission.transform.position);
		// Cancel deactivates the call without storing FeverIndex and sends the mission overlay's
		// MoveTo to (.5,12,0).
		Tap(At(.6f, .5f));
		Assert.False(mission.gameObject.activeSelf || PlayerPrefs.HasKey("FeverIndex"));
		Assert.Equal(new Vector3(.5f, 12, 0), mission.missionOverlay.GetComponent<MoveTo>().targetPosition);
		Assert.True(Find("HornButton") && Camera.main.GetComponent<CameraFollowSmooth>().enabled);

		// Moving the car outside the hospital trigger (which spans -3 to 3) for a frame lets Call
		// enter it again.
		Car.transform.position = new Vector3(0, 0, -20);
		EngineHost.Frame();
		Call();
		Assert.Equal(new Vector3(40, 0, 40), mission.transform.position);
		Accept();
		Assert.Equal(0, PlayerPrefs.GetInt("FeverIndex"));
		// Only the player's car counts as reaching the patient.
		GameObject stray = Make("Stray");
		stray.AddComponent<BoxCollider>();
		stray.AddComponent<Rigidbody>().isKinematic = true;
		stray.transform.position = mission.transform.position;
		EngineHost.Run(56);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		// 0:59 minus 56 seconds leaves 0:03; the following 7 seconds run the clock out, which
		// starts the return by itself.
		Assert.Equal("0:03", mission.timerText.text);
		EngineHost.Run(7);
		Assert.Equal(1, PlayerPrefs.GetInt("IsMissionReturning"));
		RunUntilLoaded("PickupScene");
	}

	[Fact]
	public void TheLightScreenHidesNextItsEndLoadsAWoundTreatmentAndEscapeLeavesCheckin()
	{
		LevelLoaderScript.SetProcedureData(true, false, false);
		Load("CheckinScene");
		Click("LIGHT");
		Assert.True(Find("LightScreen") && !Find("NEXT") && !Find("LIGHT"));
		// Sending SelfDestroy ends the light animation, which loads the wound treatment.
		Find("LightAnimation").SendMessage("SelfDestroy");
		RunUntilLoaded("ProcedureScene");

		Load("CheckinScene");
		// The Escape key is held for exactly one frame and then released.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Frame();
		Input.SetKey(KeyCode.Escape, false);
		RunUntilLoaded("MapScene");
	}
}
