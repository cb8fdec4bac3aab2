/*
 * Tests the launch flow and the shared scene services: the splash fades, the chain from splash
 * through the intro cinematic and preload to the title scene, SceneLoader's three load timings and
 * its reuse of kept objects, the back button, pausing, and the lives and game-over display. Each
 * test builds its objects by hand. Many do so through EngineHost.SceneBuilder, a callback given
 * the level name that fills each level as Application.LoadLevel loads it. The tests then step
 * frames with EngineHost.Run, EngineHost.Frame or Until and assert on component state, PlayerPrefs
 * and Application.loadedLevelName.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void SplashFadesInThenFadesOutToIntroScene()
	{
		RegisterEdition(true);
		// In this test the splash controller alone drives the fade-in, the fade-out and the later
		// load of IntroScene.
		MainCamera().gameObject.AddComponent<SplashSceneController>();

		// One second in, the fade-in is about halfway, so the overlay alpha is expected between
		// 0.4 and 0.6.
		EngineHost.Run(1);
		Assert.True(CameraFade.isFading);
		Assert.InRange(CameraFade.currentColor.a, 0.4f, 0.6f);

		// By 3.8 s the overlay is fully clear and IntroScene has not loaded yet.
		EngineHost.Run(2.8f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(0f, CameraFade.currentColor.a);

		// By 5.2 s the fade-out has finished and IntroScene is loaded.
		EngineHost.Run(1.4f);
		Assert.Equal("IntroScene", Application.loadedLevelName);
		// The manager that outlived the load fades the new scene in.
		Assert.True(CameraFade.isFading);
		// An alpha between 0.5 and 0.99 means the new scene started black, since alpha 1 is black,
		// and has begun to clear.
		Assert.InRange(CameraFade.currentColor.a, 0.5f, 0.99f);
	}

	/// <summary>Steps frames until the condition holds; fails after the given game seconds.</summary>
	internal static void Until(Func<bool> done, float seconds = 10)
	{
		// The condition is checked before each frame, so one that is already true returns without
		// stepping. The clock only counts frames at a nominal 1/60 s, so the default of 10 s
		// allows 600 frames.
		for (float t = 0; !done(); t += 1f / 60)
		{
			// This fails from inside the loop, so the message names the timeout instead of a
			// later, less clear assert.
			Assert.True(t < seconds, "timed out");
			EngineHost.Frame();
		}
	}

	/// <summary>An object whose components get their fields before Awake, as a scene's load gives them.</summary>
	internal static GameObject Scene(string name, Action<GameObject> fill)
	{
		GameObject go = Make(name);
		// Awake waits while the object is inactive, so fill can set the component fields first.
		// Reactivating then runs Awake with them already in place.
		go.SetActive(false);
		fill(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>A Button2D on a GUITexture: a 100-pixel square (before Button2D's scaling) centred at a viewport point.</summary>
	internal static GameObject GuiButton(string name, float x = 0.5f, float y = 0.5f, GameObject go = null)
	{
		// An existing object can be passed in to turn it into a button instead of making a new
		// one.
		go = go ?? Make(name);
		// A GUITexture's transform position is read as a viewport point, so (0.9, 0.9) is near the
		// top-right corner.
		go.transform.position = new Vector3(x, y, 0);
		// A zero scale makes the pixel size come from pixelInset alone. The inset (-50, -50, 100,
		// 100) then centres a 100-pixel square on the position.
		go.transform.localScale = Vector3.zero;
		go.AddComponent<GUITexture>().pixelInset = new Rect(-50, -50, 100, 100);
		go.AddComponent<Button2D>();
		return go;
	}

	/// <summary>
	/// This builds an entry looked up at "Prefabs/" plus the name. Tests change
	/// isActiveOnSceneStart and persistAcrossScenes on each entry as needed.
	/// </summary>
	static ScenePrefab Entry(string name) { return new ScenePrefab { resourcePath = "Prefabs/", resourceName = name }; }

	static void Loader(SceneLoader.LoadType type, params ScenePrefab[] list)
	{
		// Going through Scene sets the timing and the list before SceneLoader's Awake. With the
		// Awake timing, this lets the load happen as soon as the object is made.
		Scene("SceneLoader", go => { SceneLoader l = go.AddComponent<SceneLoader>(); l.loadType = type; l.prefabList = list; });
	}

	[Fact]
	public void LaunchRunsSplashIntroAndPreloadScenesInTurnToTheTitle()
	{
		RegisterEdition(true);
		// Each prefab builds an object named after itself, so GameObject.Find shows when the
		// loader has made it.
		foreach (string n in new[] { "HUD", "Sparks" })
			EngineHost.RegisterResource("Prefabs/" + n, EngineHost.BuildPrefab(() => new GameObject(n)));
		GameObject[] shots = null;
		TextMesh item = null, details = null;
		// IntroScene gets two shots lasting 1 s each, with 0.1 s fades, chained to PreloadScene.
		// PreloadScene gets the two loading texts, the preload controller and an on-demand loader
		// for HUD and Sparks.
		EngineHost.SceneBuilder = level =>
		{
			if (level == "IntroScene")
			{
				shots = new[] { Make("Shot1"), Make("Shot2") };
				CinematicController intro = Make("Cinematic").AddComponent<CinematicController>();
				intro.sceneArray = shots.Select(s => new CinematicController.CinematicScene { camera = s, sceneDuration = 1, fadeInDuration = 0.1f, fadeOutDuration = 0.1f }).ToArray();
				intro.LevelNameToLoadOnFinish = "PreloadScene";
			}
			else if (level == "PreloadScene")
			{
				item = Make("LoadingItemText").AddComponent<TextMesh>();
				details = Make("LoadingDetailsText").AddComponent<TextMesh>();
				Make("Preloader").AddComponent<PreloadSceneController>();
				ScenePrefab sparks = Entry("Sparks");
				// Sparks is the only entry not kept, so it should be gone once TitleScene loads
				// while HUD remains.
				sparks.persistAcrossScenes = false;
				Loader(SceneLoader.LoadType.OnDemand, Entry("HUD"), sparks);
			}
		};
		MainCamera().gameObject.AddComponent<SplashSceneController>();

		Until(() => Application.loadedLevelName == "IntroScene");
		// One frame after the load gives the cinematic time to activate its first shot.
		EngineHost.Frame();
		Assert.True(shots[0].activeSelf);
		Assert.False(shots[1].activeSelf);
		// Each shot lasts 1 s, so the switch to the second shot and the next load are each given
		// 1.1 s.
		Until(() => shots[1].activeSelf, 1.1f);
		Assert.False(shots[0].activeSelf);
		Until(() => Application.loadedLevelName == "PreloadScene", 1.1f);

		// Each prefab is named with its place in the list before it is made, one at a time.
		Until(() => item.text == "[1/2] HUD");
		// While an item's label shows, that item has not been made yet. HUD appears only after the
		// counter moves on to item 2.
		Assert.Null(GameObject.Find("HUD"));
		Until(() => item.text == "[2/2] Sparks");
		Assert.NotNull(GameObject.Find("HUD"));
		Assert.Null(GameObject.Find("Sparks"));
		Assert.StartsWith("Preload resource\n", details.text);
		// No fade-in in a scene with "load" in its name: the intro's fade-out stays black.
		Assert.False(CameraFade.isFading);
		Assert.Equal(1f, CameraFade.currentColor.a);
		Until(() => details.text.StartsWith("Complete!\n"));
		// Sparks does exist during PreloadScene; only the change of scene removes it.
		Assert.NotNull(GameObject.Find("Sparks"));

		Until(() => Application.loadedLevelName == "TitleScene", 1.5f);
		// Unlike PreloadScene, TitleScene fades in, so half a second after it loads the alpha is
		// near one half.
		EngineHost.Run(0.5f);
		Assert.True(CameraFade.isFading);
		Assert.InRange(CameraFade.currentColor.a, 0.4f, 0.6f);
		GameObject hud = GameObject.Find("HUD");
		Assert.NotNull(hud);
		// HUD survives the load and is listed in the static permanentObjectList.
		Assert.Contains(hud, SceneLoader.permanentObjectList);
		Assert.Null(GameObject.Find("Sparks"));
	}

	[Fact]
	public void SceneLoaderRunsInAwakeStartOrSecondUpdateReusesObjectsByNameAndSkipsMissingResources()
	{
		foreach (string n in new[] { "A", "B", "C" })
			EngineHost.RegisterResource("Prefabs/" + n, EngineHost.BuildPrefab(() => new GameObject(n)));
		// An object named Existing is already in the scene, so the Start loader should adopt it
		// instead of instantiating a copy.
		GameObject existing = Make("Existing");

		// The Awake loader makes A at creation, before any frame runs.
		Loader(SceneLoader.LoadType.Awake, Entry("A"));
		Assert.NotNull(GameObject.Find("A"));
		ScenePrefab[] atStart = { Entry("Existing"), Entry("Missing"), Entry("B") };
		// B is to be made but left inactive.
		atStart[2].isActiveOnSceneStart = false;
		Loader(SceneLoader.LoadType.Start, atStart);
		Loader(SceneLoader.LoadType.Update, Entry("C"));
		// Before the first frame, neither the Start loader nor the Update loader has loaded
		// anything.
		Assert.Null(atStart[2].instance);

		// On the first frame Start runs: Existing is reused, Missing logs an error and is skipped,
		// and B is still loaded after it.
		EngineHost.Frame();
		Assert.Same(existing, atStart[0].instance);
		Assert.Contains("Error: SceneLoader: Unable to load 'Prefabs/Missing'", Debug.logs);
		Assert.Equal("B", atStart[2].instance.name);
		Assert.False(atStart[2].instance.activeSelf);
		// The Update loader waits for its second Update, so C is absent after one frame and
		// present after two.
		Assert.Null(GameObject.Find("C"));
		EngineHost.Frame();
		Assert.NotNull(GameObject.Find("C"));

		// A later scene's loader finds the kept, inactive copy instead of making another.
		ScenePrefab again = Entry("B");
		EngineHost.SceneBuilder = level => Loader(SceneLoader.LoadType.Awake, again);
		Application.LoadLevel("Next");
		EngineHost.Frame();
		// The later loader gets the kept copy back. Its entry leaves isActiveOnSceneStart
		// unchanged, and the copy comes back active.
		Assert.Same(atStart[2].instance, again.instance);
		Assert.True(again.instance.activeSelf);
	}

	/// <summary>
	/// The key is held for exactly one frame, so a per-frame key check sees a single press. The 0.1
	/// s that follows lets any resulting load or quit take place.
	/// </summary>
	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		EngineHost.Frame();
		Input.SetKey(key, false);
		EngineHost.Run(0.1f);
	}

	[Fact]
	public void BackButtonLoadsThePreviousSceneAndQuitsOnTheFirstSceneItSaw()
	{
		// Only TitleScene makes a back button, so the one made there has to survive into MapScene
		// to handle the first Escape.
		EngineHost.SceneBuilder = level => { if (level == "TitleScene") Make("BackButton").AddComponent<BackButtonSingleton>(); };
		Application.LoadLevel("TitleScene");
		EngineHost.Frame();
		Application.LoadLevel("MapScene");
		EngineHost.Frame();

		Press(KeyCode.Escape);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		// Going back to TitleScene runs the builder again, yet only one BackButtonSingleton may
		// remain.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BackButtonSingleton>());
		// TitleScene was the first scene the button saw, so pressing back there quits.
		Press(KeyCode.Escape);
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void PauseOnFocusAfterTheStartOrOnItsButtonAndTheOnGuiButtonResumesAtTheFormerSpeed()
	{
		GameObject button = GuiButton("PauseButton", 0.9f, 0.9f);
		Make("PauseManager").AddComponent<PauseManager>();
		// Losing focus on the first frame, before the manager's start, must not pause. The 0.5
		// time scale stays and the pause button stays hidden.
		Time.timeScale = 0.5f;
		EngineHost.ApplicationFocus(false);
		EngineHost.Frame();
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(button.activeSelf);
		EngineHost.ApplicationFocus(true);
		Assert.False(PauseManager.IsPaused);

		// Once the manager has started, losing focus pauses it and sets timeScale to 0.
		EngineHost.ApplicationFocus(false);
		Assert.True(PauseManager.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(0.7f);
		// The tap at (512, 384) is expected to hit the OnGUI resume button, which restores the
		// former 0.5 instead of 1.
		Tap(new Vector3(512, 384, 0));
		Assert.False(PauseManager.IsPaused);
		Assert.Equal(0.5f, Time.timeScale);

		// Setting the static flag shows the pause button on a later frame.
		PauseManager.isPauseButtonEnabled = true;
		EngineHost.Run(0.1f);
		Assert.True(button.activeSelf);
		Rect r = button.guiTexture.GetScreenRect();
		// Tapping the centre of its screen rect pauses the game and hides the button again.
		Tap(new Vector3(r.center.x, r.center.y, 0));
		Assert.True(PauseManager.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(button.activeSelf);
	}

	/// <summary>A scene with the lives display: text, timer, game-over overlay with its buttons, and the GoButton.</summary>
	static GameObject LivesScene()
	{
		Make("Lives Text").AddComponent<TextMesh>();
		Make("Delay Text").AddComponent<GUIText>();
		GameObject overlay = Make("GameOverOverlay");
		// The overlay rests at y 18 and its MoveTo targets that spot. Showing it moves the target
		// to the origin, and hiding it moves the target back to 18.
		overlay.transform.position = new Vector3(0, 18, 0);
		overlay.AddComponent<MoveTo>().targetPosition = overlay.transform.position;
		foreach (string n in new[] { "ConnectText", "ExtraLivesButton", "InfiniteLivesButton" }) Make(n, overlay.transform);
		Make("GoButton");
		// LifeManager is added last, so every object above exists when its Awake runs.
		Make("LifeManager").AddComponent<LifeManager>();
		return overlay;
	}

	/// <summary>
	/// This reads the child's own active flag, which keeps its value even while the overlay is
	/// inactive.
	/// </summary>
	static bool Shown(GameObject overlay, string child) { return overlay.transform.Find(child).gameObject.activeSelf; }

	[Fact]
	public void LivesCountDownToTheGameOverOverlayWithItsTimerAndAddLivesBringsThemBack()
	{
		RegisterEdition(true);
		GameObject overlay = LivesScene();
		GUIText timer = GameObject.Find("Delay Text").guiText;
		GameObject go = GameObject.Find("GoButton");
		EngineHost.Frame();
		Assert.Equal("Lives : 3", GameObject.Find("Lives Text").GetComponent<TextMesh>().text);
		Assert.False(overlay.activeSelf);
		Assert.False(timer.gameObject.activeSelf);

		// After three decrements the stored LifeCount is expected to be 1, and LCTime to hold the
		// current time, parsed back within 5 s.
		for (int i = 0; i < 3; i++) LifeManager.DecrementLives();
		Assert.Equal(1, PlayerPrefs.GetInt("LifeCount"));
		Assert.InRange(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("LCTime")), TimeSpan.Zero, TimeSpan.FromSeconds(5));
		EngineHost.Frame();
		Assert.True(overlay.activeSelf);
		Assert.Equal(Vector3.zero, overlay.GetComponent<MoveTo>().targetPosition);
		Assert.True(Shown(overlay, "ConnectText"));
		Assert.False(Shown(overlay, "ExtraLivesButton") || Shown(overlay, "InfiniteLivesButton"));
		// The countdown starts at 15 minutes. Accepting either 14:59 or 15:00 allows for a second
		// ticking over during the test.
		Assert.Matches("^More lives timer: (14:59|15:00)$", timer.text);
		Assert.False(go.activeSelf);

		// AddLives(2) brings LifeCount to 3. On the next frame the timer hides, GoButton shows and
		// the overlay's target goes back to y 18.
		LifeManager.AddLives(2);
		Assert.Equal(3, PlayerPrefs.GetInt("LifeCount"));
		EngineHost.Frame();
		Assert.False(timer.gameObject.activeSelf);
		Assert.True(go.activeSelf);
		Assert.Equal(18f, overlay.GetComponent<MoveTo>().targetPosition.y);
	}

	[Fact]
	public void SavedLivesComeBackAfterFifteenMinutesStoreButtonsNeedTheStoreAndUnlockedNeverEnds()
	{
		RegisterEdition(true);
		PlayerPrefs.SetInt("LifeCount", 1);
		// One life is saved with a timestamp 16 minutes old, which is past the 15-minute wait.
		PlayerPrefs.SetString("LCTime", DateTime.Now.AddMinutes(-16).ToString());
		GameObject overlay = null;
		// Every level gets a fresh lives scene, and only Store also gets the IapInterface.
		EngineHost.SceneBuilder = level =>
		{
			if (level == "Store") Make("Store").AddComponent<IapInterface>();
			overlay = LivesScene();
		};
		Application.LoadLevel("Map");
		EngineHost.Run(0.1f);
		// The wait has already passed, so loading Map shows no game-over overlay.
		Assert.False(overlay.activeSelf);

		// With 10 minutes elapsed and the store present, the connect text hides and both purchase
		// buttons show. The timer reads about five minutes left, from 04:5x to 05:00.
		PlayerPrefs.SetString("LCTime", DateTime.Now.AddMinutes(-10).ToString());
		Application.LoadLevel("Store");
		EngineHost.Run(0.1f);
		Assert.False(Shown(overlay, "ConnectText"));
		Assert.True(Shown(overlay, "ExtraLivesButton") && Shown(overlay, "InfiniteLivesButton"));
		Assert.Matches("^More lives timer: 0(4:5.|5:00)$", GameObject.Find("Delay Text").guiText.text);

		Assert.Equal("Lives : 0", GameObject.Find("Lives Text").GetComponent<TextMesh>().text);
		// After RegisterEdition(false), a fresh Map load keeps the overlay hidden and leaves the
		// lives text empty, even though the saved count is 0.
		RegisterEdition(false);
		Application.LoadLevel("Map");
		EngineHost.Run(0.1f);
		Assert.False(overlay.activeSelf);
		Assert.Equal("", GameObject.Find("Lives Text").GetComponent<TextMesh>().text);
	}
}
