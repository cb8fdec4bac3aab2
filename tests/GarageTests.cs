/*
 * Exercises the garage, the ad scene and the map scene. It registers four car prefabs as RaceCars
 * resources, builds each scene in code through Woken so that fields are set before the components
 * wake, and then presses buttons, taps 3D buttons and sends keys while timed runs advance. Store
 * and ad events are simulated through reflection: Unibiller's private purchase counts are written
 * directly, and plug-ins' private static event fields are invoked. The fields hold the buttons and
 * overlays from the most recent BuildGarage, BuildAdScene or BuildMap, so Bar, OverlayText and
 * LockText always read the scene built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unibill;
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// A scene builder run by a level load overwrites these fields, so after a reload they refer to
	/// the new scene's objects.
	/// </summary>
	Button2D back, forward, go, buy;
	Button2D[] colors;
	GameObject lockOverlay, freeOverlay, stats, resultOverlay, unlockOverlay;
	TextMesh cost;
	AdSceneManager ad;
	/// <summary>
	/// Two distinct 1x1 textures, compared by reference against the lock overlay's logo quad.
	/// </summary>
	Texture hospitalLogo = new Texture2D(1, 1), raceLogo = new Texture2D(1, 1);

	/// <summary>RaceCars/ sorts AmbulanceV2, FireTruck, PoliceCar, TowTruck; their top speeds give bars .5 .8 .2 .6.</summary>
	static void RegisterCars()
	{
		string[] names = { "AmbulanceV2", "FireTruck", "PoliceCar", "TowTruck" };
		// Index i pairs each name with the top speed at the same position in the array.
		for (int i = 0; i < 4; i++) EngineHost.RegisterResource("RaceCars/" + names[i], CarPrefab(names[i], new[] { 35, 38, 32, 36 }[i]));
	}

	/// <summary>A component whose fields are set before it wakes, as a scene's are.</summary>
	static T Woken<T>(string name, Action<T> setup, bool active = true) where T : Component
	{
		// The object is made inactive before the component is added, so setup runs before the
		// component wakes. Passing active false leaves it asleep until the test activates it.
		GameObject o = Make(name);
		o.SetActive(false);
		T c = o.AddComponent<T>();
		setup(c);
		o.SetActive(active);
		return c;
	}

	/// <summary>A LockedItemManager prefab of (prefsKey, amountNeeded, title, target car, mustBeInAppPurchased).</summary>
	static LockedItemManager Locks(params object[][] items)
	{
		// Each row is read by position. amountNeeded goes through Convert.ToSingle, so both 5 and
		// 1.5f work. The target is loaded from RaceCars/, so RegisterCars must run before Locks.
		return EngineHost.BuildPrefab(() =>
		{
			GameObject root = new GameObject("LockedItemManager");
			root.AddComponent<LockedItemManager>().lockedItemArray = items.Select(it =>
			{
				LockedItem li = Make("Lock", root.transform).AddComponent<LockedItem>();
				li.prefsKey = (string)it[0]; li.amountNeeded = Convert.ToSingle(it[1]); li.title = (string)it[2];
				li.target = (GameObject)Resources.Load("RaceCars/" + it[3]); li.mustBeInAppPurchased = (bool)it[4];
				return li;
			}).ToArray();
			return root;
		}).GetComponent<LockedItemManager>();
	}

	/// <summary>
	/// Locks TowTruck behind the in-app purchase, with an empty prefs key and an amount of 0.
	/// </summary>
	static LockedItemManager PaidCarLock() { return Locks(new object[] { "", 0, "All Vehicles", "TowTruck", true }); }

	/// <summary>
	/// Adds "full_version" to the store catalogue. The tests expect a price of "$ 2.99" to appear
	/// as "Only $2.99", without the space.
	/// </summary>
	static void Catalogue(string price) { Unibiller.AddCatalogueItem(new PurchasableItem("full_version", "Full Version", "All vehicles", price)); }

	/// <summary>
	/// Writes a count of 1 for "full_version" into Unibiller's private dictionary, so the store
	/// reports the item as owned without raising any event.
	/// </summary>
	static void MarkBought()
	{
		((Dictionary<string, int>)typeof(Unibiller).GetField("purchaseCounts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))["full_version"] = 1;
	}

	/// <summary>Raises a plug-in's event as the plug-in would.</summary>
	static void Raise(Type source, string evt, object arg)
	{
		((Delegate)source.GetField(evt, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).DynamicInvoke(arg);
	}

	/// <summary>A purchase that the test alone marks as made, reported the way the store reports one.</summary>
	static void PurchaseMade()
	{
		// The purchase is marked before the event is raised, so handlers that query the store see
		// it as owned. The event carries the first non-consumable catalogue item.
		MarkBought();
		Raise(typeof(Unibiller), "onPurchaseCompleteEvent", new PurchaseEvent(Unibiller.AllNonConsumablePurchasableItems[0], "receipt"));
	}

	/// <summary>
	/// Sets the purchase ID to the catalogue's "full_version" and leaves the Apple-only ID empty.
	/// </summary>
	static IapInterface Iap(bool active = true) { return Woken<IapInterface>("IapInterface", i => { i.inAppPurchaseID = "full_version"; i.appleOnlyPurchaseID = ""; }, active); }

	/// <summary>
	/// Garage buttons are 40-pixel squares.
	/// </summary>
	static Button2D Button(string name, float x, float y) { return ScreenButton(name, x, y, 40); }

	/// <summary>
	/// A 2-unit box collider at z 10, offset along x; tests press it with Tap(GameObject) through
	/// the main camera.
	/// </summary>
	static ButtonIn3D Button3D(string name, float x)
	{
		GameObject o = Make(name);
		o.transform.position = new Vector3(x, 0, 10);
		o.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		return o.AddComponent<ButtonIn3D>();
	}

	/// <summary>
	/// Holds the key down for one frame and releases it the next.
	/// </summary>
	static void Key(KeyCode key) { Input.SetKey(key, true); EngineHost.Frame(); Input.SetKey(key, false); EngineHost.Frame(); }

	/// <summary>An overlay parked off screen at y 50 that MoveTo slides in to the origin.</summary>
	static GameObject Overlay(string name, params string[] texts)
	{
		GameObject o = Make(name);
		o.transform.position = new Vector3(0, 50, 0);
		o.AddComponent<MoveTo>().rate = 10;
		// Each name becomes a child with a TextMesh, which LockText finds by name.
		foreach (string t in texts) Make(t, o.transform).AddComponent<TextMesh>();
		return o;
	}

	/// <summary>
	/// The overlay starts inactive; the game shows it, and OverlayText reads its first child.
	/// </summary>
	GameObject ResultOverlay()
	{
		resultOverlay = Make("PurchaseResult");
		Make("Text", resultOverlay.transform).AddComponent<TextMesh>();
		resultOverlay.AddComponent<Fade>();
		resultOverlay.SetActive(false);
		return resultOverlay;
	}

	/// <summary>
	/// Without arguments, the garage gets an empty lock list and an active purchase interface.
	/// </summary>
	void BuildGarage(LockedItemManager locks = null, IapInterface iap = null)
	{
		MainCamera();
		Floor();
		lockOverlay = Overlay("LockOverlay", "AmountText", "TitleText");
		Make("LogoQuad", lockOverlay.transform).AddComponent<MeshRenderer>();
		freeOverlay = Overlay("FreeOverlay");
		stats = Make("Stats");
		for (int i = 0; i < 4; i++)
		{
			// Child 0 of each row is the label and child 1 the bar, which is the layout Bar reads.
			Transform row = Make("Stat" + i, stats.transform).transform;
			Make("Label", row).AddComponent<TextMesh>();
			Make("Bar", row).AddComponent<EnergyBar>().indicatorTexture = new Texture2D(8, 8);
		}
		back = Button("BackButton", 0.1f, 0.5f);
		forward = Button("ForwardButton", 0.9f, 0.5f);
		go = Button("GoButton", 0.5f, 0.1f);
		buy = Button("BuyButton", 0.5f, 0.2f);
		// Four colour buttons in a row; the first test expects colors[2] to paint blue, the third
		// colour in CarPrefab's array, and to store 3.
		colors = Enumerable.Range(0, 4).Select(i => Button("Color" + i, 0.2f + 0.1f * i, 0.9f)).ToArray();
		cost = Make("Cost").AddComponent<TextMesh>();
		Woken<GarageSceneController>("GarageSceneController", g =>
		{
			g.lockedItemManagerPrefab = locks ?? Locks();
			g.iapInterface = iap ?? Iap();
			g.cost = cost;
			g.forwardButton = forward; g.backButton = back; g.goButton = go; g.buyButton = buy;
			g.colorButtons = colors;
			g.statsOverlay = stats;
			g.titleOverlay = Make("Title");
			g.purchaseResultOverlay = ResultOverlay();
			g.lockOverlay = lockOverlay;
			g.freeOverlay = freeOverlay;
			g.hospitalMissionTexture = hospitalLogo;
			g.raceMissionTexture = raceLogo;
		});
	}

	/// <summary>
	/// On the map the loader falls back to AmbulanceV2 when no car has been chosen.
	/// </summary>
	static void BuildMapCar() { Woken<CarLoader>("CarLoader", l => { l.resourcesPath = "RaceCars/"; l.defaultPrefabName = "AmbulanceV2"; }); }

	void BuildAdScene()
	{
		MainCamera();
		// This is the scene's ads interface; the last ad test expects a single instance of it to
		// outlive later loads.
		AmazonAdsInterface ads = Woken<AmazonAdsInterface>("AmazonAdsInterface", a => a.appId = "app");
		ad = Woken<AdSceneManager>("AdSceneManager", m =>
		{
			m.unlockButton = Button3D("UnlockButton", -3);
			m.noButton = Button3D("NoButton", 3);
			m.amazonAdsInterface = ads;
			m.iapInterface = Iap();
			m.purchaseResultOverlay = ResultOverlay();
			// Assigns the same TextMesh to the scene's cost field and to the test's cost field, so
			// price assertions read what the ad scene shows.
			m.cost = cost = Make("Cost").AddComponent<TextMesh>();
		});
	}

	/// <summary>The map scene as far as MainMapController's Start and Update use it.</summary>
	void BuildMap(LockedItemManager locks)
	{
		Camera cam = MainCamera();
		cam.gameObject.AddComponent<CameraFollowSmooth>();
		cam.gameObject.AddComponent<MoveTo>();
		cam.gameObject.AddComponent<LookAt>();
		BuildMapCar();
		GameObject portal = Make("GaragePortal");
		Make("Return", portal.transform);
		ButtonIn3D marker = Button3D("GarageMarker", 0);
		Make("Arrow", marker.transform);
		marker.gameObject.AddComponent<MeshRenderer>();
		portal.AddComponent<MapPortal>().markerButton = marker;
		Make("TiltIndicator").AddComponent<MeshRenderer>();
		Make("GameWinParticles");
		Button("ResetButton", 0.9f, 0.8f).gameObject.AddComponent<Flash>();
		Button("HornButton", 0.1f, 0.8f);
		unlockOverlay = Overlay("UnlockOverlay");
		unlockOverlay.SetActive(false);
		// Builds the map controller only after the portal, buttons and overlay it uses already
		// exist.
		Woken<MainMapController>("MapController", map =>
		{
			map.lockedItemManagerPrefab = locks;
			map.unlockOverlay = unlockOverlay;
			map.mapMarker = Make("MapMarker").AddComponent<GUITexture>();
			map.uiCamera = Make("UI Camera").AddComponent<Camera>();
			map.overviewCameraCenter = Make("OverviewCenter");
			map.overviewCameraHolder = Make("OverviewHolder");
			map.missionMarkerButton = Button3D("MissionMarker", 9);
		});
	}

	/// <summary>The car of that name standing at the garage's centre.</summary>
	static GameObject Shown(string name) { return GameObject.FindObjectsOfType<CarController>().Select(c => c.gameObject).Single(g => g.name == name && g.activeInHierarchy && Mathf.Abs(g.transform.position.z) < 1.5f); }

	/// <summary>
	/// Reads the colour of the material on the car's Body child, where CarPrefab puts the paint.
	/// </summary>
	static Color Paint(GameObject car) { return car.transform.Find("Body").renderer.material.color; }

	/// <summary>
	/// Returns the fill of the bar in the given stats row.
	/// </summary>
	float Bar(int row) { return stats.transform.GetChild(row).GetChild(1).GetComponent<EnergyBar>().percentageToDraw; }

	string OverlayText { get { return resultOverlay.transform.GetChild(0).GetComponent<TextMesh>().text; } }

	string LockText(string child) { return lockOverlay.transform.Find(child).GetComponent<TextMesh>().text; }

	[Fact]
	public void GarageDrivesTheCarsAroundPaintsAndGoesToTheMapInTheChosenCar()
	{
		RegisterEdition(false);
		RegisterCars();
		EngineHost.SceneBuilder = level => { if (level == "MapScene") BuildMapCar(); else BuildGarage(); };
		BuildGarage();
		// Two seconds let the first car in sorted order, AmbulanceV2, reach the centre.
		EngineHost.Run(2);
		Assert.NotNull(Shown("AmbulanceV2"));
		Assert.Equal(new[] { 25f / 35, 0.5f, 0.5f, 0.2f / 0.6f }, Enumerable.Range(0, 4).Select(Bar).ToArray());

		// While the cars move, Back, Go and the stats are hidden; after the move they return with
		// FireTruck at the centre.
		Press(back);
		Assert.False(back.gameObject.activeSelf || go.gameObject.activeSelf || stats.activeSelf);
		EngineHost.Run(2);
		Assert.NotNull(Shown("FireTruck"));
		Assert.True(back.gameObject.activeSelf && go.gameObject.activeSelf);
		Assert.Equal(0.8f, Bar(1), 3);

		// The X key is expected to return from FireTruck to AmbulanceV2, and Forward from
		// AmbulanceV2 to reach TowTruck.
		Key(KeyCode.X);
		EngineHost.Run(2);
		Assert.NotNull(Shown("AmbulanceV2"));
		Press(forward);
		EngineHost.Run(2);
		GameObject tow = Shown("TowTruck");
		Assert.Equal(0.6f, Bar(1), 3);

		Press(colors[2]);
		Assert.Equal(Color.blue, Paint(tow));
		Assert.Equal(3, PlayerPrefs.GetInt("VehicleColor"));

		// Go saves the chosen car under the "RaceCars/" key, and the map loads that car in the
		// chosen paint.
		Press(go);
		EngineHost.Run(2);
		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.Equal("TowTruck", PlayerPrefs.GetString("RaceCars/"));
		Assert.Equal("TowTruck(Clone)", CarLoader.playerGameObject.name);
		Assert.Equal(Color.blue, Paint(CarLoader.playerGameObject));

		// Back in the garage, the chosen car comes first in its colour.
		Application.LoadLevel("GarageScene");
		// On returning to the garage, the saved car appears at the centre in the blue it was
		// given.
		EngineHost.Run(2);
		Assert.Equal(Color.blue, Paint(Shown("TowTruck")));
	}

	[Fact]
	public void EveryFourthSceneChangeBreaksForAnAdWhoseNoFadesOnToTheSavedScene()
	{
		// Runs as the free edition with a catalogue price, so the ad scene has a price to show.
		RegisterEdition(true);
		RegisterCars();
		Catalogue("$ 1.99");
		EngineHost.SceneBuilder = level =>
		{
			if (level == "GarageScene") BuildGarage();
			if (level == "AdScene") BuildAdScene();
			if (level == "MapScene") BuildMapCar();
		};
		// Each load is followed at once by a second request, which must be dropped. After these
		// three changes, Go in the garage is the fourth change, and it goes to AdScene with
		// MapScene saved as PostAdScene.
		foreach (string level in new[] { "TitleScene", "MapScene", "GarageScene" })
		{
			SceneTransitionManager.StartFadeToNextScreen(level);
			SceneTransitionManager.StartFadeToNextScreen("DroppedWhileLoading");
			EngineHost.Run(3);
			Assert.Equal(level, Application.loadedLevelName);
		}
		Assert.True(freeOverlay.transform.position.magnitude < 0.1f);
		Press(go);
		EngineHost.Run(2);
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("MapScene", PlayerPrefs.GetString("PostAdScene"));
		// At the default resolution the banner is 300x250; the last ad test expects 728x90 at
		// 1920x1080.
		Assert.True(AmazonAds.isBannerShowing);
		Assert.Equal(AmazonAds.ADSIZE.SIZE_300x250, AmazonAds.bannerSize);
		Assert.Equal("Only $1.99", cost.text);

		// Tapping No starts a fade that loads the saved scene, and no full-screen ad is logged.
		Tap(ad.noButton.gameObject);
		Assert.True(CameraFade.isFading);
		EngineHost.Run(2);
		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.DoesNotContain(Debug.logs, l => l.Contains("InterstitialAdExpanded"));
	}

	[Fact]
	public void LockedCarShowsItsLockAmountTitleAndLogoInsteadOfGoAndColours()
	{
		RegisterEdition(false);
		RegisterCars();
		// Two of the five missions are done, so the lock shows "X 3". RacesWon is unset, so the
		// police car's lock shows its full 1.5.
		PlayerPrefs.SetFloat("HospitalMissionsCompleted", 2);
		PlayerPrefs.SetString("RaceCars/", "FireTruck");
		BuildGarage(Locks(new object[] { "HospitalMissionsCompleted", 5, "Hospital Hero", "FireTruck", false },
			new object[] { "RacesWon", 1.5f, "Race Champ", "PoliceCar", false }));
		EngineHost.Run(2);
		Assert.NotNull(Shown("FireTruck"));
		Assert.Equal("X 3", LockText("AmountText"));
		Assert.Equal("Hospital Hero", LockText("TitleText"));
		Assert.Same(hospitalLogo, lockOverlay.transform.Find("LogoQuad").renderer.material.mainTexture);
		// The lock overlay has slid in, and Go, Buy and the colour buttons are all hidden; only
		// Back stays.
		Assert.True(lockOverlay.transform.position.magnitude < 0.1f);
		Assert.False(go.gameObject.activeSelf || buy.gameObject.activeSelf || colors.Any(c => c.gameObject.activeSelf));
		Assert.True(back.gameObject.activeSelf);

		Press(back);
		// Half a second after Back, the lock overlay is already moving back up past y 40.
		EngineHost.Run(0.5f);
		Assert.True(lockOverlay.transform.position.y > 40);
		EngineHost.Run(1.5f);
		Assert.NotNull(Shown("PoliceCar"));
		Assert.Equal("X 1.5", LockText("AmountText"));
		Assert.Same(raceLogo, lockOverlay.transform.Find("LogoQuad").renderer.material.mainTexture);

		// TowTruck has no lock in this list, so Go and the colours come back and the overlay stays
		// away.
		Press(back);
		EngineHost.Run(2);
		Assert.NotNull(Shown("TowTruck"));
		Assert.True(go.gameObject.activeSelf && colors.All(c => c.gameObject.activeSelf));
		Assert.True(lockOverlay.transform.position.y > 40);
	}

	[Fact]
	public void MapSlidesInTheUnlockOverlayForAJustReachedUnlockForThreeSeconds()
	{
		RegisterEdition(false);
		RegisterCars();
		// The race count equals the amount, so the overlay slides in. Three seconds later it is
		// back above y 49.
		LockedItemManager locks = Locks(new object[] { "RacesWon", 3, "Race Champ", "PoliceCar", false });
		EngineHost.SceneBuilder = level => BuildMap(locks);
		PlayerPrefs.SetFloat("RacesWon", 3);
		Application.LoadLevel("MapScene");
		EngineHost.Run(1);
		Assert.True(unlockOverlay.activeSelf);
		Assert.True(unlockOverlay.transform.position.magnitude < 0.1f);
		EngineHost.Run(3);
		Assert.True(unlockOverlay.transform.position.y > 49);
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception"));

		// Past the amount, the unlock is old news.
		PlayerPrefs.SetFloat("RacesWon", 4);
		// With 4 races against an amount of 3, the unlock was reached on an earlier visit and is
		// not shown again.
		Application.LoadLevel("MapScene");
		EngineHost.Run(1);
		Assert.False(unlockOverlay.activeSelf);
	}

	[Fact]
	public void BuyIsRefusedByTheStoreUntilAPurchaseIsMadeThenGoReplacesBuy()
	{
		RegisterEdition(true);
		RegisterCars();
		Catalogue("$ 2.99");
		PlayerPrefs.SetString("RaceCars/", "TowTruck");
		// Shows TowTruck, the car locked behind the purchase, first, so the free edition sees Buy
		// instead of Go.
		BuildGarage(PaidCarLock());
		EngineHost.Run(2);
		Assert.True(buy.gameObject.activeSelf && !go.gameObject.activeSelf);
		Assert.Equal("Access All Unlocked Vehicles!\nOnly $2.99", cost.text);

		// Nothing has been bought, so the store refuses and the result overlay explains why; the
		// edition stays free and Buy stays.
		Press(buy);
		Assert.True(resultOverlay.activeSelf);
		Assert.StartsWith("Unable to purchase.", OverlayText);
		Assert.True(FreeVsPaidManager.isFreeVersion && buy.gameObject.activeSelf);

		PurchaseMade();
		// One frame after the completed purchase, the unlock is stored, the edition is paid, Go
		// replaces Buy and the cost text is emptied.
		EngineHost.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("IsUnlockedViaIAP"));
		Assert.False(FreeVsPaidManager.isFreeVersion);
		Assert.True(go.gameObject.activeSelf && !buy.gameObject.activeSelf && cost.text == "");
	}

	[Fact]
	public void StoredReceiptFoundAtInitialisationOpensTheGarageAsThePaidEdition()
	{
		RegisterEdition(true);
		RegisterCars();
		Catalogue("$2.99");
		// The purchase count is set before the garage is built, so the store already reports the
		// item as owned when it initialises.
		MarkBought();
		PlayerPrefs.SetString("RaceCars/", "TowTruck");
		BuildGarage(PaidCarLock());
		EngineHost.Run(2);
		Assert.Equal(1, PlayerPrefs.GetInt("IsUnlockedViaIAP"));
		Assert.True(go.gameObject.activeSelf);
		Assert.False(buy.gameObject.activeSelf || freeOverlay.transform.position.y < 40);
	}

	[Fact]
	public void PurchaseBeforeInitialisationOrWithoutTheItemIsRefusedWithTheReason()
	{
		RegisterEdition(true);
		RegisterCars();
		PlayerPrefs.SetString("RaceCars/", "TowTruck");
		// The purchase interface stays asleep and no catalogue item exists, so no cost is shown
		// and Buy fails before initialisation.
		IapInterface iap = Iap(false);
		BuildGarage(PaidCarLock(), iap);
		EngineHost.Run(2);
		Assert.Equal("", cost.text);
		Press(buy);
		Assert.Contains("Error: iapInterface DoPurchase called before initialization!", Debug.logs);
		Assert.StartsWith("In-app purchase item undefined.", OverlayText);

		iap.gameObject.SetActive(true);
		// Waking the interface without a catalogue item shows the not-found message with a count
		// of 0, and later purchase attempts still fail.
		EngineHost.Frame();
		Assert.Equal("Full Version Item 'full_version' not found!  AllNonConsumablePurchasableItems count = 0", OverlayText);
		Press(buy);
		Assert.StartsWith("In-app purchase item undefined.", OverlayText);
		Assert.True(FreeVsPaidManager.isFreeVersion);
	}

	[Fact]
	public void UnlockOnTheAdScreenIsRefusedUntilAPurchaseRemovesTheAdsAndPassesOn()
	{
		RegisterEdition(true);
		Catalogue("$1.99");
		// Only the ad scene is built here; PostAdScene names the scene to continue to.
		EngineHost.SceneBuilder = level => { if (level == "AdScene") BuildAdScene(); };
		PlayerPrefs.SetString("PostAdScene", "TitleScene");
		Application.LoadLevel("AdScene");
		EngineHost.Run(0.5f);
		Assert.True(AmazonAds.isBannerShowing);
		Tap(ad.unlockButton.gameObject);
		Assert.True(resultOverlay.activeSelf);
		Assert.StartsWith("Unable to purchase.", OverlayText);
		// The purchase status is also drawn through GUI.
		Assert.Contains(IapInterface.iapStatus, GUI.shownText);

		PurchaseMade();
		// After the purchase, the banner is gone, the edition is paid and the saved scene is
		// loaded.
		EngineHost.Run(2);
		Assert.False(AmazonAds.isBannerShowing);
		Assert.False(FreeVsPaidManager.isFreeVersion);
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}

	[Fact]
	public void AdsInterfaceOutlivesScenesAndEachWayOutOfTheAdScreenLoadsTheSavedScene()
	{
		RegisterEdition(true);
		Catalogue("$1.99");
		// At this resolution the banner size becomes 728x90.
		Screen.SetResolution(1920, 1080, true);
		EngineHost.SceneBuilder = level => { if (level == "AdScene") BuildAdScene(); };
		PlayerPrefs.SetString("PostAdScene", "TitleScene");
		Application.LoadLevel("AdScene");
		EngineHost.Run(0.1f);
		AmazonAdsInterface ads = ad.amazonAdsInterface;
		Assert.Equal(AmazonAds.ADSIZE.SIZE_728x90, AmazonAds.bannerSize);
		Assert.True(ads.isInterstitialLoaded);
		Assert.Equal("Banner Ad Done Loading", ads.status);
		// Invokes the listener's failure event directly with the reason "no fill" and checks the
		// status it sets.
		Raise(typeof(AmazonAdListener), "InterstitialFailedToLoadAd", "no fill");
		Assert.Equal("Interstitial Ad Load Failed", ads.status);

		// Escape asks for the full-screen ad; its dismissal loads the saved scene at once.
		Key(KeyCode.Escape);
		// Escape loads the saved scene at once, logs the shown full-screen ad, and leaves exactly
		// one ads interface.
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.Contains("Error: InterstitialAdExpanded: Interstitial shown", Debug.logs);
		Assert.Same(ads, GameObject.FindObjectsOfType<AmazonAdsInterface>().Single());

		// The second visit's No goes for the full-screen ad rather than the fade.
		Application.LoadLevel("AdScene");
		// Two sixtieths of a second give the reloaded scene its first frames.
		EngineHost.Run(2 / 60f);
		Assert.Same(ads, GameObject.FindObjectsOfType<AmazonAdsInterface>().Single()); // the scene's copy goes
		// No loads the saved scene at once, with no fade in between.
		Tap(ad.noButton.gameObject);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.Same(ads, GameObject.FindObjectsOfType<AmazonAdsInterface>().Single());

		// The paid edition passes straight through.
		RegisterEdition(false);
		Application.LoadLevel("AdScene");
		EngineHost.Run(2);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		Assert.DoesNotContain(Debug.logs, l => l.StartsWith("Exception"));
	}
}
