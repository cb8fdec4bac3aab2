using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 10: the X-ray, the fracture repair and the checkout in XrayScene.</summary>
public class XrayTests : GameTest
{
	GameObject xraySc, trayElements, popScreen, toySc, checkoutSc, arms, box;
	GameObject[] limbs;
	XrayItemManagement items;
	XRayCutOutScript cutOut;
	readonly Texture2D[] pops = Textures("Pop", 12), dresses = Textures("Dress", 4), boyDresses = Textures("BoyDress", 4), toys = Textures("Toy", 4);
	readonly Texture2D girlDress = new Texture2D(1, 1), clampTexture = new Texture2D(1, 1);

	static Texture2D[] Textures(string name, int count)
	{
		return Enumerable.Range(1, count).Select(i => new Texture2D(1, 1) { name = name + i }).ToArray();
	}

	static GameObject Box(string name, GameObject parent, Vector3 position, string tag = "Untagged", float size = 0.5f)
	{
		GameObject go = Make(name, parent ? parent.transform : null);
		go.transform.position = position;
		go.tag = tag;
		go.AddComponent<BoxCollider>().size = Vector3.one * size;
		return go;
	}

	static void Button(string name, GameObject parent) { Make(name, parent.transform).AddComponent<DownStateLevel>(); }

	static void Click(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button, name + " is not on screen");
		button.SendMessage("OnClick");
	}

	static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	static void Picture(string name, GameObject parent) { Make(name, parent.transform).AddComponent<UITexture>(); }

	static Texture Shown(GameObject picture) { return picture.GetComponent<UITexture>().mainTexture; }

	static int Particles() { return Object.FindObjectsOfType<ParticleSystem>().Length; }

	/// <summary>Presses on the item, moves the pointer through world points, holding a moment at each, and lets go.</summary>
	static void DragTo(GameObject item, params Vector3[] points)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		foreach (Vector3 point in points)
		{
			Input.mousePosition = Camera.main.WorldToScreenPoint(point);
			EngineHost.Run(0.1f);
		}
		Input.SetMouseButton(0, false);
		EngineHost.Frame();
	}

	static T Tool<T>(string name, GameObject parent, float x) where T : Equipment
	{
		GameObject go = Make(name, parent ? parent.transform : null);
		go.tag = "TrayItem";
		// A tray item as the scene holds it: draggable, with a kinematic body and a start spot.
		go.transform.position = new Vector3(x, -3.5f, 0);
		go.AddComponent<MouseDrag>();
		go.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
		go.AddComponent<Rigidbody>().isKinematic = true;
		T tool = go.AddComponent<T>();
		tool.startPosition = Make(name + "Position").transform;
		tool.startPosition.position = go.transform.position;
		return tool;
	}

	GameObject Limb(string name, GameObject clampPrefab)
	{
		GameObject limb = Make(name, xraySc.transform);
		Box("XRayTarget", limb, new Vector3(0, 2.5f, 0)).GetComponent<Collider>().isTrigger = true;
		GameObject bones = Make("BonePieces", limb.transform);
		for (int i = 0; i < 3; i++) Box("Bone" + i, bones, new Vector3(i - 1, 3.5f, 0), "Spikes");
		Box("CuttingPlierTarget", limb, new Vector3(0, 1.5f, 0), "CuttingPlierTarget");
		GameObject clamps = Make("MetalClampTargets", limb.transform);
		for (int i = 0; i < 2; i++)
		{
			GameObject target = Box("ClampTarget" + i, clamps, new Vector3(i * 2 - 1, 0.5f, 0), "MetalClampTarget");
			target.AddComponent<Rigidbody>().useGravity = false;
			target.AddComponent<MeshRenderer>();
			MetalClampTargetScript script = target.AddComponent<MetalClampTargetScript>();
			script.metalClampPrefab = clampPrefab;
			script.metalTexture = clampTexture;
		}
		Box("POPTarget", limb, new Vector3(0, -0.5f, 0), "POPTarget");
		GameObject quad = Make("AnimatedQuad", limb.transform);
		quad.AddComponent<MeshRenderer>();
		quad.AddComponent<AnimatedArm>().textures = Textures("Cut", 3);
		return limb;
	}

	/// <summary>XrayScene: the X-ray screen with the four limbs and the X-ray box, the tray, the pickers and the checkout.</summary>
	void BuildXrayScene()
	{
		Screen.SetResolution(1080, 1920, true);
		Camera camera = MainCamera();
		camera.orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		EngineHost.RegisterResource("ParticleSound", new AudioClip());
		EngineHost.RegisterResource("TreatmentFinishParticles", EngineHost.BuildPrefab(() => new GameObject("P", typeof(ParticleSystem))));
		Make("ParticleCreator").AddComponent<ParticleCreator>();
		items = Make("XrayItemManagement").AddComponent<XrayItemManagement>();
		xraySc = Make("XraySc");
		arms = Make("XRayArms", xraySc.transform);
		arms.AddComponent<Stretch>();
		trayElements = Make("TrayElements");
		GameObject clampHelp = Off(Make("MetalHelp")), clampPrefab = EngineHost.BuildPrefab(() =>
		{
			MetalClampScript clamp = Tool<MetalClampScript>("MetalClamp", null, 0);
			clamp.metal_help = clampHelp;
			return clamp.gameObject;
		});
		limbs = new[] { "LeftArm", "RightArm", "LeftLeg", "RightLeg" }.Select(n => Limb(n, clampPrefab)).ToArray();
		items.leftHand = limbs[0];
		items.rigtHand = limbs[1];
		items.leftLeg = limbs[2];
		items.rightLeg = limbs[3];
		XRayObjectsLoaderScript loader = Make("XRayObjectsLoader").AddComponent<XRayObjectsLoaderScript>();
		loader.targetsArm = new[] { limbs[0], limbs[1] };
		loader.targetsLeg = new[] { limbs[2], limbs[3] };

		box = Box("XRayBox", xraySc, new Vector3(-1.5f, -1, 0), "Untagged", 5);
		box.transform.localScale = Vector3.one * 0.2f;
		box.AddComponent<Rigidbody>().isKinematic = true;
		box.AddComponent<MouseDrag>();
		cutOut = box.AddComponent<XRayCutOutScript>();
		cutOut.handIcon = Make("HandIcon", xraySc.transform);
		cutOut.UIBackButton = Off(Make("BackButton", xraySc.transform));
		cutOut.rightButton = Off(Make("RightButton", xraySc.transform));
		Button("TOCHECK_BT", xraySc);

		Tool<Picker>("Picker", trayElements, -2);
		CuttingPlayerScript plier = Tool<CuttingPlayerScript>("CuttingPlier", trayElements, -1);
		plier.cott_help = Off(Make("PlierHelp"));
		plier.cuttingPlierCopy = Off(Make("CuttingPlierCopy", xraySc.transform));
		plier.cuttingPlierCopy.AddComponent<CuttingPlierAnimation>().cuttingPlier = plier.gameObject;
		GameObject sceneClamp = (GameObject)Object.Instantiate(clampPrefab);
		sceneClamp.name = "MetalClamp";
		Tool<PopScript>("POP", trayElements, 1).pop_help = Off(Make("PopHelp"));
		GameObject tray = Box("BoneTray", trayElements, new Vector3(2, -1.5f, 0), "Tray", 1);
		tray.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f); // flat, under the tools
		TrayScript trayScript = tray.AddComponent<TrayScript>();
		trayScript.startPoint = tray.transform;
		trayScript.endPoint = Make("TrayIn").transform;
		trayScript.endPoint.position = new Vector3(2, -1, 0);
		trayScript.bonePieces = Enumerable.Range(0, 3).Select(i => Off(Make("Bone" + i, tray.transform))).ToArray();

		popScreen = Off(Make("PopScreen"));
		checkoutSc = Off(Make("CheckoutSc"));
		CheckOutScript checkout = checkoutSc.AddComponent<CheckOutScript>();
		checkout.girlDress = girlDress;
		checkout.characterGirl = Make("Girl", checkoutSc.transform);
		checkout.characterBoy = Make("Boy", checkoutSc.transform);
		checkout.girlDressScene = Off(Make("GirlDresses", checkoutSc.transform));
		checkout.boyDressScene = Off(Make("BoyDresses", checkoutSc.transform));
		toySc = Off(Make("Toys", checkoutSc.transform));
		foreach (string part in new[] { "Hair", "Dress", "Toy" })
		{
			Picture(part, checkout.characterGirl);
			Picture(part, checkout.characterBoy);
		}
		checkout.girlDressTex = checkout.characterGirl.transform.FindChild("Dress").gameObject;
		checkout.boyDressTex = checkout.characterBoy.transform.FindChild("Dress").gameObject;
		checkout.toygirl = checkout.characterGirl.transform.FindChild("Toy").gameObject;
		checkout.toyBoy = checkout.characterBoy.transform.FindChild("Toy").gameObject;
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
		Button("CLOSE_DRESS", checkout.boyDressScene);
		Button("CLOSE_TOY", toySc);
		foreach (string name in new[] { "OPEN_DRESS", "OPEN_TOY", "NEXT_LEVEL" }) Button(name, checkoutSc);

		ProcedureManager manager = Make("ProcedureManager").AddComponent<ProcedureManager>();
		manager.XraySc = xraySc;
		manager.checkoutSc = checkoutSc;
		manager.TrayElements = trayElements;
		manager.popScreen = popScreen;
		manager.popTextures = pops;
		manager.toySc = toySc;
		manager.dresses = dresses;
		manager.boyDresses = boyDresses;
		manager.toys = toys;
	}

	/// <summary>The game as it reaches XrayScene: a patient set by LevelLoaderScript, and the scenes it passes through.</summary>
	void Patient(bool isBoy, bool isFever, bool isArm)
	{
		RegisterEdition(false);
		LevelLoaderScript.SetProcedureData(isBoy, isFever, isArm);
		EngineHost.SceneBuilder = level =>
		{
			if (level == "XrayScene") BuildXrayScene();
			else if (level != "MapScene")
			{
				Make("ProcedureManager").AddComponent<ProcedureManager>();
				GameObject screen = Make("TreatmentScreen");
				Button("GO", screen);
				Button("TOXRAY_BT", screen);
			}
		};
	}

	void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Run(0.05f);
	}

	GameObject ChosenLimb() { return items.pop.transform.parent.gameObject; }

	[Fact]
	public void ToXrayButtonOpensTheXrayAndTheBoxOnTheTargetShowsTheButtons()
	{
		Patient(false, false, true);
		Load("ProcedureScene");
		Click("TOXRAY_BT");
		EngineHost.Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);

		int side = System.Array.IndexOf(new[] { "left", "right" }, GameProperties.isLeftBody);
		Assert.Equal(new[] { side == 0, side == 1, false, false }, limbs.Select(l => l.activeSelf));
		Assert.Same(limbs[side], ChosenLimb());
		Assert.Same(limbs[side].transform.FindChild("CuttingPlierTarget").gameObject, items.cuttingPlier);
		Assert.False(items.cuttingPlier.activeSelf || items.metalClamp.activeSelf || items.pop.activeSelf);
		Assert.Equal(new Vector3(0.5625f, 1, 1), arms.transform.localScale);
		Assert.Equal("XRay", GameProperties.currentProcedure);

		DragTo(box, limbs[side].transform.FindChild("XRayTarget").position);
		Assert.False(cutOut.handIcon);
		Assert.False(cutOut.UIBackButton.activeSelf || cutOut.rightButton.activeSelf);
		EngineHost.Run(1);
		Assert.True(cutOut.UIBackButton.activeSelf && cutOut.rightButton.activeSelf);
	}

	[Fact]
	public void FractureRepairOpensItsStagesInOrderUpToTheCastDesign()
	{
		Patient(true, false, false);
		Load("XrayScene");
		GameObject limb = ChosenLimb(), picker = GameObject.Find("Picker"), tray = GameObject.Find("BoneTray");
		GameObject[] bones = Enumerable.Range(0, 3).Select(i => limb.transform.FindChild("BonePieces").GetChild(i).gameObject).ToArray();
		for (int i = 0; i < 3; i++)
		{
			Assert.False(items.cuttingPlier.activeSelf);
			// A picker holds one piece at a time: passing over the next one leaves it.
			DragTo(picker, bones[i].transform.position, bones[(i + 1) % 3].transform.position, tray.transform.position);
			Assert.True(bones[(i + 1) % 3] == null || bones[(i + 1) % 3].activeSelf);
			Assert.True(tray.transform.FindChild("Bone" + i).gameObject.activeSelf);
			Assert.False(bones[i]);
		}
		Assert.Equal(1, Particles());
		Assert.True(items.cuttingPlier.activeSelf);
		Assert.False(items.metalClamp.activeSelf);

		GameObject plier = GameObject.Find("CuttingPlier"), copy = GameObject.Find("CuttingPlier").GetComponent<CuttingPlayerScript>().cuttingPlierCopy;
		Texture[] cut = items.animatedQuad.GetComponent<AnimatedArm>().textures;
		DragTo(plier, items.cuttingPlier.transform.position);
		Assert.True(copy.activeSelf);
		Assert.False(plier.renderer.enabled);
		Assert.Contains(items.animatedQuad.renderer.material.mainTexture, cut);
		Assert.True(items.metalClamp.activeSelf);
		copy.SendMessage("StopAnimation"); // the event at the end of the copy's clip
		Assert.False(copy.activeSelf);
		Assert.True(plier.renderer.enabled);
		Assert.Equal(2, Particles());
		EngineHost.Run(0.6f);
		Assert.False(items.animatedQuad.activeSelf);

		Transform[] targets = { items.metalClamp.transform.GetChild(0), items.metalClamp.transform.GetChild(1) };
		DragTo(GameObject.Find("MetalClamp"), targets[0].position);
		Assert.Same(clampTexture, targets[0].renderer.material.mainTexture);
		Assert.False(items.pop.activeSelf);
		DragTo(GameObject.Find("MetalClamp"), targets[1].position); // the one the first target put back
		Assert.Same(clampTexture, targets[1].renderer.material.mainTexture);
		Assert.True(items.pop.activeSelf);
		Assert.Equal(3, Particles());

		GameObject pop = GameObject.Find("POP");
		DragTo(pop, items.pop.transform.position);
		EngineHost.Run(0.3f);
		Assert.True(popScreen.activeSelf);
		Click("P5");
		Assert.Same(pops[4], pop.renderer.material.mainTexture);
		Assert.False(popScreen.activeSelf);
		EngineHost.Run(1.1f);
		Assert.Equal(4, Particles());
	}

	[Fact]
	public void CheckoutDressesTheGirlGivesHerAToyAndFadesToTheMap()
	{
		Patient(false, false, true);
		GameProperties.hair = new Texture2D(1, 1);
		Load("XrayScene");
		Click("TOCHECK_BT");
		EngineHost.Frame();
		Assert.True(checkoutSc.activeSelf);
		Assert.False(xraySc.activeSelf || trayElements.activeSelf);
		CheckOutScript checkout = checkoutSc.GetComponent<CheckOutScript>();
		Assert.True(checkout.characterGirl.activeSelf && !checkout.characterBoy.activeSelf);
		Assert.Same(GameProperties.hair, Shown(checkout.characterGirl.transform.FindChild("Hair").gameObject));
		Assert.Same(girlDress, Shown(checkout.girlDressTex));

		Click("CLOSE_DRESS");
		Assert.False(checkout.girlDressScene.activeSelf);
		Click("OPEN_DRESS");
		Click("D3");
		Assert.Same(dresses[2], Shown(checkout.girlDressTex));
		Assert.False(checkout.girlDressScene.activeSelf);

		Click("OPEN_TOY");
		Click("CLOSE_TOY");
		Assert.False(toySc.activeSelf);
		Click("OPEN_TOY");
		Click("T2");
		Assert.False(toySc.activeSelf);
		EngineHost.Run(0.15f); // the toy comes 0.2 s later
		Assert.Null(Shown(checkout.toygirl));
		EngineHost.Run(0.1f);
		Assert.Same(toys[1], Shown(checkout.toygirl));

		Click("NEXT_LEVEL");
		EngineHost.Run(1.2f);
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void FeverPatientSkipsTheXrayToCheckoutButTheNextPatientDoesNot()
	{
		Patient(true, true, true);
		Load("FeverScene");
		Click("GO");
		EngineHost.Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("SkipXray"));
		Assert.True(checkoutSc.activeSelf);
		Assert.False(xraySc.activeSelf || trayElements.activeSelf);

		LevelLoaderScript.SetProcedureData(false, false, false);
		Load("ProcedureScene");
		Click("GO");
		EngineHost.Run(1.2f);
		Assert.Equal("XrayScene", Application.loadedLevelName);
		Assert.True(xraySc.activeSelf && trayElements.activeSelf);
		Assert.False(checkoutSc.activeSelf);
	}

	[Fact]
	public void LegPatientGetsTheLeftOrRightLegByTheDrawnIndex()
	{
		Patient(false, false, false);
		bool[] seen = new bool[2];
		for (int i = 0; i < 40 && !(seen[0] && seen[1]); i++)
		{
			Load("XrayScene");
			int side = GameProperties.isLeftBody == "left" ? 0 : 1;
			seen[side] = true;
			Assert.Equal(new[] { false, false, side == 0, side == 1 }, limbs.Select(l => l.activeSelf));
			Assert.Same(limbs[2 + side].transform.FindChild("POPTarget").gameObject, items.pop);
		}
		Assert.True(seen[0] && seen[1]);
	}

	[Fact]
	public void TouchingTheBoxWhileTheDirectionsShowHidesThemAndShowsTheButtonsAtOnce()
	{
		Patient(false, false, true);
		EngineHost.SceneBuilder = level =>
		{
			BuildXrayScene();
			cutOut.directionsGameObject = Make("Directions", xraySc.transform);
			box.AddComponent<AudioSource>().playOnAwake = false;
		};
		Load("XrayScene");
		Input.mousePosition = Camera.main.WorldToScreenPoint(box.transform.position);
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.False(cutOut.directionsGameObject.activeSelf);
		Assert.True(cutOut.UIBackButton.activeSelf && cutOut.rightButton.activeSelf && cutOut.alreadyMovedToPos);
		Assert.True(box.audio.isPlaying);
		Assert.False(cutOut.handIcon);
	}

	[Fact]
	public void EachDesignDressAndToyButtonGivesItsOwnTexture()
	{
		Patient(true, false, true);
		Load("XrayScene");
		for (int i = 1; i <= 12; i++)
		{
			popScreen.SetActive(true);
			Click("P" + i);
			Assert.Same(pops[i - 1], GameObject.Find("POP").renderer.material.mainTexture);
			Assert.False(popScreen.activeSelf);
		}
		popScreen.SetActive(true);
		Click("CLOSE_POP");
		Assert.False(popScreen.activeSelf);

		Click("TOCHECK_BT");
		EngineHost.Frame();
		CheckOutScript checkout = checkoutSc.GetComponent<CheckOutScript>();
		Assert.True(checkout.characterBoy.activeSelf && !checkout.characterGirl.activeSelf);
		for (int i = 1; i <= 4; i++)
		{
			Click("OPEN_DRESS");
			Click("D" + i);
			Assert.Same(boyDresses[i - 1], Shown(checkout.boyDressTex));
			Assert.False(checkout.boyDressScene.activeSelf);
			Click("OPEN_TOY");
			Click("T" + i);
			EngineHost.Run(0.25f);
			Assert.Same(toys[i - 1], Shown(checkout.toyBoy));
		}
		Assert.Null(Shown(checkout.girlDressTex));
	}
}
