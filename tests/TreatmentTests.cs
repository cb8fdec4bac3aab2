using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The treatment scenes: ProcedureSetup, ProcedureManager, the tray's tools, the clipboard.</summary>
public class TreatmentTests : GameTest
{
	ProcedureManager pm;
	ClipBoardScript clip;
	GameObject smallTick, bigTick;

	static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
	static GameObject Off(string name, Transform parent = null) { GameObject go = Make(name, parent); go.SetActive(false); return go; }
	static Texture2D[] Textures(int n) { return Enumerable.Range(0, n).Select(i => new Texture2D(1, 1)).ToArray(); }
	static void Click(string button) { Make(button).AddComponent<DownStateLevel>().SendMessage("OnClick"); }
	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	// A box; triggers sit on the Ignore Raycast layer, so the pointer picks the tools.
	static GameObject Spot(string name, float x, float y, float size, bool trigger = true)
	{
		GameObject go = Make(name);
		go.transform.position = V(x, y);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, size, 1);
		box.isTrigger = trigger;
		if (trigger) go.layer = 2; else go.AddComponent<MeshRenderer>();
		return go;
	}

	// A target on the patient at x; above it the snap position and the point the snapping tool touches.
	static Transform Target(string name, float x, string point = null)
	{
		Spot(name, x, 0, 1.5f);
		if (point != null) Spot(point, x, 1.6f, 0.4f);
		Transform snap = Make(name + "Snap").transform;
		snap.position = V(x, 1.2f);
		return snap;
	}

	// What every treatment scene holds: camera, particles, manager, clipboard, ticks.
	void Scene(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Frame();
		MainCamera().transform.position = new Vector3(0, 0, -10);
		EngineHost.RegisterResource("TreatmentFinishParticles", EngineHost.BuildPrefab(() => Make("Particles")));
		Make("ParticleCreator").AddComponent<ParticleCreator>();
		smallTick = Off("SmallTick");
		smallTick.AddComponent<Animation>();
		bigTick = Off("BigTick");
		GameObject board = Make("ClipBoard");
		board.AddComponent<Animation>();
		clip = board.AddComponent<ClipBoardScript>();
		clip.BG = Off("BG");
		for (int i = 1; i <= 5; i++)
		{
			GameObject tick = Off("Tick" + i);
			tick.AddComponent<Animation>();
			tick.AddComponent<TickAnim>();
			typeof(ClipBoardScript).GetField("tick" + i).SetValue(clip, tick);
		}
		board.SetActive(false);
		pm = Make("ProcedureManager").AddComponent<ProcedureManager>();
		pm.clipBoard = board;
		pm.smallTick = smallTick;
		pm.bigTick = bigTick;
		pm.tickAnim = smallTick.AddComponent<TickAnim>();
	}

	// A tray item resting in its holder.
	T Tool<T>(string name, float x, float y, string holder) where T : Equipment
	{
		GameObject go = Make(name);
		go.tag = "TrayItem";
		go.transform.position = V(x, y);
		go.AddComponent<MouseDrag>();
		go.AddComponent<Rigidbody>().useGravity = false;
		T tool = go.AddComponent<T>();
		tool.startPosition = Spot(holder, x, y, 1).transform;
		tool.glowRing = Off("Glow");
		tool.replacementGameObject = Off("Held");
		tool.smallTick = smallTick;
		tool.bigTick = bigTick;
		tool.smallTickScript = pm.tickAnim;
		return tool;
	}

	// Presses on the item, drags it through the points, holding at each, then lets go.
	static void Drag(Component item, float hold, params Vector3[] points)
	{
		Camera cam = Camera.main;
		Vector3 from = item.transform.position;
		Input.mousePosition = cam.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		foreach (Vector3 to in points)
		{
			for (int i = 1; i <= 10; i++)
			{
				Input.mousePosition = cam.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f));
				EngineHost.Frame();
			}
			EngineHost.Run(hold);
			from = to;
		}
		Input.SetMouseButton(0, false);
		EngineHost.Frame();
	}

	void AssertDone(string tick, int particles = 1)
	{
		Assert.Equal(tick, clip.tickName);
		Assert.True(smallTick.activeSelf && bigTick.activeSelf && smallTick.animation["TickAnimSmall"].enabled);
		Assert.Equal(particles, Count("Particles(Clone)"));
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception"));
	}

	void AssertHome(Equipment tool)
	{
		EngineHost.Run(2.5f);
		Assert.Equal(tool.startPosition.position, tool.transform.position);
	}

	ProcedureSetup Setup(bool girl, bool free, string level)
	{
		RegisterEdition(free);
		LevelLoaderScript.SetProcedureData(!girl, true, true);
		GameProperties.body = new Texture2D(1, 1);
		LevelLoaderScript.isCharacterLoaded = true;
		Make("Ads").AddComponent<AmazonAdsInterface>();
		AmazonAds.showBannerAd(AmazonAds.ADSIZE.SIZE_728x90, AmazonAds.SCREENPOS.POS_BOTTOM, 0);
		Scene(level);
		Character character = Make("Character").AddComponent<Character>();
		character.eye = Textures(3);
		character.body_ = Spot("Body", 0, 0, 1, false);
		character.dress_ = Spot("Dress", 0, 0, 1, false);
		character.hair_ = Spot("Hair", 0, 0, 1, false);
		character.eye_ = Spot("Eye", 0, 0, 1, false);
		character.dirtPatches = Make("Dirt");
		ProcedureSetup setup = Make("ProcedureSetup").AddComponent<ProcedureSetup>();
		setup.trayEquipment = Off("Tray");
		setup.healItems = Off("HealItems");
		setup.clipBoardIcon = Off("CLIP");
		setup.goButton = Off("GO");
		setup.textur = Textures(2);
		EngineHost.Frame();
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
		EngineHost.Frame();
		Assert.True(setup == null);
		Assert.False(AmazonAds.isBannerShowing);
		Click("GO");
		EngineHost.Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("SkipXray"));
	}

	[Fact]
	public void BoyGetsTheSecondDressPaidKeepsAdsGoOutsideFeverKeepsXray()
	{
		Setup(false, false, "ProcedureScene");
		Assert.True(AmazonAds.isBannerShowing);
		Click("GO");
		EngineHost.Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("SkipXray"));
	}

	[Fact]
	public void ThermometerReadsTheFeverThenGoesBack()
	{
		Scene("FeverScene");
		ThermometerScript th = Tool<ThermometerScript>("Thermometer", -4, -3, "ThermometerStartPoint");
		GameObject tip = Make("Tip", th.transform);
		Animator anim = tip.AddComponent<Animator>();
		tip.AddComponent<ThermometerTipScript>();
		th.therm_help = Off("Help");
		th.therm_Read = Off("Reading");
		TempReading reading = th.therm_Read.AddComponent<TempReading>();
		reading.tempSprite = th.therm_Read.AddComponent<UISprite>();
		reading.temp = Make("Temp", th.therm_Read.transform);
		reading.tempRead = reading.temp.AddComponent<UILabel>();
		th.snapPosition = Target("ThermometerTarget", 0, "ThermometreSnapPoint");
		MouthAnim mouth = Make("Mouth").AddComponent<MouthAnim>();
		mouth.gameObject.AddComponent<Animation>();

		Drag(th, 1.5f, V(0, 0));
		Assert.True(anim.GetBool("canAnimate"));
		mouth.mouthBool = true; // keyed by the tip's clip
		tip.SendMessage("StartWaiting"); // the clip's event
		Assert.False(anim.GetBool("canAnimate"));
		bool blinked = false;
		for (int i = 0; i < 590; i++)
		{
			EngineHost.Frame();
			blinked |= th.therm_Read.activeSelf && !reading.temp.activeSelf;
		}
		Assert.True(blinked);
		Assert.Matches(@"^\d{3}\.\dF$", reading.tempRead.text);
		Assert.InRange(float.Parse(reading.tempRead.text.TrimEnd('F')), 102.1f, 105.7f);
		Assert.Null(clip.tickName);
		EngineHost.Run(0.2f);
		AssertDone("Tick_1");
		Assert.True(mouth.animation.IsPlaying("Mouth_Scale"));
		AssertHome(th);
		Assert.False(th.therm_Read.activeSelf);
	}

	SyringeScript Syringe()
	{
		SyringeScript syringe = Tool<SyringeScript>("Syringe", 2, -3, "SyringeStartPoint");
		syringe.syrin_help = Off("Help");
		syringe.targetGameObject = Make("ArmGlow").AddComponent<TrayItemComponent>();
		syringe.snapPosition = Target("SyringeSnapPointTarget", 2);
		return syringe;
	}

	[Fact]
	public void TonicFromTheSpoonThenTheInjection()
	{
		Scene("FeverScene");
		TonicScript tonic = Tool<TonicScript>("Tonic", -2, -3, "TonicStartPoint");
		tonic.tonic_help = Off("Help");
		GameObject spoonObject = Make("Spoon", tonic.transform);
		spoonObject.AddComponent<Animator>();
		spoonObject.AddComponent<MeshRenderer>();
		SpoonScript spoon = spoonObject.AddComponent<SpoonScript>();
		spoon.originalTex = new Texture2D(1, 1);
		spoon.spoonTex = new Texture2D(1, 1);
		tonic.snapPosition = Target("TonicSnapPointTarget", 0, "TonicSnapPoint");
		MouthSpAnim mouth = Make("Mouth").AddComponent<MouthSpAnim>();
		mouth.gameObject.AddComponent<Animation>();
		SyringeScript syringe = Syringe();

		Drag(tonic, 2.5f, V(0, 0));
		mouth.mouthspBool = true; // keyed by the spoon's clip
		Assert.Same(spoon.spoonTex, spoonObject.renderer.material.mainTexture);
		AssertDone("Tick_2");
		EngineHost.Frame();
		Assert.True(mouth.animation.IsPlaying("Mouth_Scale"));
		AssertHome(tonic);
		Assert.Same(spoon.originalTex, spoonObject.renderer.material.mainTexture);

		Drag(syringe, 2.6f, V(2, 0));
		Assert.Equal("Tick_2", clip.tickName);
		EngineHost.Run(0.4f);
		AssertDone("Tick_4", 2);
		AssertHome(syringe);
	}

	[Fact]
	public void StethoscopeOnTheChestSweepsTheHeartbeatThenTicks()
	{
		Scene("FeverScene");
		StethoscopeScript steth = Tool<StethoscopeScript>("Stethoscope", 2, -3, "StethoscopeStartPoint");
		steth.steth_help = Off("Help");
		steth.steth_Read = Off("Beat");
		HeartBeat beat = steth.steth_Read.AddComponent<HeartBeat>();
		beat.wave = steth.steth_Read.AddComponent<UISprite>();
		beat.wave.fillAmount = 0;
		steth.snapPosition = Target("StethTarget", 0);
		ChestAnim chest = Make("Chest").AddComponent<ChestAnim>();
		chest.gameObject.AddComponent<Animation>();

		Drag(steth, 0, V(0, 0));
		chest.chestBool = true; // keyed by the chest's clip
		EngineHost.Run(1);
		Assert.True(steth.steth_Read.activeSelf && chest.animation.IsPlaying("Chest_Scale"));
		Assert.InRange(beat.wave.fillAmount, 0.45f, 0.65f);
		EngineHost.Run(5.5f);
		Assert.Null(clip.tickName);
		EngineHost.Run(0.6f);
		AssertDone("Tick_3");
		AssertHome(steth);
	}

	[Fact]
	public void BloodPressureTakesFiveSqueezesOfTheBulb()
	{
		Scene("FeverScene");
		BpScript bp = Tool<BpScript>("BP", 2, -3, "BPStartPoint");
		bp.bp_help = Off("Help");
		bp.bpHelpTrigger = Off("Hint");
		bp.snapPosition = Target("BpTarget", 0);
		GameObject band = Make("Band", bp.transform);
		Animator cuff = band.AddComponent<Animator>();
		band.AddComponent<BpBandScript>();
		BpMachineScript machine = Make("BpMachine").AddComponent<BpMachineScript>();
		machine.band = band;
		machine.needle = Make("Needle", machine.transform);
		GameObject bulb = Spot("Bulb", 3, 2, 1, false);
		bulb.transform.parent = machine.transform;
		bulb.AddComponent<BpMachineHitScript>();
		AudioSource squeeze = bulb.AddComponent<AudioSource>();

		Drag(bp, 1.2f, V(0, 0));
		Assert.True(bp.bpHelpTrigger.activeSelf);
		for (int i = 1; i <= 5; i++)
		{
			squeeze.Stop();
			Tap(bulb);
			Assert.False(bp.bpHelpTrigger.activeSelf);
			Assert.Equal(20f * i, machine.needle.transform.localEulerAngles.y, 2);
			Assert.True(cuff.GetBool("canAnimate") && squeeze.isPlaying);
			cuff.SetState("Base Layer.BP_Check", 1); // the squeeze clip starts
			EngineHost.Frame();
			Assert.False(cuff.GetBool("canAnimate"));
			Tap(bulb); // not while it plays
			Assert.Equal(20f * i, machine.needle.transform.localEulerAngles.y, 2);
			Assert.Null(clip.tickName);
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
		Drag(Syringe(), 3.2f, V(2, 0));
		Click("CLIP");
		Assert.True(clip.gameObject.activeSelf && clip.BG.activeSelf && clip.animation.IsPlaying("Pad_ScaleUP"));
		Assert.False(clip.tick4.activeSelf);
		EngineHost.Run(1.1f);
		Assert.True(clip.tick4.activeSelf && clip.tick4.animation.IsPlaying("TickAnim"));
		Click("CLOSE_CLIP");
		Assert.True(clip.animation.IsPlaying("Pad_ScaleDown"));
		EngineHost.Run(1.1f);
		Assert.False(clip.gameObject.activeSelf || clip.BG.activeSelf);
	}

	TrayScript Tray()
	{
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
		pm.bandages = Textures(20);
		Make("Icons").AddComponent<BandAidHelpIcons>().helpIcons = new List<GameObject> { Off("Icon1"), Off("Icon2") };
		Spot("Scratch1", -1, 1, 0.5f, false).tag = "Scratches";
		Spot("Scratch2", 1, 1, 0.5f, false).tag = "Scratches";
		BandAid aid = Tool<BandAid>("BandAid", -4, -3, "BandAidPosition");
		aid.band_help = Off("Help");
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
			Drag(aid, 0.3f, scratch.transform.position);
			Assert.False(pm.bandScreen.activeSelf);
			EngineHost.Run(0.3f);
			Assert.True(pm.bandScreen.activeSelf);
			Click(design);
			Assert.Same(pm.bandages[int.Parse(design.Substring(1)) - 1], aid.renderer.material.mainTexture);
			Assert.False(pm.bandScreen.activeSelf);
			Assert.True(aid.clock.activeSelf);
			aid.clock.GetComponentInChildren<ClockScript>().SendMessage("Process"); // the clock clip's end event
			EngineHost.Frame();
			Assert.True(scratch == null && !aid.clock.activeSelf);
			Assert.Same(TrayScript.instance.transform, aid.transform.parent);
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
		Drag(aid, 0.8f, V(-1, 1));
		Click("CLOSE_BAND");
		Assert.False(pm.bandScreen.activeSelf || aid.clock.activeSelf);
		Assert.NotNull(GameObject.Find("Scratch1"));

		BandAid next = Tool<BandAid>("BandAid", -4, 3, "BandAidPosition");
		next.band_help = Off("Help");
		EngineHost.Frame();
		Drag(next, 0, V(-3, 0));
		AssertHome(next);
		ThermometerScript th = Tool<ThermometerScript>("Thermometer", 4, 3, "ThermometerStartPoint");
		th.therm_help = Off("Help");
		Make("Tip", th.transform).AddComponent<Animator>();
		EngineHost.Frame();
		Drag(th, 0, V(2, 1));
		AssertHome(th);
		Assert.False(th.isPicked || th.therm_help.activeSelf || th.replacementGameObject.activeSelf);
		Assert.True(th.renderer.enabled && clip.tickName == null);
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void CottonCleansTheSmallWoundsThenOintmentTheBigOne()
	{
		Scene("ProcedureScene");
		Cotton cotton = Tool<Cotton>("Cotton", -4, -3, "CottonPosition");
		cotton.cott_help = Off("Help");
		cotton.arrow1 = Off("Arrow1");
		cotton.arrow2 = Off("Arrow2");
		GameObject w1 = Spot("SmallWound1", -1, 1, 1, false), w2 = Spot("SmallWound2", 1, 1, 1, false);
		Drag(cotton, 3.5f, w1.transform.position);
		Assert.True(w1.renderer.material.color.a <= 0 && w2.renderer.material.color.a == 1);
		Assert.Null(clip.tickName);
		Drag(cotton, 3.5f, w2.transform.position);
		Assert.True(w2.renderer.material.color.a <= 0);
		AssertDone("Tick_3");
		AssertHome(cotton);

		OintmentScript ointment = Tool<OintmentScript>("Ointment", 4, -3, "OintmentPosition");
		ointment.help_oint = Off("Help");
		ointment.arrowBw = Off("Arrow");
		ointment.yellowPathes = Textures(3);
		GameObject wound = Spot("BigWound", 0, 2, 1, false);
		wound.tag = "BigWound";
		EngineHost.Frame();
		Drag(ointment, 2.5f, wound.transform.position);
		Assert.Same(ointment.yellowPathes[2], wound.renderer.material.mainTexture);
		Drag(ointment, 1f, wound.transform.position);
		Assert.True(wound == null);
		EngineHost.Frame();
		AssertDone("Tick_4", 2);
	}

	[Fact]
	public void TweezersPutThreeSplintersOnTheTray()
	{
		LevelLoaderScript.SetProcedureData(true, false, true);
		Scene("ProcedureScene");
		TrayScript tray = Tray();
		Picker picker = Tool<Picker>("Picker", -4, -3, "PickerPosition");
		picker.picker_Help = Off("Help");
		picker.pickIcons = new List<GameObject>();
		foreach (Vector3 p in new[] { V(-2, 1), V(-1, 2), V(0, 1) })
		{
			GameObject spike = Spot("Splinter", p.x, p.y, 0.4f, false);
			spike.tag = "Spikes";
			picker.pickIcons.Add(Off("ArrowSp", spike.transform));
		}
		GameObject[] spikes = GameObject.FindGameObjectsWithTag("Spikes");
		for (int i = 0; i < 3; i++)
		{
			Drag(picker, 0.3f, spikes[i].transform.position, tray.endPoint.position);
			Assert.True(spikes[i].activeSelf && spikes[i].tag == "" && spikes[i].transform.parent == tray.transform);
			Assert.False(spikes[i].transform.Find("ArrowSp").gameObject.activeSelf);
			Assert.Equal(2 - i, picker.pickIcons.Count);
			if (i < 2) Assert.Null(clip.tickName);
			AssertHome(picker);
		}
		AssertDone("Tick_1");
	}
}
