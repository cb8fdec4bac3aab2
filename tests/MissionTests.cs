using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The emergency mission: the call on the town map, the pickup, the rush to hospital and the check-in.</summary>
public class MissionTests : GameTest
{
	HospitalMissionPortal mission;
	MapPortal hospital;
	MainMapController map;
	GameObject cloth, dot;
	static readonly GameObject boy = Patient("Boy"), girl = Patient("Girl");

	public MissionTests()
	{
		RegisterEdition(false);
		GameObject car = CarPrefab("Car");
		EngineHost.BuildPrefab(() =>
		{
			car.tag = "Player";
			Make("Sirens", car.transform).AddComponent<SirenContainer>().sirenLights = new GameObject[0];
			return car;
		});
		EngineHost.RegisterResource("RaceCars/Car", car);
		EngineHost.RegisterResource("Boy", boy);
		EngineHost.RegisterResource("Girl", girl);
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
	static void Click(string name) { Find(name).SendMessage("OnClick"); }
	static Vector3 At(float x, float y) { return new Vector3(x * Screen.width, y * Screen.height); }
	static bool SirensOn { get { return Car.GetComponentInChildren<SirenContainer>().enabled; } }
	static Texture Look(string part) { return Character.instance.transform.FindChild(part).renderer.material.mainTexture; }

	static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	static void RunUntilLoaded(string level)
	{
		EngineHost.Run(1.2f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
		EngineHost.Frame();
	}

	static Button2D Hud(string name, float x, float y, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.zero;
		go.AddComponent<GUITexture>().pixelInset = new Rect(-30, -30, 60, 60);
		go.AddComponent<Flash>().enabled = false;
		return go.AddComponent<Button2D>();
	}

	static ButtonIn3D Marker(string name, Texture texture)
	{
		GameObject go = Make(name);
		go.AddComponent<MeshRenderer>().material.mainTexture = texture;
		Make("Arrow", go.transform);
		return go.AddComponent<ButtonIn3D>();
	}

	static GameObject Trigger(string name, Vector3 position, float size)
	{
		GameObject go = Make(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * size;
		return go;
	}

	static Transform Spot(float x, float z)
	{
		Transform spot = Make("Spot").transform;
		spot.position = new Vector3(x, 0, z);
		return spot;
	}

	static MapPortal Portal(string name, Vector3 position, GameObject activation = null)
	{
		GameObject go = Trigger(name, position, 6);
		Make("Return", go.transform).transform.position = position + new Vector3(0, 0, -10);
		MapPortal portal = go.AddComponent<MapPortal>();
		portal.activationObject = activation;
		portal.markerButton = Marker(name + "Marker", new Texture2D(4, 4) { name = name });
		return portal;
	}

	static GameObject Patient(string name)
	{
		return EngineHost.BuildPrefab(() =>
		{
			GameObject p = new GameObject(name);
			Character c = p.AddComponent<Character>();
			c.body = Textures(name + "Body", 3);
			c.dress = Textures(name + "Dress", 3);
			c.hair = Textures(name + "Hair", 3);
			c.eye = Textures(name + "Eye", 3);
			GameObject[] parts = new[] { "Body", "Dress", "Hair", "Eye" }.Select(n => Make(n, p.transform)).ToArray();
			foreach (GameObject part in parts) part.AddComponent<MeshRenderer>();
			c.body_ = parts[0]; c.dress_ = parts[1]; c.hair_ = parts[2]; c.eye_ = parts[3];
			c.dirtPatches = Make("Dirt", p.transform);
			return p;
		});
	}

	static Texture2D[] Textures(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new Texture2D(2, 2) { name = name + i }).ToArray();
	}

	/// <summary>The town map with the garage and hospital portals; the hospital portal turns the mission on.</summary>
	void BuildMap()
	{
		Floor();
		Camera cam = MainCamera();
		cam.transform.position = new Vector3(0, 30, -30);
		cam.gameObject.AddComponent<CameraFollowSmooth>();
		cam.gameObject.AddComponent<MoveTo>().enabled = false;
		cam.gameObject.AddComponent<LookAt>().enabled = false;
		Hud("HornButton", .1f, .9f);
		Hud("ResetButton", .9f, .9f);
		Make("TiltIndicator").AddComponent<MeshRenderer>();
		Make("GameWinParticles");
		TextMesh timerText = Make("TimerText").AddComponent<TextMesh>();
		EnergyBar timerBar = Make("TimerBar").AddComponent<EnergyBar>();
		timerBar.indicatorTexture = new Texture2D(100, 20);
		ButtonIn3D cancelTimer = Marker("CancelTimer", null);
		foreach (Component c in new Component[] { timerText, timerBar, cancelTimer }) c.gameObject.SetActive(false);

		GameObject call = Trigger("HospitalMission", new Vector3(0, 0, -100), 4);
		call.SetActive(false);
		mission = call.AddComponent<HospitalMissionPortal>();
		mission.feverLocations = new[] { Spot(0, 40), Spot(40, 40) };
		mission.feverEvents = new[] { "is very sick!", "has a fever!" };
		mission.accidentLocations = new[] { Spot(-40, 40) };
		mission.accidentObjectSets = new[] { Make("CrashCars") };
		mission.accidentObjectSets[0].SetActive(false);
		mission.boyPrefab = EngineHost.BuildPrefab(() => new GameObject("BoyPatient"));
		mission.girlPrefab = EngineHost.BuildPrefab(() => new GameObject("GirlPatient"));
		mission.alertMarker = new Texture2D(4, 4) { name = "Alert" };
		mission.nurseOverlay = Make("NurseOverlay");
		Make("NurseText", mission.nurseOverlay.transform).AddComponent<GUIText>();
		mission.nurseOverlay.SetActive(false);
		mission.missionOverlay = Make("MissionOverlay");
		mission.missionOverlay.AddComponent<MoveTo>();
		Hud("ContinueButton", .4f, .5f, mission.missionOverlay.transform);
		Hud("CancelButton", .6f, .5f, mission.missionOverlay.transform);
		mission.missionOverlay.SetActive(false);
		mission.missionStartCameraLocation = Make("MissionCamera").transform;
		mission.overviewContinueButton = Hud("OverviewContinue", .5f, .3f);
		mission.timeBar = timerBar;
		mission.timerText = timerText;

		Portal("GaragePortal", new Vector3(0, 0, -60));
		hospital = Portal("HospitalPortal", Vector3.zero, call);

		GameObject loader = Make("CarLoader");
		loader.SetActive(false);
		CarLoader carLoader = loader.AddComponent<CarLoader>();
		carLoader.resourcesPath = "RaceCars/";
		carLoader.defaultPrefabName = "Car";
		loader.SetActive(true);

		map = Make("MapController").AddComponent<MainMapController>();
		map.mapMarker = Make("MapMarker").AddComponent<GUITexture>();
		map.uiCamera = Make("UI Camera").AddComponent<Camera>();
		map.overviewCameraCenter = Make("OverviewCenter");
		map.overviewCameraHolder = Make("OverviewHolder", map.overviewCameraCenter.transform);
		map.missionMarkerButton = Marker("MissionMarker", null);
		map.timerText = timerText;
		map.timerBar = timerBar;
		map.cancelTimerButton = cancelTimer;
		map.lockedItemManagerPrefab = EngineHost.BuildPrefab(() => new GameObject("Unlocks", typeof(LockedItemManager))).GetComponent<LockedItemManager>();
		map.lockedItemManagerPrefab.lockedItemArray = new LockedItem[0];
	}

	/// <summary>The pickup: a cloth to pull over the patient, its hint dot, and the GO, cross and Next buttons.</summary>
	void BuildPickup()
	{
		MainCamera().transform.position = new Vector3(0, 0, -10);
		GameObject manager = Make("PickupManager");
		manager.SetActive(false);
		PickupManager pickup = manager.AddComponent<PickupManager>();
		GameObject[] buttons = new[] { "GO", "CROSS_BUTTON", "NEXT_LEVEL" }.Select(n => Make(n)).ToArray();
		foreach (GameObject b in buttons) b.AddComponent<PickupClickHandler>();
		pickup.crossButton = buttons[1];
		pickup.crossButton.SetActive(false);
		pickup.nextButton = buttons[2];
		manager.SetActive(true);

		dot = Make("Dot");
		dot.SetActive(false);
		DotScript hint = dot.AddComponent<DotScript>();
		hint.startPoint = Make("DotStart").transform;
		hint.endPoint = Make("DotEnd").transform;
		dot.SetActive(true);
		Trigger("ClothEnd", new Vector3(0, -3, 0), 1);
		cloth = Make("Cloth");
		cloth.SetActive(false);
		cloth.transform.position = new Vector3(0, 3, 0);
		cloth.AddComponent<BoxCollider>();
		cloth.AddComponent<Rigidbody>().isKinematic = true;
		ClothScript script = cloth.AddComponent<ClothScript>();
		script.forwardButton = buttons[0];
		script.dot = dot;
		script.dotStartPoint = Make("ClothStartPoint").transform;
		script.dotEndPoint = Make("ClothEndPoint").transform;
		script.dotEndPoint.position = new Vector3(0, -3, 0);
		cloth.SetActive(true);
	}

	/// <summary>The check-in: the patient loaded under Patient, the light screen with its animation, and LIGHT and NEXT.</summary>
	void BuildCheckin()
	{
		MainCamera();
		GameObject next = Make("NEXT");
		next.AddComponent<CheckinClickHandler>();
		GameObject light = Make("LIGHT");
		light.AddComponent<DownStateLevel>();
		GameObject screen = Make("LightScreen");
		screen.SetActive(false);
		screen.AddComponent<LightScreenScript>().nextButton = next;
		Make("LightAnimation", screen.transform).AddComponent<LightAnimation>();
		GameObject managers = Make("Managers");
		managers.SetActive(false);
		managers.AddComponent<CheckinManager>().nextButton = next;
		ProcedureManager procedure = managers.AddComponent<ProcedureManager>();
		procedure.lightSc = screen;
		procedure.lightBT = light;
		managers.SetActive(true);
		Loader();
	}

	/// <summary>A treatment or X-ray scene as far as this mission reaches it: GO, Next, the X-ray, the checkout and the patient.</summary>
	void BuildTreatment()
	{
		MainCamera();
		foreach (string b in new[] { "GO", "NEXT_LEVEL" }) Make(b).AddComponent<DownStateLevel>();
		GameObject manager = Make("ProcedureManager");
		manager.SetActive(false);
		ProcedureManager procedure = manager.AddComponent<ProcedureManager>();
		procedure.XraySc = Make("XraySc");
		procedure.checkoutSc = Make("CheckoutSc");
		procedure.checkoutSc.SetActive(false);
		procedure.TrayElements = Make("Tray");
		manager.SetActive(true);
		Loader();
	}

	static void Loader()
	{
		GameObject loader = Make("CharacterLoader");
		loader.AddComponent<CharacterLoaderScript>().sceneObject = Make("Patient");
	}

	// The car drives into the hospital portal and waits out the map's opening pan.
	void Call()
	{
		EngineHost.Run(4);
		Car.transform.position = hospital.transform.position;
		EngineHost.Frame();
		EngineHost.Frame();
	}

	// Continue on the call, then Continue on the overview.
	void Accept()
	{
		Tap(At(.4f, .5f));
		EngineHost.Run(2.1f);
		Tap(At(.5f, .3f));
	}

	// The car gets to the patient; 3 s later the pickup is loaded.
	void Rescue()
	{
		Car.transform.position = mission.transform.position;
		EngineHost.Run(3);
		RunUntilLoaded("PickupScene");
	}

	// Back on the map, the car goes into the hospital; 3 s later the check-in is loaded.
	void Admit()
	{
		Car.transform.position = hospital.transform.position;
		EngineHost.Run(3);
		RunUntilLoaded("CheckinScene");
	}

	[Fact]
	public void TheCallPlacesThePatientAndTheRushEndsInThePickup()
	{
		Load("MapScene");
		Call();
		GameObject patient = Find("BoyPatient(Clone)") ?? Find("GirlPatient(Clone)");
		bool isBoy = patient.name.StartsWith("Boy");
		Assert.Equal(new Vector3(0, 0, 40), patient.transform.position);
		Assert.Equal(patient.transform.position, mission.transform.position);
		Assert.True(mission.missionOverlay.activeSelf);
		Assert.Null(Find("HornButton"));
		Assert.False(SirensOn);
		string[] lines = mission.nurseOverlay.transform.FindChild("NurseText").guiText.text.Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
		Assert.True(lines.Length > 1 && lines.All(l => l.Length <= 25));
		Assert.Matches(@"^(Little|Oh No!|Ouch!) [A-Z][a-z]+ is very sick! .*\b" + (isBoy ? "him" : "her") + @"\b.*!$", string.Join(" ", lines));

		Tap(At(.4f, .5f));
		Assert.Equal(1, PlayerPrefs.GetInt("FeverIndex"));
		Assert.False(hospital.gameObject.activeSelf || Find("GaragePortal"));
		Assert.True(mission.nurseOverlay.activeSelf);
		Assert.Same(mission.alertMarker, map.mapMarker.texture);
		Assert.True(Find("MissionMarker"));
		Assert.Null(Find("OverviewContinue"));
		EngineHost.Run(2.1f);
		Tap(At(.5f, .3f));
		Assert.True(SirensOn);
		Assert.False(mission.nurseOverlay.activeSelf);
		Assert.True(Find("HornButton") && Find("TimerBar"));
		Assert.Equal("0:59", mission.timerText.text);

		Input.SetAxis("Vertical", 1);
		EngineHost.Run(4);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		Vector3 stop = Car.transform.position;
		Assert.InRange(stop.z, 30, 40);
		EngineHost.Run(3);
		Assert.Equal(isBoy ? "Boy" : "Girl", GameProperties.characterName);
		Assert.Equal("Fever", GameProperties.currentProcedure);
		Assert.Equal(stop, AltaNix.Utilities.PlayerPrefsGetVector3("LastMapPosition"));
		Assert.Equal("HospitalPortal", PlayerPrefs.GetString("NextTargetPortal"));
		Assert.Equal(60f, PlayerPrefs.GetFloat("NextTargetPortalTimeLimit"));
		Assert.Equal(1, PlayerPrefs.GetInt("NextTargetPortalIsMission"));
		Assert.Equal(1, PlayerPrefs.GetInt("IsMissionReturning"));
		RunUntilLoaded("PickupScene");
	}

	[Fact]
	public void PullingTheClothOverThePatientBringsTheCrossThatReturnsToTheMap()
	{
		Load("PickupScene");
		Vector3 from = Camera.main.WorldToScreenPoint(cloth.transform.position);
		Input.mousePosition = from;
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
		Assert.False(PickupManager.instance.crossButton.activeSelf);
		EngineHost.Run(1);
		Assert.True(ClothScript.instance.isClothDragged && PickupManager.instance.crossButton.activeSelf);

		MapManager.isForward = true;
		Click("CROSS_BUTTON");
		Assert.False(MapManager.isForward || PickupManager.instance.crossButton.activeSelf);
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
		Assert.Equal("0:59", map.timerText.text);
		Assert.True(Find("MissionMarker") && Find("TimerBar"));
		Assert.Null(Find("GaragePortalMarker") ?? Find("HospitalPortalMarker"));
		Assert.Same(hospital.mapMarkerTexture, map.mapMarker.texture);

		EngineHost.Run(5);
		Car.transform.position = hospital.transform.position;
		EngineHost.Frame();
		Assert.Equal(1f, PlayerPrefs.GetFloat("HospitalMissionCompleted"));
		Assert.Null(Find("TimerBar"));
		EngineHost.Run(2.9f);
		Assert.Equal(1, PlayerPrefs.GetInt("IsMissionReturning"));
		EngineHost.Run(.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		RunUntilLoaded("CheckinScene");
	}

	[Fact]
	public void CheckinShowsANewlyDressedPatientAndNextLoadsItsTreatment()
	{
		LevelLoaderScript.SetProcedureData(false, true, true);
		Load("CheckinScene");
		Character patient = Character.instance;
		Assert.Same(Find("Patient").transform, patient.transform.parent);
		Assert.Contains(Look("Body"), patient.body);
		Assert.Contains(Look("Dress"), patient.dress);
		Assert.Contains(Look("Hair"), patient.hair);
		Assert.Equal(new[] { Look("Body"), Look("Dress"), Look("Hair") }, new[] { GameProperties.body, GameProperties.dress, GameProperties.hair });
		Assert.True(patient.dirtPatches.activeSelf);

		Click("NEXT");
		RunUntilLoaded("FeverScene");
		Assert.Equal(new[] { GameProperties.body, GameProperties.dress, GameProperties.hair }, new[] { Look("Body"), Look("Dress"), Look("Hair") });
		Assert.False(Character.instance.dirtPatches.activeSelf);
	}
}
