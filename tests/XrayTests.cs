/*
 * Builds XrayScene through EngineHost.SceneBuilder and drives the X-ray, fracture repair and
 * checkout in it. Patient sets the procedure data and installs a builder: it calls BuildXrayScene
 * for XrayScene and, for other levels except MapScene, adds a ProcedureManager with GO and
 * TOXRAY_BT buttons. Load loads a level and lets 0.05 s run. BuildXrayScene fills limbs, items,
 * cutOut, box and the screen fields, so tests read these only after XrayScene has loaded. Tests
 * click buttons by name, drag with DragTo, and check activity, textures and the particle count.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Xunit.Assert;

// The X-ray, the fracture repair and the checkout in XrayScene.
public class XrayTests : GameTest
{
	/// <summary>
	/// Set by BuildXrayScene each time XrayScene is built.
	/// </summary>
	GameObject xraySc, trayElements, popScreen, toySc, checkoutSc, arms, box;
	GameObject[] limbs;
	XrayItemManagement items;
	XRayCutOutScript cutOut;
	/// <summary>
	/// Names like Pop1 to Pop12 make a failed Same show which texture came back. Index i - 1
	/// matches button P, D or T number i.
	/// </summary>
	readonly Texture2D[] pops = Textures("Pop", 12), dresses = Textures("Dress", 4), boyDresses = Textures("BoyDress", 4), toys = Textures("Toy", 4);
	readonly Texture2D girlDress = new Texture2D(1, 1), clampTexture = new Texture2D(1, 1);

	/// <summary>
	/// Numbered from 1: Textures("Pop", 12) gives Pop1 to Pop12.
	/// </summary>
	static Texture2D[] Textures(string name, int count) { return Enumerable.Range(1, count).Select(i => new Texture2D(1, 1) { name = name + i }).ToArray(); }

	/// <summary>
	/// A null parent puts the box at the root. size sets a cube collider, 0.5 by default.
	/// </summary>
	static GameObject Box(string name, GameObject parent, Vector3 position, string tag = "Untagged", float size = 0.5f)
	{
		var go = Make(name, parent ? parent.transform : null); go.transform.position = position; go.tag = tag;
		go.AddComponent<BoxCollider>().size = Vector3.one * size;
		return go;
	}

	static void Button(string name, GameObject parent) { Make(name, parent.transform).AddComponent<DownStateLevel>(); }

	static void Click(string name)
	{
		// GameObject.Find skips inactive objects, so the click also checks that the button's
		// screen is open, and it fails with the button's name if not.
		True(Find(name), name + " is not on screen");
		Find(name).SendMessage("OnClick");
	}

	static GameObject Off(GameObject go) { go.SetActive(false); return go; }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static string Level { get { return Application.loadedLevelName; } }
	static void Frame() { EngineHost.Frame(); }
	static void Run(float seconds) { EngineHost.Run(seconds); }

	static Texture Shown(GameObject picture) { return picture.GetComponent<UITexture>().mainTexture; }

	/// <summary>
	/// The particle prefab holds one ParticleSystem, so this count equals the number of finished
	/// stages.
	/// </summary>
	static int Particles() { return Object.FindObjectsOfType<ParticleSystem>().Length; }

	// Presses on the item, moves the pointer through world points, holding a moment at each, and lets go.
	static void DragTo(GameObject item, params Vector3[] points)
	{
		// Unlike the smooth drag in TreatmentTests, the pointer jumps straight to each point and
		// waits 0.1 s there.
		Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
		Input.SetMouseButton(0, true);
		Frame();
		foreach (Vector3 point in points)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(point);
			Run(0.1f);
		}
		Input.SetMouseButton(0, false);
		Frame();
	}

	static T Tool<T>(string name, GameObject parent, float x) where T : Equipment
	{
		// A tray item as the scene holds it: draggable, with a kinematic body and a start spot.
		var go = Box(name, parent, new Vector3(x, -3.5f, 0), "TrayItem");
		go.AddComponent<MouseDrag>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		// The start marker sits at the tool's own spot, (x, -3.5), so that is where the tool
		// returns.
		var tool = go.AddComponent<T>(); tool.startPosition = Make(name + "Position").transform; tool.startPosition.position = go.transform.position;
		return tool;
	}

	GameObject Limb(string name, GameObject clampPrefab)
	{
		// Lays out one limb under XraySc: an X-ray trigger at y 2.5, three Spikes bones at x -1, 0
		// and 1 with y 3.5, the plier target at 1.5, two clamp targets at y 0.5, the POPTarget at
		// -0.5, and an AnimatedQuad with three Cut textures.
		var limb = Make(name, xraySc.transform);
		Box("XRayTarget", limb, new Vector3(0, 2.5f, 0)).GetComponent<Collider>().isTrigger = true;
		var bones = Make("BonePieces", limb.transform);
		for (int i = 0; i < 3; i++) Box("Bone" + i, bones, new Vector3(i - 1, 3.5f, 0), "Spikes");
		Box("CuttingPlierTarget", limb, new Vector3(0, 1.5f, 0), "CuttingPlierTarget");
		var clamps = Make("MetalClampTargets", limb.transform);
		for (int i = 0; i < 2; i++)
		{
			// i * 2 - 1 places the two clamp targets at x -1 and x 1.
			var target = Box("ClampTarget" + i, clamps, new Vector3(i * 2 - 1, 0.5f, 0), "MetalClampTarget");
			target.AddComponent<Rigidbody>().useGravity = false;
			target.AddComponent<MeshRenderer>();
			// Each clamp target holds the clamp prefab and the shared clampTexture, which is
			// checked after a clamp lands.
			var script = target.AddComponent<MetalClampTargetScript>(); script.metalClampPrefab = clampPrefab; script.metalTexture = clampTexture;
		}
		Box("POPTarget", limb, new Vector3(0, -0.5f, 0), "POPTarget");
		Make("AnimatedQuad", limb.transform).AddComponent<MeshRenderer>().gameObject.AddComponent<AnimatedArm>().textures = Textures("Cut", 3);
		return limb;
	}

	// XrayScene: the X-ray screen with the four limbs and the X-ray box, the tray, the pickers and the checkout.
	void BuildXrayScene()
	{
		// The resolution is portrait 1080 by 1920. The first test expects XRayArms scaled to
		// 0.5625 on x, which is 1080 / 1920.
		Screen.SetResolution(1080, 1920, true);
		var camera = MainCamera(); camera.orthographic = true; camera.transform.position = new Vector3(0, 0, -10);
		EngineHost.RegisterResource("ParticleSound", new AudioClip());
		EngineHost.RegisterResource("TreatmentFinishParticles", EngineHost.BuildPrefab(() => new GameObject("P", typeof(ParticleSystem))));
		Make("ParticleCreator").AddComponent<ParticleCreator>();
		items = Make("XrayItemManagement").AddComponent<XrayItemManagement>();
		xraySc = Make("XraySc");
		arms = Make("XRayArms", xraySc.transform).AddComponent<Stretch>().gameObject;
		trayElements = Make("TrayElements");
		// The clamp prefab builds a MetalClamp tool linked to the shared hidden MetalHelp. One
		// copy is placed in the scene below, and the targets hold the prefab.
		GameObject clampHelp = Off(Make("MetalHelp")), clampPrefab = EngineHost.BuildPrefab(() =>
		{
			var clamp = Tool<MetalClampScript>("MetalClamp", null, 0);
			clamp.metal_help = clampHelp;
			return clamp.gameObject;
		});
		limbs = new[] { "LeftArm", "RightArm", "LeftLeg", "RightLeg" }.Select(n => Limb(n, clampPrefab)).ToArray();
		items.leftHand = limbs[0]; items.rigtHand = limbs[1]; items.leftLeg = limbs[2]; items.rightLeg = limbs[3];
		var loader = Make("XRayObjectsLoader").AddComponent<XRayObjectsLoaderScript>();
		loader.targetsArm = new[] { limbs[0], limbs[1] }; loader.targetsLeg = new[] { limbs[2], limbs[3] };

		// The collider is 5 wide at scale 0.2, so about 1 unit across in the world.
		box = Box("XRayBox", xraySc, new Vector3(-1.5f, -1, 0), "Untagged", 5); box.transform.localScale = Vector3.one * 0.2f;
		box.AddComponent<Rigidbody>().isKinematic = true;
		box.AddComponent<MouseDrag>();
		cutOut = box.AddComponent<XRayCutOutScript>();
		cutOut.handIcon = Make("HandIcon", xraySc.transform);
		cutOut.UIBackButton = Off(Make("BackButton", xraySc.transform));
		cutOut.rightButton = Off(Make("RightButton", xraySc.transform));
		Button("TOCHECK_BT", xraySc);

		Tool<Picker>("Picker", trayElements, -2);
		var plier = Tool<CuttingPlayerScript>("CuttingPlier", trayElements, -1); plier.cott_help = Off(Make("PlierHelp"));
		plier.cuttingPlierCopy = Off(Make("CuttingPlierCopy", xraySc.transform));
		plier.cuttingPlierCopy.AddComponent<CuttingPlierAnimation>().cuttingPlier = plier.gameObject;
		// Renamed to drop "(Clone)", so Find("MetalClamp") reaches this copy.
		var sceneClamp = (GameObject)Object.Instantiate(clampPrefab); sceneClamp.name = "MetalClamp";
		Tool<PopScript>("POP", trayElements, 1).pop_help = Off(Make("PopHelp"));
		var tray = Box("BoneTray", trayElements, new Vector3(2, -1.5f, 0), "Tray", 1);
		tray.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f); // flat, under the tools
		var trayScript = tray.AddComponent<TrayScript>(); trayScript.startPoint = tray.transform; trayScript.endPoint = Make("TrayIn").transform;
		trayScript.endPoint.position = new Vector3(2, -1, 0);
		// Three hidden bones on the tray, Bone0 to Bone2. The test expects Bone i to show once
		// piece i arrives.
		trayScript.bonePieces = Enumerable.Range(0, 3).Select(i => Off(Make("Bone" + i, tray.transform))).ToArray();

		popScreen = Off(Make("PopScreen"));
		checkoutSc = Off(Make("CheckoutSc"));
		var checkout = checkoutSc.AddComponent<CheckOutScript>(); checkout.girlDress = girlDress;
		GameObject[] girl = Character("Girl"), boy = Character("Boy");
		checkout.characterGirl = girl[0]; checkout.girlDressTex = girl[2]; checkout.toygirl = girl[3];
		checkout.characterBoy = boy[0]; checkout.boyDressTex = boy[2]; checkout.toyBoy = boy[3];
		checkout.girlDressScene = Off(Make("GirlDresses", checkoutSc.transform));
		checkout.boyDressScene = Off(Make("BoyDresses", checkoutSc.transform));
		toySc = Off(Make("Toys", checkoutSc.transform));
		// P1 to P12 go on the pop screen; D1 to D4 go in both dress scenes, and T1 to T4 in the
		// toy scene.
		for (int i = 1; i <= 12; i++)
		{
			Button("P" + i, popScreen);
			if (i > 4) continue;
			Button("D" + i, checkout.girlDressScene);
			Button("D" + i, checkout.boyDressScene);
			Button("T" + i, toySc);
		}
		Button("CLOSE_POP", popScreen);
		Button("CLOSE_DRESS", checkout.girlDressScene);
		// Both dress scenes hold a CLOSE_DRESS button. Click reaches the one in the active scene.
		Button("CLOSE_DRESS", checkout.boyDressScene);
		Button("CLOSE_TOY", toySc);
		foreach (string name in new[] { "OPEN_DRESS", "OPEN_TOY", "NEXT_LEVEL" }) Button(name, checkoutSc);

		var manager = Make("ProcedureManager").AddComponent<ProcedureManager>();
		manager.XraySc = xraySc; manager.checkoutSc = checkoutSc; manager.TrayElements = trayElements; manager.popScreen = popScreen;
		manager.popTextures = pops; manager.toySc = toySc; manager.dresses = dresses; manager.boyDresses = boyDresses; manager.toys = toys;
	}

	// A checkout character with its hair, dress and toy pictures.
	GameObject[] Character(string name)
	{
		var who = Make(name, checkoutSc.transform);
		// Element 0 is the character, followed by the Hair, Dress and Toy pictures, so [2] is the
		// dress and [3] the toy.
		return new[] { who }.Concat(new[] { "Hair", "Dress", "Toy" }.Select(p => Make(p, who.transform).AddComponent<UITexture>().gameObject)).ToArray();
	}

	// The game as it reaches XrayScene: a patient set by LevelLoaderScript, and the scenes it passes through.
	void Patient(bool isBoy, bool isFever, bool isArm)
	{
		RegisterEdition(false);
		LevelLoaderScript.SetProcedureData(isBoy, isFever, isArm);
		// MapScene gets nothing built, and other non-X-ray levels get only the manager and its two
		// buttons.
		EngineHost.SceneBuilder = level =>
		{
			if (level == "XrayScene") BuildXrayScene();
			else if (level != "MapScene")
			{
				var screen = Make("ProcedureManager").AddComponent<ProcedureManager>().gameObject;
				Button("GO", screen);
				Button("TOXRAY_BT", screen);
			}
		};
	}

	void Load(string level)
	{
		Application.LoadLevel(level);
		Run(0.05f);
	}

	/// <summary>
	/// The chosen limb is the parent of items.pop, the limb whose POPTarget the manager picked.
	/// </summary>
	GameObject ChosenLimb() { return items.pop.transform.parent.gameObject; }

	[Fact]
	public void ToXrayButtonOpensTheXrayAndTheBoxOnTheTargetShowsTheButtons()
	{
		Patient(false, false, true);
		Load("ProcedureScene");
		Click("TOXRAY_BT");
		Run(1.2f);
		Equal("XrayScene", Level);

		// The test expects isLeftBody to be "left" or "right", giving index 0 or 1, which matches
		// LeftArm or RightArm.
		var side = System.Array.IndexOf(new[] { "left", "right" }, GameProperties.isLeftBody);
		Equal(new[] { side == 0, side == 1, false, false }, limbs.Select(l => l.activeSelf));
		Same(limbs[side], ChosenLimb());
		False(items.cuttingPlier.activeSelf || items.metalClamp.activeSelf || items.pop.activeSelf);
		Equal(new Vector3(0.5625f, 1, 1), arms.transform.localScale);

		DragTo(box, limbs[side].transform.FindChild("XRayTarget").position);
		// The hand icon is expected to be destroyed once the box is dropped on the target; the two
		// buttons appear a second later.
		False(cutOut.handIcon);
		False(cutOut.UIBackButton.activeSelf || cutOut.rightButton.activeSelf);
		Run(1);
		True(cutOut.UIBackButton.activeSelf && cutOut.rightButton.activeSelf);
	}

	[Fact]
	public void FractureRepairOpensItsStagesInOrderUpToTheCastDesign()
	{
		Patient(true, false, false);
		Load("XrayScene");
		GameObject limb = ChosenLimb(), picker = Find("Picker"), tray = Find("BoneTray");
		Same(limbs[2 + System.Array.IndexOf(new[] { "left", "right" }, GameProperties.isLeftBody)], limb); // a leg, by the side drawn
		var bones = Enumerable.Range(0, 3).Select(i => limb.transform.FindChild("BonePieces").GetChild(i).gameObject).ToArray();
		for (int i = 0; i < 3; i++)
		{
			False(items.cuttingPlier.activeSelf);
			// A picker holds one piece at a time: passing over the next one leaves it.
			DragTo(picker, bones[i].transform.position, bones[(i + 1) % 3].transform.position, tray.transform.position);
			// The next piece is left in place, or already destroyed on the last pass, when it is
			// bones[0].
			True(bones[(i + 1) % 3] == null || bones[(i + 1) % 3].activeSelf);
			True(tray.transform.FindChild("Bone" + i).gameObject.activeSelf);
			False(bones[i]);
		}
		// All three pieces give one particle copy. After 2.5 s, an empty trip from the tray adds
		// none, and the plier stage opens.
		Equal(1, Particles());
		Run(2.5f);
		DragTo(picker, tray.transform.position); // back from the tray with no piece held
		Equal(1, Particles());
		True(items.cuttingPlier.activeSelf);
		False(items.metalClamp.activeSelf);

		GameObject plier = Find("CuttingPlier"), copy = Find("CuttingPlier").GetComponent<CuttingPlayerScript>().cuttingPlierCopy;
		var cut = items.animatedQuad.GetComponent<AnimatedArm>().textures;
		// Dropping the plier on its target hides the real plier, shows its copy and a Cut texture,
		// and opens the clamp stage at once.
		DragTo(plier, items.cuttingPlier.transform.position);
		True(copy.activeSelf);
		False(plier.renderer.enabled);
		Contains(items.animatedQuad.renderer.material.mainTexture, cut);
		True(items.metalClamp.activeSelf);
		copy.SendMessage("StopAnimation"); // the event at the end of the copy's clip
		False(copy.activeSelf);
		True(plier.renderer.enabled);
		Equal(2, Particles());
		// The animated quad is hidden 0.6 s after the copy stops.
		Run(0.6f);
		False(items.animatedQuad.activeSelf);

		Transform[] targets = { items.metalClamp.transform.GetChild(0), items.metalClamp.transform.GetChild(1) };
		DragTo(Find("MetalClamp"), targets[0].position);
		// The first clamp takes clampTexture on target 0, while the cast stays hidden until both
		// are placed.
		Same(clampTexture, targets[0].renderer.material.mainTexture);
		False(items.pop.activeSelf);
		DragTo(Find("MetalClamp"), targets[1].position); // the one the first target put back
		Same(clampTexture, targets[1].renderer.material.mainTexture);
		True(items.pop.activeSelf);
		Equal(3, Particles());

		var pop = Find("POP");
		DragTo(pop, items.pop.transform.position);
		// The pop screen opens 0.3 s after the cast lands, and P5 puts pops[4] on the cast.
		Run(0.3f);
		True(popScreen.activeSelf);
		Click("P5");
		Same(pops[4], pop.renderer.material.mainTexture);
		False(popScreen.activeSelf);
		// The fourth particle copy arrives 1.1 s later and marks the end of the repair.
		Run(1.1f);
		Equal(4, Particles());
	}

	[Fact]
	public void CheckoutDressesTheGirlGivesHerAToyAndFadesToTheMap()
	{
		Patient(false, false, true);
		GameProperties.hair = new Texture2D(1, 1);
		Load("XrayScene");
		Click("TOCHECK_BT");
		Frame();
		True(checkoutSc.activeSelf);
		False(xraySc.activeSelf || trayElements.activeSelf);
		var checkout = checkoutSc.GetComponent<CheckOutScript>();
		True(checkout.characterGirl.activeSelf && !checkout.characterBoy.activeSelf);
		Same(GameProperties.hair, Shown(checkout.characterGirl.transform.FindChild("Hair").gameObject));
		// Before any choice, the girl's dress picture shows checkout.girlDress.
		Same(girlDress, Shown(checkout.girlDressTex));

		// The dress scene is open on arrival, so CLOSE_DRESS can be clicked first.
		Click("CLOSE_DRESS");
		False(checkout.girlDressScene.activeSelf);
		Click("OPEN_DRESS");
		Click("D3");
		Same(dresses[2], Shown(checkout.girlDressTex));
		False(checkout.girlDressScene.activeSelf);

		Click("OPEN_TOY");
		Click("CLOSE_TOY");
		False(toySc.activeSelf);
		Click("OPEN_TOY");
		Click("T2");
		False(toySc.activeSelf);
		Run(0.15f); // the toy comes 0.2 s later
		Null(Shown(checkout.toygirl));
		Run(0.1f);
		Same(toys[1], Shown(checkout.toygirl));

		Click("NEXT_LEVEL");
		Run(1.2f);
		Equal("MapScene", Level);
	}

	[Fact]
	public void FeverPatientSkipsTheXrayToCheckoutButTheNextPatientDoesNot()
	{
		Patient(true, true, true);
		Load("FeverScene");
		Click("GO");
		Run(1.2f);
		Equal("XrayScene", Level);
		// A fever patient stores SkipXray = 1, and XrayScene opens straight on the checkout.
		Equal(1, PlayerPrefs.GetInt("SkipXray"));
		True(checkoutSc.activeSelf);
		False(xraySc.activeSelf || trayElements.activeSelf);

		// A new patient without fever, coming from ProcedureScene, gets the X-ray screen and tray
		// again, so the skip does not carry over.
		LevelLoaderScript.SetProcedureData(false, false, false);
		Load("ProcedureScene");
		Click("GO");
		Run(1.2f);
		Equal("XrayScene", Level);
		True(xraySc.activeSelf && trayElements.activeSelf);
		False(checkoutSc.activeSelf);
	}

	[Fact]
	public void EachDesignDressAndToyButtonGivesItsOwnTexture()
	{
		Patient(true, false, true);
		Load("XrayScene");
		for (int i = 1; i <= 12; i++)
		{
			// A choice closes the pop screen, so it is reopened by hand before each button.
			popScreen.SetActive(true);
			Click("P" + i);
			Same(pops[i - 1], Find("POP").renderer.material.mainTexture);
			False(popScreen.activeSelf);
		}
		popScreen.SetActive(true);
		Click("CLOSE_POP");
		False(popScreen.activeSelf);

		Click("TOCHECK_BT");
		Frame();
		var checkout = checkoutSc.GetComponent<CheckOutScript>();
		True(checkout.characterBoy.activeSelf && !checkout.characterGirl.activeSelf);
		for (int i = 1; i <= 4; i++)
		{
			Click("OPEN_DRESS");
			Click("D" + i);
			Same(boyDresses[i - 1], Shown(checkout.boyDressTex));
			False(checkout.boyDressScene.activeSelf);
			Click("OPEN_TOY");
			Click("T" + i);
			// 0.25 s covers the 0.2 s delay before the toy appears.
			Run(0.25f);
			Same(toys[i - 1], Shown(checkout.toyBoy));
		}
		// A boy patient leaves the girl's dress picture unset.
		Null(Shown(checkout.girlDressTex));
	}
}
