using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unibill;
using UnityEngine;
using Xunit;
using UnitySampleAssets.Vehicles.Car;

public class GarageTests : GameTest
{
	const string FullVersionId = "full_version";
	GarageSceneController garage;
	Button2D back, forward, go, buy;
	Button2D[] colors;
	GameObject lockOverlay, freeOverlay, stats, resultOverlay;
	TextMesh cost;
	Texture hospitalLogo = new Texture2D(1, 1), raceLogo = new Texture2D(1, 1);

	/// <summary>Four cars under RaceCars/, sorted AmbulanceV2, FireTruck, PoliceCar, TowTruck; top speeds give bars .5 .8 .2 .6.</summary>
	static void RegisterCars()
	{
		string[] names = { "AmbulanceV2", "FireTruck", "PoliceCar", "TowTruck" };
		float[] speeds = { 35, 38, 32, 36 };
		for (int i = 0; i < names.Length; i++) EngineHost.RegisterResource("RaceCars/" + names[i], CarPrefab(names[i], speeds[i]));
	}

	static GameObject Car(string name) { return (GameObject)Resources.Load("RaceCars/" + name); }

	/// <summary>A LockedItemManager prefab: (prefsKey, amountNeeded, title, target car, mustBeInAppPurchased).</summary>
	static LockedItemManager Locks(params object[][] items)
	{
		return EngineHost.BuildPrefab(() =>
		{
			GameObject root = new GameObject("LockedItemManager");
			LockedItemManager manager = root.AddComponent<LockedItemManager>();
			manager.lockedItemArray = items.Select(it =>
			{
				LockedItem li = Make("Lock " + it[2], root.transform).AddComponent<LockedItem>();
				li.prefsKey = (string)it[0]; li.amountNeeded = Convert.ToSingle(it[1]); li.title = (string)it[2];
				li.target = Car((string)it[3]); li.mustBeInAppPurchased = (bool)it[4];
				return li;
			}).ToArray();
			return root;
		}).GetComponent<LockedItemManager>();
	}

	static void Catalogue(string priceOrNull)
	{
		if (priceOrNull != null) Unibiller.AddCatalogueItem(new PurchasableItem(FullVersionId, "Full Version", "All vehicles", priceOrNull));
	}

	static void MarkBought()
	{
		var counts = (Dictionary<string, int>)typeof(Unibiller).GetField("purchaseCounts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		counts[FullVersionId] = 1;
	}

	/// <summary>An IapInterface as a scene holds it: its id is set before it wakes.</summary>
	static IapInterface Iap(bool active = true)
	{
		GameObject o = Make("IapInterface");
		o.SetActive(false);
		IapInterface iap = o.AddComponent<IapInterface>();
		iap.inAppPurchaseID = FullVersionId;
		iap.appleOnlyPurchaseID = "";
		o.SetActive(active);
		return iap;
	}

	static Button2D Button(string name, float x, float y)
	{
		GameObject o = Make(name);
		o.transform.position = new Vector3(x, y, 0);
		o.transform.localScale = Vector3.zero;
		o.AddComponent<GUITexture>().pixelInset = new Rect(-20, -20, 40, 40);
		return o.AddComponent<Button2D>();
	}

	static void Press(Button2D button) { Tap(button.guiTexture.GetScreenRect().center); }

	static GameObject Overlay(string name, params string[] children)
	{
		GameObject o = Make(name);
		o.transform.position = new Vector3(0, 50, 0);
		o.AddComponent<MoveTo>().rate = 10;
		foreach (string c in children) Make(c, o.transform).AddComponent<TextMesh>();
		return o;
	}

	static TextMesh Text(string name) { return Make(name).AddComponent<TextMesh>(); }

	static GameObject ResultOverlay()
	{
		GameObject o = Make("PurchaseResult");
		Make("Text", o.transform).AddComponent<TextMesh>();
		o.AddComponent<Fade>();
		o.SetActive(false);
		return o;
	}

	/// <summary>The garage scene: camera, floor, overlays, buttons, the IAP object and the controller, woken last.</summary>
	void BuildGarage(LockedItemManager locks = null, IapInterface iap = null)
	{
		MainCamera();
		Floor();
		lockOverlay = Overlay("LockOverlay", "AmountText", "TitleText");
		Make("LogoQuad", lockOverlay.transform).AddComponent<MeshRenderer>();
		freeOverlay = Overlay("FreeOverlay");
		stats = Make("Stats");
		foreach (string s in new[] { "Accel", "Speed", "Handling", "Suspension" })
		{
			Transform row = Make(s, stats.transform).transform;
			Make("Label", row).AddComponent<TextMesh>();
			Make("Bar", row).AddComponent<EnergyBar>().indicatorTexture = new Texture2D(8, 8);
		}
		back = Button("BackButton", 0.1f, 0.5f);
		forward = Button("ForwardButton", 0.9f, 0.5f);
		go = Button("GoButton", 0.5f, 0.1f);
		buy = Button("BuyButton", 0.5f, 0.2f);
		colors = Enumerable.Range(0, 4).Select(i => Button("Color" + i, 0.2f + 0.1f * i, 0.9f)).ToArray();
		resultOverlay = ResultOverlay();
		cost = Text("Cost");

		GameObject host = Make("GarageSceneController");
		host.SetActive(false);
		garage = host.AddComponent<GarageSceneController>();
		garage.lockedItemManagerPrefab = locks ?? Locks();
		garage.iapInterface = iap ?? Iap();
		garage.cost = cost;
		garage.forwardButton = forward; garage.backButton = back; garage.goButton = go; garage.buyButton = buy;
		garage.colorButtons = colors;
		garage.statsOverlay = stats;
		garage.titleOverlay = Make("Title");
		garage.purchaseResultOverlay = resultOverlay;
		garage.lockOverlay = lockOverlay;
		garage.freeOverlay = freeOverlay;
		garage.hospitalMissionTexture = hospitalLogo;
		garage.raceMissionTexture = raceLogo;
		host.SetActive(true);
	}

	static GameObject Shown(string name) { return GameObject.FindObjectsOfType<CarController>().Select(c => c.gameObject).Single(g => g.name == name && g.activeInHierarchy && Mathf.Abs(g.transform.position.z) < 1.5f); }

	static Color Paint(GameObject car) { return car.transform.Find("Body").renderer.material.color; }

	float Bar(int row) { return stats.transform.GetChild(row).GetChild(1).GetComponent<EnergyBar>().percentageToDraw; }

	/// <summary>The map scene's car: a CarLoader as the map holds it.</summary>
	static void BuildMapCar()
	{
		GameObject o = Make("CarLoader");
		o.SetActive(false);
		CarLoader loader = o.AddComponent<CarLoader>();
		loader.resourcesPath = "RaceCars/";
		loader.defaultPrefabName = "AmbulanceV2";
		o.SetActive(true);
	}

	static void Key(KeyCode key) { Input.SetKey(key, true); EngineHost.Frame(); Input.SetKey(key, false); EngineHost.Frame(); }

	[Fact]
	public void GarageLinesUpCarsDrivesThemAroundPaintsAndGoesToTheMapInTheChosenCar()
	{
		RegisterEdition(false);
		RegisterCars();
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMapCar(); };
		BuildGarage();
		EngineHost.Run(3);
		Assert.NotNull(Shown("AmbulanceV2"));
		Assert.Equal(0.5f, Bar(1), 3);
		Assert.Equal("Top Speed", stats.transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text);

		Press(back);
		Assert.False(back.gameObject.activeSelf);
		Assert.False(go.gameObject.activeSelf);
		Assert.False(stats.activeSelf);
		EngineHost.Run(3);
		Assert.NotNull(Shown("FireTruck"));
		Assert.True(back.gameObject.activeSelf && go.gameObject.activeSelf);
		Assert.Equal(0.8f, Bar(1), 3);

		Key(KeyCode.X);
		EngineHost.Run(3);
		Assert.NotNull(Shown("AmbulanceV2"));
		Press(forward);
		EngineHost.Run(3);
		GameObject tow = Shown("TowTruck");
		Assert.Equal(0.6f, Bar(1), 3);

		Press(colors[2]);
		Assert.Equal(Color.blue, Paint(tow));
		Assert.Equal(3, PlayerPrefs.GetInt("VehicleColor"));

		Press(go);
		EngineHost.Run(2);
		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.Equal("TowTruck", PlayerPrefs.GetString("RaceCars/"));
		Assert.Equal("TowTruck(Clone)", CarLoader.playerGameObject.name);
		Assert.Equal(Color.blue, Paint(CarLoader.playerGameObject));
	}

	[Fact]
	public void GarageOpensOnTheSavedCarInTheSavedColourAndEscapeQuits()
	{
		RegisterEdition(false);
		RegisterCars();
		PlayerPrefs.SetString("RaceCars/", "PoliceCar");
		PlayerPrefs.SetInt("VehicleColor", 2);
		BuildGarage();
		EngineHost.Run(3);
		GameObject police = Shown("PoliceCar");
		Assert.Equal(Color.green, Paint(police));
		Assert.Equal(1, police.GetComponent<ColorSwitcher>().currentColorIndex);
		Assert.Equal(new[] { 25f / 35, 0.2f, 0.5f, 0.2f / 0.6f }, Enumerable.Range(0, 4).Select(Bar).ToArray());
		Assert.Equal("GaragePortal", PlayerPrefs.GetString("LastPortalUsedMapScene"));

		Key(KeyCode.Escape);
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void ProbeAds()
	{
	}
}
