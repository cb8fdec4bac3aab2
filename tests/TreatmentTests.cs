/*
 * Drives the treatment scenes through EngineHost. Scene loads a level and builds the shared
 * camera, particle prefab, clipboard with five ticks and ProcedureManager, and Tool then places a
 * tray item at its holder, wired to those ticks. Drag moves the pointer over an item frame by
 * frame. Tests build a scene, add the targets they need, drag or click, and finish with AssertDone
 * and AssertHome. pm, clip, smallTick and bigTick are set by Scene, so Scene has to run before
 * Tool; Setup registers the edition and procedure data before calling it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The treatment scenes: ProcedureSetup, ProcedureManager, the tray's tools and the clipboard.
public class TreatmentTests : GameTest
{
	/// <summary>
	/// Set by Scene for the current test. Tool reads pm.tickAnim, so calling it before Scene would
	/// fail on a null manager.
	/// </summary>
	ProcedureManager pm;
	ClipBoardScript clip;
	/// <summary>
	/// Scene hands these two ticks to the manager, and Tool hands them to each tool it makes.
	/// AssertDone requires both to be active.
	/// </summary>
	GameObject smallTick, bigTick;

	static void Run(float seconds) { EngineHost.Run(seconds); }
	static void Frame() { EngineHost.Frame(); }
	static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
	/// <summary>
	/// Creates the object and deactivates it at once. Link and the scene fields use this for pieces
	/// that must exist but stay hidden.
	/// </summary>
	static GameObject Off(string name, Transform parent = null) { GameObject go = Make(name, parent); go.SetActive(false); return go; }
	/// <summary>
	/// Gives n separate 1x1 textures, so Assert.Same can tell which index a component picked.
	/// </summary>
	static Texture2D[] Textures(int n) { return Enumerable.Range(0, n).Select(i => new Texture2D(1, 1)).ToArray(); }
	/// <summary>
	/// Each call makes a new object named after the button, carrying DownStateLevel, and sends it
	/// OnClick. The tests rely on the name alone to choose the response; for example, "B3" picks
	/// bandage 3.
	/// </summary>
	static void Click(string button) { Make(button).AddComponent<DownStateLevel>().SendMessage("OnClick"); }
	// Every GameObject the component links to that the test leaves unset is there, switched off.
	static void Link(Component c)
	{
		// Reflects over public fields only. A GameObject field that is already set is left alone,
		// and fields of other types, such as Transform, are not filled.
		foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
			if (f.FieldType == typeof(GameObject) && f.GetValue(c) == null) f.SetValue(c, Off(f.Name));
	}
	/// <summary>
	/// Adds an Animation component so tests can query animation[...] and IsPlaying on the object.
	/// </summary>
	static GameObject Animated(string name) { GameObject go = Off(name); go.AddComponent<Animation>(); return go; }
	/// <summary>
	/// Counts by exact name among active Transforms. AssertDone uses it for the instantiated copies
	/// named "Particles(Clone)".
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	// A box; triggers sit on the Ignore Raycast layer, so the pointer picks the tools.
	static GameObject Spot(string name, float x, float y, float size, bool trigger = true)
	{
		GameObject go = Make(name);
		go.transform.position = V(x, y);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The depth of 1 keeps the box thin on z, while size sets its square face.
		box.size = new Vector3(size, size, 1);
		// The assignment inside the if both sets isTrigger and tests it. A trigger goes to layer
		// 2; a solid box gets a MeshRenderer so tests can read renderer.material, as the wound and
		// scratch checks do.
		if (box.isTrigger = trigger) go.layer = 2; else go.AddComponent<MeshRenderer>();
		return go;
	}

	// A target on the patient at x; above it the snap position and the point the snapping tool touches.
	static Transform Target(string name, float x, string point = null)
	{
		// The target trigger is 1.5 wide and centred at (x, 0).
		Spot(name, x, 0, 1.5f);
		// The optional touch point is a small 0.4 trigger 1.6 above the target; for x = 0 it sits
		// at (0, 1.6), just over the snap position at 1.2.
		if (point != null) Spot(point, x, 1.6f, 0.4f);
		// The returned snap Transform is a bare position marker with no collider. Tests assign it
		// to a tool's snapPosition.
		Transform snap = Make(name + "Snap").transform;
		snap.position = V(x, 1.2f);
		return snap;
	}

	// What every treatment scene holds: camera, particles, manager, clipboard, ticks.
	void Scene(string level)
	{
		Application.LoadLevel(level);
		// The frame after LoadLevel comes first, so everything that follows is built into the
		// newly loaded level.
		Frame();
		// z = -10 places the camera in front of the z = 0 plane where Spot and Tool put
		// everything, so WorldToScreenPoint in Drag lands on screen.
		MainCamera().transform.position = new Vector3(0, 0, -10);
		// AssertDone counts copies of this prefab as "Particles(Clone)", one for each finished
		// treatment.
		EngineHost.RegisterResource("TreatmentFinishParticles", EngineHost.BuildPrefab(() => Make("Particles")));
		Make("ParticleCreator").AddComponent<ParticleCreator>();
		smallTick = Animated("SmallTick");
		bigTick = Off("BigTick");
		GameObject board = Animated("ClipBoard");
		clip = board.AddComponent<ClipBoardScript>();
		clip.BG = Off("BG");
		// The clipboard's fields tick1 to tick5 are set by name through reflection. Each is an
		// animated object with a TickAnim.
		for (int i = 1; i <= 5; i++)
			typeof(ClipBoardScript).GetField("tick" + i).SetValue(clip, Animated("Tick" + i).AddComponent<TickAnim>().gameObject);
		pm = Make("ProcedureManager").AddComponent<ProcedureManager>();
		pm.clipBoard = board;
		pm.smallTick = smallTick;
		pm.bigTick = bigTick;
		// The manager's tickAnim lives on smallTick itself, and Tool passes the same instance to
		// each tool as smallTickScript.
		pm.tickAnim = smallTick.AddComponent<TickAnim>();
	}

	// A tray item resting in its holder.
	T Tool<T>(string name, float x, float y, string holder) where T : Equipment
	{
		GameObject go = Make(name);
		// The tag, MouseDrag and a Rigidbody without gravity give the item what a tray tool
		// carries. With gravity on, it would fall away from its holder.
		go.tag = "TrayItem";
		go.transform.position = V(x, y);
		go.AddComponent<MouseDrag>();
		go.AddComponent<Rigidbody>().useGravity = false;
		T tool = go.AddComponent<T>();
		// The holder is a 1-wide trigger at the tool's own position, so startPosition is where the
		// tool began; AssertHome compares against it.
		tool.startPosition = Spot(holder, x, y, 1).transform;
		tool.smallTick = smallTick;
		tool.bigTick = bigTick;
		tool.smallTickScript = pm.tickAnim;
		// Link runs last, so GameObject fields the tool leaves unset get hidden placeholders, such
		// as therm_Read and bpHelpTrigger, which the tests later read.
		Link(tool);
		return tool;
	}

	// Presses on the item, drags it through the points, holding at each, then lets go.
	static void Drag(Component item, float hold, params Vector3[] points)
	{
		Camera cam = Camera.main;
		Vector3 from = item.transform.position;
		Input.mousePosition = cam.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		// The press is held for one frame at the item before any movement, so the item is grabbed
		// where it rests.
		Frame();
		foreach (Vector3 to in points)
		{
			// Each leg is cut into ten frames, each moving a tenth of the way. From (-4, -3) to
			// (0, 0), the first frame puts the pointer at (-3.6, -2.7) and the tenth at (0, 0).
			for (int i = 1; i <= 10; i++)
			{
				Input.mousePosition = cam.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f));
				Frame();
			}
			// hold is how long the pointer rests over the point. Tests choose it to cover the
			// tool's treatment time.
			Run(hold);
			// The next leg starts from the point just reached. This lets a picker go from a
			// splinter on to the tray in one drag.
			from = to;
		}
		// The release plus one frame lets the drop be handled before the test checks the result.
		Input.SetMouseButton(0, false);
		Frame();
	}

	/// <summary>
	/// Checks a finished treatment: the clipboard's tickName, both ticks shown with TickAnimSmall
	/// enabled, no logged exception, and the running count of particle copies. That count is
	/// scene-wide, so a second finish in the same test passes 2.
	/// </summary>
	void AssertDone(string tick, int particles = 1)
	{
		Assert.Equal(tick, clip.tickName);
		Assert.True(smallTick.activeSelf && bigTick.activeSelf && smallTick.animation["TickAnimSmall"].enabled);
		Assert.Equal(particles, Count("Particles(Clone)"));
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception"));
	}

	void AssertHome(Equipment tool)
	{
		// Gives the tool 2.5 s to travel back, then requires its exact start position.
		Run(2.5f);
		Assert.Equal(tool.startPosition.position, tool.transform.position);
	}

	ProcedureSetup Setup(bool girl, bool free, string level)
	{
		RegisterEdition(free);
		// Patient in XrayTests passes isBoy first, hence !girl here. The other two flags are fever
		// and arm.
		LevelLoaderScript.SetProcedureData(!girl, true, true);
		GameProperties.body = new Texture2D(1, 1);
		LevelLoaderScript.isCharacterLoaded = true;
		Make("Ads").AddComponent<AmazonAdsInterface>();
		// The banner is shown beforehand so the tests can see what the scene does with it: the
		// free edition expects it hidden and the paid one expects it kept.
		AmazonAds.showBannerAd(AmazonAds.ADSIZE.SIZE_728x90, AmazonAds.SCREENPOS.POS_BOTTOM, 0);
		Scene(level);
		Character character = Make("Character").AddComponent<Character>();
		character.eye = Textures(3);
		foreach (string part in new[] { "body_", "dress_", "hair_", "eye_" })
			typeof(Character).GetField(part).SetValue(character, Make(part).AddComponent<MeshRenderer>().gameObject);
		character.dirtPatches = Make("Dirt");
		ProcedureSetup setup = Make("ProcedureSetup").AddComponent<ProcedureSetup>();
		Link(setup);
		// There are two dress textures: index 0 for a girl and 1 for a boy, as asserted below.
		setup.textur = Textures(2);
		Frame();
		Assert.True(setup.trayEquipment.activeSelf && setup.healItems.activeSelf && setup.clipBoardIcon.activeSelf && setup.goButton.activeSelf);
		Assert.Same(GameProperties.body, character.body_.renderer.material.mainTexture);
		Assert.Same(setup.textur[girl ? 0 : 1], character.dress_.renderer.material.mainTexture);
		Assert.Same(GameProperties.dress, character.dress_.renderer.material.mainTexture);
		Assert.False(character.dirtPatches.activeSelf);
		return setup;
	}

	[Fact]
	public void ProcedureSceneStartsThenGoFadesToXray()
	{
		ProcedureSetup setup = Setup(true, true, "FeverScene");
		Frame();
		// The == null check uses Unity's overloaded equality, which is true for a destroyed
		// component. The test expects ProcedureSetup to be gone one frame after its setup ran.
		Assert.True(setup == null);
		Assert.False(AmazonAds.isBannerShowing);
		Click("GO");
		// 1.2 s covers the fade before XrayScene becomes the loaded level.
		Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		// From FeverScene, GO stores SkipXray = 1; the next test expects 0 when leaving from
		// ProcedureScene.
		Assert.Equal(1, PlayerPrefs.GetInt("SkipXray"));
	}

	[Fact]
	public void BoyGetsTheSecondDressPaidKeepsAdsGoOutsideFeverKeepsXray()
	{
		Setup(false, false, "ProcedureScene");
		Assert.True(AmazonAds.isBannerShowing);
		Click("GO");
		Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("SkipXray"));
	}

	[Fact]
	public void ThermometerReadsTheFeverThenGoesBack()
	{
		Scene("FeverScene");
		ThermometerScript th = Tool<ThermometerScript>("Thermometer", -4, -3, "ThermometerStartPoint");
		Animator anim = Make("Tip", th.transform).AddComponent<Animator>();
		anim.gameObject.AddComponent<ThermometerTipScript>();
		TempReading reading = th.therm_Read.AddComponent<TempReading>();
		reading.tempSprite = th.therm_Read.AddComponent<UISprite>();
		reading.temp = Make("Temp", th.therm_Read.transform);
		reading.tempRead = reading.temp.AddComponent<UILabel>();
		th.snapPosition = Target("ThermometerTarget", 0, "ThermometreSnapPoint");
		MouthAnim mouth = Animated("Mouth").AddComponent<MouthAnim>();
		mouth.gameObject.SetActive(true);

		// 1.5 s over the target lets the thermometer snap and set canAnimate on the tip's
		// Animator.
		Drag(th, 1.5f, V(0, 0));
		Assert.True(anim.GetBool("canAnimate"));
		mouth.mouthBool = true; // keyed by the tip's clip
		anim.SendMessage("StartWaiting"); // the clip's event
		Assert.False(anim.GetBool("canAnimate"));
		bool blinked = false;
		// Runs 590 frames of reading. At some frame the reading object must be shown while its
		// temperature label is hidden, which counts as a blink.
		for (int i = 0; i < 590; i++)
		{
			Frame();
			blinked |= th.therm_Read.activeSelf && !reading.temp.activeSelf;
		}
		Assert.True(blinked);
		// The label ends in F. The number before it must fall between 102.1 and 105.7.
		Assert.InRange(float.Parse(reading.tempRead.text.TrimEnd('F')), 102.1f, 105.7f);
		Assert.Null(clip.tickName);
		// No tick is set right after the reading; 0.2 s later the clipboard holds Tick_1.
		Run(0.2f);
		AssertDone("Tick_1");
		Assert.True(mouth.animation.IsPlaying("Mouth_Scale"));
		AssertHome(th);
		Assert.False(th.therm_Read.activeSelf);
	}

	SyringeScript Syringe()
	{
		// Used by two tests: a syringe at (2, -3) whose target is a TrayItemComponent on ArmGlow
		// and whose snap target sits at x = 2.
		SyringeScript syringe = Tool<SyringeScript>("Syringe", 2, -3, "SyringeStartPoint");
		syringe.targetGameObject = Make("ArmGlow").AddComponent<TrayItemComponent>();
		syringe.snapPosition = Target("SyringeSnapPointTarget", 2);
		return syringe;
	}

	[Fact]
	public void TonicFromTheSpoonThenTheInjection()
	{
		Scene("FeverScene");
		TonicScript tonic = Tool<TonicScript>("Tonic", -2, -3, "TonicStartPoint");
		GameObject spoonObject = Make("Spoon", tonic.transform);
		spoonObject.AddComponent<Animator>();
		spoonObject.AddComponent<MeshRenderer>();
		SpoonScript spoon = spoonObject.AddComponent<SpoonScript>();
		spoon.originalTex = Textures(1)[0];
		spoon.spoonTex = Textures(1)[0];
		tonic.snapPosition = Target("TonicSnapPointTarget", 0, "TonicSnapPoint");
		MouthSpAnim mouth = Animated("Mouth").AddComponent<MouthSpAnim>();
		mouth.gameObject.SetActive(true);
		SyringeScript syringe = Syringe();

		// 2.5 s over the mouth covers the spoon's work. The spoon shows spoonTex while in use and
		// shows originalTex again once home.
		Drag(tonic, 2.5f, V(0, 0));
		mouth.mouthspBool = true; // keyed by the spoon's clip
		Assert.Same(spoon.spoonTex, spoonObject.renderer.material.mainTexture);
		AssertDone("Tick_2");
		// One more frame after mouthspBool is set lets the mouth start Mouth_Scale.
		Frame();
		Assert.True(mouth.animation.IsPlaying("Mouth_Scale"));
		AssertHome(tonic);
		Assert.Same(spoon.originalTex, spoonObject.renderer.material.mainTexture);

		// After the tonic, the syringe leaves Tick_2 in place right after the drop. The clipboard
		// reads Tick_4 0.4 s later, with a second particle copy.
		Drag(syringe, 2.6f, V(2, 0));
		Assert.Equal("Tick_2", clip.tickName);
		Run(0.4f);
		AssertDone("Tick_4", 2);
		AssertHome(syringe);
	}

	[Fact]
	public void StethoscopeOnTheChestSweepsTheHeartbeatThenTicks()
	{
		Scene("FeverScene");
		StethoscopeScript steth = Tool<StethoscopeScript>("Stethoscope", 2, -3, "StethoscopeStartPoint");
		HeartBeat beat = steth.steth_Read.AddComponent<HeartBeat>();
		beat.wave = steth.steth_Read.AddComponent<UISprite>();
		beat.wave.fillAmount = 0;
		steth.snapPosition = Target("StethTarget", 0);
		ChestAnim chest = Animated("Chest").AddComponent<ChestAnim>();
		chest.gameObject.SetActive(true);

		// A hold of 0 releases the stethoscope on the chest as soon as the ten movement frames
		// end.
		Drag(steth, 0, V(0, 0));
		chest.chestBool = true; // keyed by the chest's clip
		Run(1);
		Assert.True(steth.steth_Read.activeSelf && chest.animation.IsPlaying("Chest_Scale"));
		// About 1 s in, the heartbeat sprite is roughly half filled; the 0.45 to 0.65 window
		// allows for frame timing.
		Assert.InRange(beat.wave.fillAmount, 0.45f, 0.65f);
		Vector3 on = steth.transform.position;
		steth.transform.position = V(5, 5); // off the chest and back while it snaps
		Frame();
		steth.transform.position = on;
		// Timeline: no tick at about 6.5 s after the drop, then Tick_3 by 7.1 s.
		Run(5.5f);
		Assert.Null(clip.tickName);
		Run(0.6f);
		AssertDone("Tick_3");
		AssertHome(steth);
		// There is still one particle copy after the tool is home, so moving it off the chest did
		// not finish the treatment a second time.
		Assert.Equal(1, Count("Particles(Clone)"));
	}

	[Fact]
	public void BloodPressureTakesFiveSqueezesOfTheBulb()
	{
		Scene("FeverScene");
		BpScript bp = Tool<BpScript>("BP", 2, -3, "BPStartPoint");
		bp.snapPosition = Target("BpTarget", 0);
		GameObject band = Make("Band", bp.transform);
		Animator cuff = band.AddComponent<Animator>();
		band.AddComponent<BpBandScript>();
		BpMachineScript machine = Make("BpMachine").AddComponent<BpMachineScript>();
		machine.band = band;
		machine.needle = Make("Needle", machine.transform);
		// The bulb is a solid box, not a trigger, and is parented to the machine so taps on it
		// reach the machine's hit script.
		GameObject bulb = Spot("Bulb", 3, 2, 1, false);
		bulb.transform.parent = machine.transform;
		bulb.AddComponent<BpMachineHitScript>();
		AudioSource squeeze = bulb.AddComponent<AudioSource>();

		Drag(bp, 1.2f, V(0, 0));
		Assert.True(bp.bpHelpTrigger.activeSelf);
		Assert.False(bp.shouldReturnToPosition); // let go on the arm, it stays snapped
		// Five squeezes, each turning the needle 20 degrees further; after the fifth the needle
		// reads 100.
		for (int i = 1; i <= 5; i++)
		{
			// Stopping the sound first means isPlaying proves this tap started it.
			squeeze.Stop();
			Tap(bulb);
			Assert.False(bp.bpHelpTrigger.activeSelf);
			Assert.Equal(20f * i, machine.needle.transform.localEulerAngles.y, 2);
			Assert.True(cuff.GetBool("canAnimate") && squeeze.isPlaying);
			// While BP_Check plays, canAnimate is cleared, and a second tap leaves the needle
			// where it was.
			cuff.SetState("Base Layer.BP_Check", 1); // the squeeze clip starts
			Frame();
			Assert.False(cuff.GetBool("canAnimate"));
			Tap(bulb); // not while it plays
			Assert.Equal(20f * i, machine.needle.transform.localEulerAngles.y, 2);
			Assert.Null(clip.tickName);
			// ToggleAnim and the return to Idle re-arm the cuff for the next squeeze. No tick
			// appears until all five are done.
			band.SendMessage("ToggleAnim"); // the clip's end event
			cuff.SetState("Base Layer.Idle", 1);
		}
		AssertDone("Tick_4");
		AssertHome(bp);
	}

	[Fact]
	public void ClipboardShowsTheLastToolsTickAndCloses()
	{
		Scene("FeverScene");
		// 3.2 s over the arm finishes the syringe, so the clipboard has Tick_4 to show.
		Drag(Syringe(), 3.2f, V(2, 0));
		Click("CLIP");
		Assert.True(clip.gameObject.activeSelf && clip.BG.activeSelf && clip.animation.IsPlaying("Pad_ScaleUP"));
		Assert.False(clip.tick4.activeSelf);
		// The tick appears about 1.1 s after the pad starts opening, playing its TickAnim clip.
		Run(1.1f);
		Assert.True(clip.tick4.activeSelf && clip.tick4.animation.IsPlaying("TickAnim"));
		Click("CLOSE_CLIP");
		Assert.True(clip.animation.IsPlaying("Pad_ScaleDown"));
		Run(1.1f);
		Assert.False(clip.gameObject.activeSelf || clip.BG.activeSelf);
	}

	TrayScript Tray()
	{
		// The tray is a solid 3-wide box at (4, -3) tagged Tray. startPoint sits at the same spot
		// and endPoint at (3, 0); the splinter test drops pieces at endPoint.
		TrayScript tray = Spot("Tray", 4, -3, 3, false).AddComponent<TrayScript>();
		tray.tag = "Tray";
		tray.startPoint = Make("TrayOut").transform;
		tray.startPoint.position = V(4, -3);
		tray.endPoint = Make("TrayIn").transform;
		tray.endPoint.position = V(3, 0);
		return tray;
	}

	BandAid BandAidScene()
	{
		Scene("ProcedureScene");
		Tray();
		pm.bandScreen = Off("BandScreen");
		// There are twenty bandage textures, one for each design button from B1 to B20.
		pm.bandages = Textures(20);
		// There are two help icons; the test expects Icon1 to be gone after the first scratch is
		// covered.
		Make("Icons").AddComponent<BandAidHelpIcons>().helpIcons = new List<GameObject> { Off("Icon1"), Off("Icon2") };
		Spot("Scratch1", -1, 1, 0.5f, false).tag = "Scratches";
		Spot("Scratch2", 1, 1, 0.5f, false).tag = "Scratches";
		BandAid aid = Tool<BandAid>("BandAid", -4, -3, "BandAidPosition");
		// The Clock resource holds a child ClockScript whose bandAidPrefab copies the first
		// band-aid. After each covered scratch, the test expects a new band-aid as bInstance.
		GameObject prefab = EngineHost.BuildPrefab(() => (GameObject)Object.Instantiate(aid.gameObject));
		EngineHost.RegisterResource("Clock", EngineHost.BuildPrefab(() =>
		{
			GameObject clock = Make("Clock");
			Make("Face", clock.transform).AddComponent<ClockScript>().bandAidPrefab = prefab;
			return clock;
		}));
		return aid;
	}

	[Fact]
	public void BandAidsCoverTheScratchesThenGoToTheTray()
	{
		BandAid aid = BandAidScene();
		GameObject scratch = GameObject.Find("Scratch1");
		foreach (string design in new[] { "B3", "B20" })
		{
			// The band-aid rests 0.3 s on the scratch, and the design screen appears 0.3 s after
			// that.
			Drag(aid, 0.3f, scratch.transform.position);
			Assert.False(pm.bandScreen.activeSelf);
			Run(0.3f);
			Assert.True(pm.bandScreen.activeSelf);
			Click(design);
			// The design number picks the texture: B3 gives bandages[2] and B20 gives
			// bandages[19].
			Assert.Same(pm.bandages[int.Parse(design.Substring(1)) - 1], aid.renderer.material.mainTexture);
			Assert.False(pm.bandScreen.activeSelf);
			Assert.True(aid.clock.activeSelf);
			aid.clock.GetComponentInChildren<ClockScript>().SendMessage("Process"); // the clock clip's end event
			Frame();
			Assert.True(scratch == null && !aid.clock.activeSelf);
			Assert.Same(TrayScript.instance.transform, aid.transform.parent);
			// The used band-aid stays on the tray, and a new one named BandAid becomes bInstance.
			// The loop continues with it on Scratch2.
			Assert.NotSame(aid, BandAid.bInstance);
			aid = BandAid.bInstance;
			Assert.Equal("BandAid", aid.name);
			scratch = GameObject.Find("Scratch2");
			if (design == "B3")
			{
				Assert.Equal(1, GameProperties.bandAidsRemoved);
				Assert.Equal(new[] { "Icon2" }, BandAidHelpIcons.instance.helpIcons.Select(i => i.name));
				Assert.Null(clip.tickName);
			}
		}
		Assert.Equal(2, GameProperties.bandAidsRemoved);
		AssertDone("Tick_1");
	}

	[Fact]
	public void CloseBandKeepsTheScratchDroppedToolsGoBackEscapeLeaves()
	{
		BandAid aid = BandAidScene();
		// Held 0.8 s on Scratch1 at (-1, 1), so the design screen opens. CLOSE_BAND then leaves
		// the scratch in place.
		Drag(aid, 0.8f, V(-1, 1));
		Click("CLOSE_BAND");
		Assert.False(pm.bandScreen.activeSelf || aid.clock.activeSelf);
		Assert.NotNull(GameObject.Find("Scratch1"));

		// A second band-aid at (-4, 3) becomes bInstance after a frame. Dropped at (-3, 0), away
		// from any scratch, it returns home.
		Tool<BandAid>("BandAid", -4, 3, "BandAidPosition");
		Frame();
		Drag(BandAid.bInstance, 0, V(-3, 0));
		AssertHome(BandAid.bInstance);
		ThermometerScript th = Tool<ThermometerScript>("Thermometer", 4, 3, "ThermometerStartPoint");
		Make("Tip", th.transform).AddComponent<Animator>();
		Frame();
		// A thermometer dropped at (2, 1), over no target, returns home with its help, replacement
		// and picked state cleared.
		Drag(th, 0, V(2, 1));
		AssertHome(th);
		Assert.False(th.isPicked || th.therm_help.activeSelf || th.replacementGameObject.activeSelf);
		Assert.True(th.renderer.enabled && clip.tickName == null);
		// Holding Escape for 1.2 s leaves for MapScene.
		Input.SetKey(KeyCode.Escape, true);
		Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void CottonCleansTheSmallWoundsThenOintmentTheBigOne()
	{
		Scene("ProcedureScene");
		Cotton cotton = Tool<Cotton>("Cotton", -4, -3, "CottonPosition");
		GameObject w1 = Spot("SmallWound1", -1, 1, 1, false), w2 = Spot("SmallWound2", 1, 1, 1, false);
		// 3.5 s of rubbing fades the first wound to alpha 0 or below and leaves the second at 1.
		// Tick_3 comes only after both are cleaned.
		Drag(cotton, 3.5f, w1.transform.position);
		Assert.True(w1.renderer.material.color.a <= 0 && w2.renderer.material.color.a == 1);
		Assert.Null(clip.tickName);
		Drag(cotton, 3.5f, w2.transform.position);
		Assert.True(w2.renderer.material.color.a <= 0);
		AssertDone("Tick_3");
		AssertHome(cotton);

		OintmentScript ointment = Tool<OintmentScript>("Ointment", 4, -3, "OintmentPosition");
		// There are three patch textures. After 2.5 s the wound shows the last one,
		// yellowPathes[2], and one more second removes it.
		ointment.yellowPathes = Textures(3);
		GameObject wound = Spot("BigWound", 0, 2, 1, false);
		wound.tag = "BigWound";
		Frame();
		Drag(ointment, 2.5f, wound.transform.position);
		Assert.Same(ointment.yellowPathes[2], wound.renderer.material.mainTexture);
		Drag(ointment, 1f, wound.transform.position);
		Assert.True(wound == null);
		Frame();
		// The ointment's finish adds the second particle copy and the Tick_4 tick.
		AssertDone("Tick_4", 2);
	}

	[Fact]
	public void TweezersPutThreeSplintersOnTheTray()
	{
		// By the order Patient in XrayTests uses, this is a boy with no fever, arm case.
		LevelLoaderScript.SetProcedureData(true, false, true);
		Scene("ProcedureScene");
		TrayScript tray = Tray();
		Picker picker = Tool<Picker>("Picker", -4, -3, "PickerPosition");
		picker.pickIcons = new List<GameObject>();
		foreach (Vector3 p in new[] { V(-2, 1), V(-1, 2), V(0, 1) })
		{
			GameObject spike = Spot("Splinter", p.x, p.y, 0.4f, false);
			spike.tag = "Spikes";
			// Each splinter carries a hidden ArrowSp icon that is also listed in pickIcons. The
			// list shrinks by one for each splinter moved.
			picker.pickIcons.Add(Off("ArrowSp", spike.transform));
		}
		// The order from FindGameObjectsWithTag is not tied to creation order; the loop only needs
		// three distinct splinters.
		GameObject[] spikes = GameObject.FindGameObjectsWithTag("Spikes");
		for (int i = 0; i < 3; i++)
		{
			// Each drag picks up a splinter and carries it to the tray's endPoint at (3, 0).
			Drag(picker, 0.3f, spikes[i].transform.position, tray.endPoint.position);
			// A dropped splinter stays active, loses its tag and becomes a child of the tray.
			Assert.True(spikes[i].activeSelf && spikes[i].tag == "" && spikes[i].transform.parent == tray.transform);
			Assert.False(spikes[i].transform.Find("ArrowSp").gameObject.activeSelf);
			Assert.Equal(2 - i, picker.pickIcons.Count);
			if (i < 2) Assert.Null(clip.tickName);
			AssertHome(picker);
		}
		AssertDone("Tick_1");
		Drag(picker, 0.3f, tray.transform.position); // with no splinter held
		// Still one particle copy and Tick_1, so an empty drop does not finish the treatment
		// again.
		AssertDone("Tick_1");
	}
}
