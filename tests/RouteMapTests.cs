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
		EngineHost.Frame();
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

	/// <summary>A component on a new object at x under the holder; the holder stays off until the test has set every field.</summary>
	static T Add<T>(GameObject holder, float x = 0, string name = null) where T : Component
	{
		GameObject go = Make(name ?? typeof(T).Name, holder.transform);
		go.transform.position = new Vector3(x, 0, 0);
		return go.AddComponent<T>();
	}

	static Camera OrthoCamera(GameObject holder)
	{
		Camera camera = Add<Camera>(holder, 0, "Main Camera");
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	[Fact]
	public void MotionHelpersMoveTheirObjects()
	{
		GameObject scene = Off(Make("Scene"));
		Camera camera = OrthoCamera(scene);
		Rotate rotate = Add<Rotate>(scene);
		rotate.rotationRate = new Vector3(0, 90, 0);
		Oscillate oscillate = Add<Oscillate>(scene);
		oscillate.randomizeOffset = false;
		oscillate.positionAmount = Vector3.up;
		oscillate.positionRate = Vector3.up * 2;
		Wobble wobble = Add<Wobble>(scene);
		wobble.rotationMagnitude = new Vector3(0, 0, 30);
		wobble.rotationRate = new Vector3(0, 0, 1);
		Stretch stretch = Add<Stretch>(scene);
		Transform target = Make("Target", scene.transform).transform;
		target.position = new Vector3(5, 2, 0);
		Add<LookAt>(scene).target = target;
		MoveTo move = Add<MoveTo>(scene);
		move.targetPosition = new Vector3(10, 0, 0);
		move.rate = 1;
		FollowTarget follow = Add<FollowTarget>(scene);
		follow.target = target.gameObject;
		follow.offset = Vector3.right;
		Add<UnitySampleAssets.Utility.FollowTarget>(scene, 0, "Above").target = target;
		SwarmCenter swarm = Add<SwarmCenter>(scene);
		swarm.speed = 90;
		ShakeCamera shake = Add<ShakeCamera>(scene);
		TouchSlide slide = Add<TouchSlide>(scene);
		CameraFollowSmooth chase = Add<Camera>(scene, 0, "Chase").gameObject.AddComponent<CameraFollowSmooth>();
		chase.target = target;
		chase.followMode = CameraFollowSmooth.FollowMode.BiasX;
		GameObject ground = Make("Ground", scene.transform);
		ground.tag = InfiniteLevelLoop.Tag;
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		InfiniteLevelLoop loop = Add<InfiniteLevelLoop>(scene);
		loop.referenceObject = Make("Player", scene.transform);
		loop.constrainedObjects = new[] { Make("Follower", scene.transform) };
		GameObject dragged = Add<MouseDrag>(scene, 0, "Tile").gameObject;
		dragged.transform.position = new Vector3(0, -3, 0);
		Drag tile = Add<Drag>(scene, 3, "NguiTile");
		tile.mo = Off(Make("Sticker"));
		scene.SetActive(true);

		EngineHost.Frame();
		float heading = swarm.transform.eulerAngles.y;
		shake.DoCameraShake();
		Assert.Equal(-0.3f, camera.transform.position.y, 4);
		Input.SetTouches(new Touch { position = new Vector2(500, 300), phase = TouchPhase.Began });
		EngineHost.Run(0.05f);
		Input.SetTouches(new Touch { position = new Vector2(400, 300), phase = TouchPhase.Moved });
		EngineHost.Run(0.05f);
		Input.SetTouches();
		Assert.Equal(100f / 1024 * 60, slide.transform.position.x, 3);
		loop.referenceObject.transform.position = new Vector3(101, 0, 0);
		EngineHost.Run(0.9f);

		Assert.Equal(90 * Time.time, rotate.transform.eulerAngles.y, 0);
		Assert.Equal(Mathf.Sin(Time.time * 2), oscillate.transform.position.y, 4);
		Assert.Equal(30 * Mathf.Sin(Time.time), wobble.transform.localEulerAngles.z, 2);
		Assert.Equal(1024f / 768, stretch.transform.localScale.x, 4);
		Assert.Equal(new Vector3(5, 2, 0).normalized, GameObject.Find("LookAt").transform.forward);
		Assert.InRange(move.transform.position.x, 6, 6.7f);
		Assert.Equal(new Vector3(6, 0, 0), follow.transform.position);
		Assert.Equal(new Vector3(5, 9.5f, 0), GameObject.Find("Above").transform.position);
		Assert.Equal(90, Mathf.DeltaAngle(heading, swarm.transform.eulerAngles.y), 0);
		Assert.Equal(0, camera.transform.position.y, 4);
		Assert.Equal(new Vector2(7, -10), new Vector2(chase.transform.position.y, chase.transform.position.z));
		Assert.Equal(9, GameObject.FindGameObjectsWithTag(InfiniteLevelLoop.Tag).Length);
		Assert.Equal(-99, loop.referenceObject.transform.position.x);
		Assert.Equal(-200, loop.constrainedObjects[0].transform.position.x);

		UnitySampleAssets.Utility.LerpControlledBob bob = new UnitySampleAssets.Utility.LerpControlledBob { BobDuration = 0.2f, BobAmount = 0.1f };
		rotate.StartCoroutine(bob.DoBobCycle());
		EngineHost.Run(0.1f);
		Assert.InRange(bob.Offset(), 0.01f, 0.1f);
		EngineHost.Run(0.4f);
		Assert.Equal(0, bob.Offset());

		Input.mousePosition = camera.WorldToScreenPoint(dragged.transform.position);
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Input.mousePosition = camera.WorldToScreenPoint(new Vector3(2, -3, 0));
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
		Assert.Equal(new Vector3(2, -3, 0), dragged.transform.position);
		tile.SendMessage("OnClick");
		Assert.False(tile.gameObject.activeSelf);
		Assert.True(GameObject.Find("Sticker(Clone)"));
	}

	static float Alpha(Component c) { return c.GetComponent<Renderer>().material.color.a; }

	[Fact]
	public void LookHelpersChangeHowTheirObjectsShow()
	{
		GameObject scene = Off(Make("Scene"));
		Camera camera = OrthoCamera(scene);
		GradientBackground gradient = camera.gameObject.AddComponent<GradientBackground>();
		gradient.topColor = Color.blue;
		Flash flash = Add<MeshRenderer>(scene, 0, "Flash").gameObject.AddComponent<Flash>();
		FlashText flashText = Add<GUIText>(scene, 0, "FlashText").gameObject.AddComponent<FlashText>();
		flashText.softFade = false;
		Fade fade = Add<MeshRenderer>(scene, 0, "Fade").gameObject.AddComponent<Fade>();
		Make("Part", fade.transform).AddComponent<MeshRenderer>();
		LightOscillate lamp = Add<Light>(scene).gameObject.AddComponent<LightOscillate>();
		ColorRandomizer randomColor = Add<MeshRenderer>(scene, 0, "Random").gameObject.AddComponent<ColorRandomizer>();
		RandomColorFromArray arrayColor = Add<MeshRenderer>(scene, 0, "FromArray").gameObject.AddComponent<RandomColorFromArray>();
		arrayColor.colorArray = new[] { Color.green };
		Make("Part", arrayColor.transform).AddComponent<MeshRenderer>();
		ColorSwitcher switcher = Add<MeshRenderer>(scene, 0, "Switcher").gameObject.AddComponent<ColorSwitcher>();
		switcher.colorSwitchSets = new[] { new ColorSwitcher.ColorSwitchSet { colorArray = new[] { Color.red, Color.green, Color.blue }, textureArray = new Texture[0] } };
		switcher.forceColorIndexAtStart = 2;
		SirenContainer siren = Add<SirenContainer>(scene);
		siren.sirenLights = new[] { Make("Red", siren.transform), Make("Blue", siren.transform) };
		foreach (GameObject l in siren.sirenLights) l.AddComponent<Light>();
		ScrollTexture scroll = Add<MeshRenderer>(scene, 0, "Scroll").gameObject.AddComponent<ScrollTexture>();
		scroll.scrollSpeed = new Vector2(0.5f, 0);
		MeshFilter tile = Add<MeshFilter>(scene, 0, "Tile");
		tile.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 3, 0)) };
		tile.gameObject.AddComponent<TileRepeat>().repeatCount = 1;
		SetRenderQueue queue = Add<MeshRenderer>(scene, 0, "Queue").gameObject.AddComponent<SetRenderQueue>();
		MeshFilter inverted = Add<MeshFilter>(scene, 0, "Inside");
		inverted.sharedMesh = new Mesh { vertices = new Vector3[3], normals = new[] { Vector3.up, Vector3.up, Vector3.up }, triangles = new[] { 0, 1, 2 } };
		inverted.gameObject.AddComponent<InvertMesh>();
		GUIText score = Add<GUIText>(scene, 0, "Score");
		score.text = "12";
		GUIText shadow = Add<GUIText>(score.gameObject, 0, "Shadow");
		shadow.gameObject.AddComponent<ShadowText>();
		GameObject lone = Add<ShadowText>(scene, 0, "Lone").gameObject;
		Add<ScrollingText>(scene).textArray = new[] { "Thanks", "The end" };
		TalkBubble talk = Off(Make("Talk", scene.transform)).AddComponent<TalkBubble>();
		Add<TextMesh>(talk.gameObject, 0, "BubbleText");
		talk.textArray = new[] { "Open wide and say aah", "Bye" };
		talk.textWrapLimit = 10;
		talk.gameObject.SetActive(true);
		GuiLinearIndicator bar = Add<GuiLinearIndicator>(scene);
		bar.indicatorTexture = new Texture2D(100, 20);
		bar.percentageToDraw = 1.5f;
		FogTriggerObject fog = Add<FogTriggerObject>(scene);
		fog.volumeFogObject = Make("VolumeFog", scene.transform);
		fog.fogColor = Color.yellow;
		scene.SetActive(true);

		EngineHost.Run(0.2f);
		Assert.Equal(new[] { false, true }, siren.sirenLights.Select(l => l.light.enabled));
		Assert.True(RenderSettings.fog);
		Assert.Equal(Color.yellow, gradient.topColor);
		Assert.False(fog.volumeFogObject.activeSelf);
		camera.transform.position = Vector3.up;
		EngineHost.Run(0.3f);
		Assert.False(RenderSettings.fog);
		Assert.Equal(Color.blue, gradient.topColor);
		Assert.True(fog.volumeFogObject.activeSelf);

		Assert.Equal(Time.time, Alpha(flash), 4);
		Assert.Equal(1, flashText.guiText.color.a);
		Assert.Equal(0.5f, Alpha(fade), 1);
		Assert.Equal(0.5f, Alpha(fade.transform.GetChild(0)), 1);
		Assert.Equal(Mathf.Abs(Mathf.Sin(Time.time)), lamp.light.intensity, 4);
		Color random = randomColor.renderer.material.color;
		Assert.Equal(1, new Vector3(random.r, random.g, random.b).magnitude, 4);
		Assert.Equal(Color.green, arrayColor.transform.GetChild(0).renderer.material.color);
		Assert.Equal(Color.blue, switcher.renderer.material.color);
		switcher.Increment();
		Assert.Equal(Color.red, switcher.renderer.material.color);
		Assert.Equal(0.25f, scroll.renderer.material.mainTextureOffset.x, 2);
		Assert.Equal(8, Object.FindObjectsOfType<MeshFilter>().Count(f => f.name == "Tile(Clone)"));
		Assert.Contains(new Vector3(2, 0, 3), Object.FindObjectsOfType<MeshFilter>().Select(f => f.transform.position));
		Assert.Equal(3000, queue.renderer.material.renderQueue);
		Assert.Equal(new[] { 2, 1, 0 }, inverted.sharedMesh.triangles);
		Assert.Equal(Vector3.down, inverted.sharedMesh.normals[0]);
		Assert.Equal("12", shadow.text);
		Assert.False(lone.activeSelf);
		Assert.Equal(new[] { "The end", "Thanks" }, GUI.shownText);
		Assert.Equal(AltaNix.Utilities.WrapText("Open wide and say aah", 10), talk.transform.GetChild(0).GetComponent<TextMesh>().text);
		Assert.Equal(1, bar.percentageToDraw);
		EngineHost.Run(3);
		Assert.Equal(0, Alpha(fade));
		Assert.False(fade.enabled);
		Assert.Equal("Bye \n".Replace("\n", System.Environment.NewLine), talk.transform.GetChild(0).GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LifeCycleHelpersSpawnPoolTimeAndSwitchObjects()
	{
		GameObject scene = Off(Make("Scene"));
		PrefabSpawnManager spawner = Add<PrefabSpawnManager>(scene);
		spawner.gameObjectArray = new[] { EngineHost.BuildPrefab(() => new GameObject("Tree")) };
		spawner.spawnCount = 3;
		spawner.xMin = spawner.zMin = -6;
		spawner.xMax = spawner.zMax = 6;
		spawner.spawnSequentiallyX = true;
		GameObjectPool pool = Add<GameObjectPool>(scene);
		pool.prefab = EngineHost.BuildPrefab(() => new GameObject("Bullet"));
		pool.poolSize = 2;
		ParticleSystem sparks = Add<ParticleSystem>(scene);
		sparks.duration = 1;
		sparks.startLifetime = 0.5f;
		sparks.gameObject.AddComponent<ParticleSystemAutoDestroy>();
		GameObject smoke = Add<UnitySampleAssets.Utility.TimedObjectDestructor>(scene).gameObject;
		GameObject[] timed = { Off(Make("Shown", scene.transform)), Make("Hidden", scene.transform), Make("Gone", scene.transform) };
		UnitySampleAssets.Utility.TimedObjectActivator activator = Add<UnitySampleAssets.Utility.TimedObjectActivator>(scene);
		activator.entries.entries = Enumerable.Range(0, 3).Select(i => new UnitySampleAssets.Utility.TimedObjectActivator.Entry
			{ target = timed[i], delay = 0.5f, action = (UnitySampleAssets.Utility.TimedObjectActivator.Action)i }).ToArray();
		Activate blink = Add<Activate>(scene);
		GameObject label = Make("Label", blink.transform);
		TextMesh labelText = label.AddComponent<TextMesh>();
		label.AddComponent<MeshRenderer>();
		blink.gameObject.AddComponent<MeshRenderer>();
		Rigidbody player = Add<Rigidbody>(scene, 0, "Player");
		player.tag = "Player";
		player.isKinematic = true;
		player.gameObject.AddComponent<BoxCollider>();
		player.gameObject.AddComponent<DeactivateColliders>().targetNames = new[] { "Rock" };
		Add<BoxCollider>(scene, 0.5f, "Rock1");
		EnableObjectOnCollision gate = Add<BoxCollider>(scene, -0.5f, "Gate").gameObject.AddComponent<EnableObjectOnCollision>();
		gate.target = Off(Make("Prize", gate.transform));
		CloneContainer coins = Add<CloneContainer>(scene, 0, "Coins");
		coins.cloneCount = 3;
		coins.offset = Vector3.right;
		Make("Coin", coins.transform);
		UnitySampleAssets.Utility.SimpleActivatorMenu menu = Add<UnitySampleAssets.Utility.SimpleActivatorMenu>(scene);
		menu.camSwitchButton = menu.gameObject.AddComponent<GUIText>();
		menu.objects = new[] { "CamA", "CamB", "CamC" }.Select(n => Make(n, scene.transform)).ToArray();
		AudioSource once = Add<AudioSource>(scene, 0, "Once");
		once.gameObject.AddComponent<PlayAudioOnVisible>();
		AudioSource repeated = Add<AudioSource>(scene, 0, "Repeated");
		repeated.clip = new AudioClip { length = 0.5f };
		PlayRepeatedSound repeater = repeated.gameObject.AddComponent<PlayRepeatedSound>();
		repeater.repeatInterval = 2;
		scene.SetActive(true);

		EngineHost.Frame();
		float started = Time.time; // the blink's phase
		Assert.Equal(new[] { -6f, -2, 2 }, spawner.GetComponentsInChildren<Transform>().Skip(1).Select(t => (float)System.Math.Round(t.position.x, 3)));
		Transform tree = spawner.transform.GetChild(0);
		tree.position = new Vector3(-7, 0, 0);
		Assert.Equal(new[] { "Bullet(Clone)", "Bullet(Clone)" }, pool.GetComponentsInChildren<PooledGameObject>(true).Select(p => p.name));
		GameObject bullet = pool.GetNextObject();
		Assert.True(bullet.activeSelf && bullet.transform.parent == null);
		pool.GetNextObject();
		Assert.Same(bullet, pool.GetNextObject());
		bullet.GetComponent<PooledGameObject>().ReturnToPool();
		Assert.True(!bullet.activeSelf && bullet.transform.parent == pool.transform);
		Assert.False(once.isPlaying);
		Assert.Equal("CamA", menu.camSwitchButton.text);
		menu.NextCamera();
		Assert.Equal("CamB", menu.camSwitchButton.text);
		Assert.Equal(new[] { false, true, false }, menu.objects.Select(o => o.activeSelf));
		EngineHost.Run(0.05f);
		Assert.Equal(6, tree.position.x);
		Assert.True(once.isPlaying);
		Assert.False(GameObject.Find("Rock1"));
		Assert.True(gate.target.activeSelf && gate.target.transform.parent == null);
		Assert.Equal(new[] { 0f, 1, 2, 3 }, coins.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.position.x));
		Assert.Equal((Time.time + started) % 2, Alpha(blink), 3);
		Assert.Equal((Time.time + started) % 2, Alpha(label.transform), 3);

		EngineHost.Run(0.6f);
		Assert.Equal(new[] { true, false }, timed.Take(2).Select(t => t.activeSelf));
		Assert.False(timed[2]);
		Assert.False(repeated.isPlaying);
		EngineHost.Run(0.5f);
		Assert.False(smoke);
		Assert.True(repeated.isPlaying);
		EngineHost.Run(0.5f);
		Assert.False(sparks);
		Assert.False(repeated.isPlaying);
		EngineHost.Run(1.5f);
		Assert.True(repeated.isPlaying);

		Object.Destroy(blink.gameObject);
		EngineHost.Frame();
		Assert.Equal("DESTROYED!", labelText.text);
	}

	[Fact]
	public void InputCameraAndDebugHelpersAnswerTheirInput()
	{
		GameObject scene = Off(Make("Scene"));
		Camera camera = OrthoCamera(scene);
		camera.gameObject.AddComponent<InputScript>();
		Add<FpsCounter>(scene);
		CameraController pan = Add<CameraController>(scene);
		CameraSwitch cams = Add<CameraSwitch>(scene);
		cams.text = Add<UnityEngine.UI.Text>(scene);
		cams.objects = new[] { Make("CamA", scene.transform), Make("CamB", scene.transform) };
		TapObject wound = Add<BoxCollider>(scene, 3, "Wound").gameObject.AddComponent<TapObject>();
		wound.tag = "BigWound";
		TapTarget balloon = Add<MeshRenderer>(scene, -3, "Balloon").gameObject.AddComponent<TapTarget>();
		balloon.gameObject.AddComponent<AudioSource>();
		balloon.gameObject.AddComponent<Rigidbody>();
		balloon.explosionPrefab = EngineHost.BuildPrefab(() => new GameObject("Pop"));
		balloon.transform.position = new Vector3(-3, 1, 0);
		HandPress hand = Add<HandPress>(scene);
		scene.SetActive(true);

		EngineHost.Frame();
		Assert.Equal("CamA", cams.text.text);
		cams.NextCamera();
		Assert.Equal("CamB", cams.text.text);
		Assert.Equal(new[] { false, true }, cams.objects.Select(o => o.activeSelf));
		Input.mousePosition = camera.WorldToScreenPoint(wound.transform.position);
		Input.SetMouseButton(0, true);
		Input.SetAxis("Horizontal", 1);
		EngineHost.Frame();
		Input.SetAxis("Horizontal", 0);
		Input.SetMouseButton(0, false);
		Assert.Contains("Hit: Wound", Debug.logs);
		Assert.Same(wound, TapObject.GetFromCollider(wound.collider));
		Assert.Equal(new Vector3(45, 45, 0), pan.transform.eulerAngles);
		Assert.Equal(new Vector3(5, 0, -5) / Mathf.Sqrt(2), pan.transform.position);
		hand.SelfDestroy();
		balloon.DoTapped();
		Assert.True(balloon.audio.isPlaying);
		Assert.Same(balloon.transform, GameObject.Find("Pop(Clone)").transform.parent);
		EngineHost.Run(0.3f);
		Assert.False(hand);
		Assert.Equal(Vector3.zero, balloon.transform.localScale);
		EngineHost.Run(1.2f);
		Assert.Equal(Vector3.one, balloon.transform.localScale);
		Assert.False(GameObject.Find("Pop(Clone)"));
		Assert.Contains("FPS : 62.00", GUI.shownText); // frames in just over a second
		Input.SetKey(KeyCode.F1, true);
		EngineHost.Frame();
		Assert.Empty(GUI.shownText);

		Assert.Equal(0.75f, CameraHelper.GetDistanceToFitLength(90, 2), 4);
		Assert.Equal(new Bounds(camera.transform.position, new Vector3(40f / 3, 10, 0)), Helper.ScreenBoundsInUnits());
		Assert.Equal(Vector3.zero, Helper.PointInLocalUnits(new Vector3(512, 384, 10)));
		AltaNix.Utilities.PlayerPrefsSetVector3("Spot", new Vector3(1, 2, 3));
		Assert.Equal(new Vector3(1, 2, 3), AltaNix.Utilities.PlayerPrefsGetVector3("Spot"));
		string nl = System.Environment.NewLine;
		Assert.Equal("say aah " + nl + "please " + nl, AltaNix.Utilities.WrapText("say aah please", 8));
		int[] shuffled = Enumerable.Range(0, 20).ToArray();
		AltaNix.Utilities.RandomizeArray(shuffled);
		Assert.Equal(Enumerable.Range(0, 20), shuffled.OrderBy(i => i));
	}

	[Fact]
	public void ResetsReloadTheLevelAndTheSampleCarDrivesFromTheScrollbars()
	{
		int builds = 0;
		EngineHost.SceneBuilder = level =>
		{
			builds++;
			Make("Reset").AddComponent<LevelReset>();
			Make("Forced").AddComponent<ForcedReset>();
		};
		Application.LoadLevel("Arena");
		EngineHost.Frame();
		Object.FindObjectOfType<LevelReset>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
		EngineHost.Frame();
		Assert.Equal(2, builds);
		Input.SetButton("ResetObject", true);
		EngineHost.Frame();
		Input.SetButton("ResetObject", false);
		EngineHost.Frame();
		Assert.Equal(3, builds);
		Assert.Equal("Arena", Application.loadedLevelName);

		Floor();
		GameObject car = (GameObject)Object.Instantiate(CarPrefab("Car"));
		car.AddComponent<UnitySampleAssets.Vehicles.Car.CarUserControl>();
		UnitySampleAssets.CrossPlatformInput.InputAxisScrollbar throttle = Make("Throttle").AddComponent<UnitySampleAssets.CrossPlatformInput.InputAxisScrollbar>();
		throttle.axis = "Vertical";
		throttle.value = 1;
		EngineHost.Run(2);
		Assert.InRange(car.transform.position.z, 1, 100);
		UnitySampleAssets.CrossPlatformInput.InputAxisScrollbar steering = Make("Steering").AddComponent<UnitySampleAssets.CrossPlatformInput.InputAxisScrollbar>();
		steering.axis = "Horizontal";
		steering.value = 1;
		EngineHost.Run(1);
		Assert.InRange(car.transform.eulerAngles.y, 5, 180);
	}
}
