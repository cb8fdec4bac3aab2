/*
 * Drives the car wash and mud-sticker game code through scenes built by hand, steps time with
 * EngineHost.Frame and Run, and asserts on sticker children, their pools and the "Stickers" player
 * preference. Helpers create each object inactive, fill its fields and only then activate it.
 * LoadCar is the base of every scene, DirtyCar adds stuck mud to it, and Wash builds the wash
 * controller, sprayers, button, pedestal and stage detectors around it. Scene changes go through
 * Application.LoadLevel, with EngineHost.SceneBuilder rebuilding the next level and two frames run
 * afterwards, because World.Frame swaps levels at the end of a frame and the new objects start in
 * the next one.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The car wash and the car's dirt stickers.</summary>
public class CarWashTests : GameTest
{
	/// <summary>An object set up before it wakes, as a scene holds it.</summary>
	static GameObject Built(string name, Action<GameObject> setup, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		// The object is deactivated first, so components added in setup wait to wake.
		// World.ActivationChanged then runs their Awake and OnEnable at SetActive(true), after
		// setup has filled their fields.
		go.SetActive(false);
		setup(go);
		go.SetActive(true);
		return go;
	}

	static void Pool(string sticker, int size, bool solid)
	{
		// The sticker template is built as a prefab, so it stays out of the scene and gets no
		// messages.
		GameObject prefab = EngineHost.BuildPrefab(() =>
		{
			GameObject s = new GameObject(sticker);
			// Only solid stickers get a thin box collider; the dryer test builds its mud without
			// one.
			if (solid) s.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.05f);
			return s;
		});
		// The pool object is named sticker + "Pool", which is the name a StickyParticles
		// stickerPoolName has to match; the last test checks the log written when no object has
		// that name.
		Built(sticker + "Pool", g => { GameObjectPool p = g.AddComponent<GameObjectPool>(); p.prefab = prefab; p.poolSize = size; });
	}

	static ParticleSystem Sprayer(string name, Transform parent, string stickerPool = null)
	{
		// Without a pool name the sprayer is a bare ParticleSystem, as the wash's soap, water and
		// air sprayers are.
		return Built(name, g => { g.AddComponent<ParticleSystem>(); if (stickerPool != null) g.AddComponent<StickyParticles>().stickerPoolName = stickerPool; }, parent).particleSystem;
	}

	/// <summary>A scene's camera, ground, mud pool and the player's car loaded by CarLoader.</summary>
	static GameObject LoadCar(int mudPoolSize = 6, bool solidMud = true)
	{
		MainCamera().transform.position = new Vector3(0, 3, -15);
		Floor();
		if (mudPoolSize > 0) Pool("Mud", mudPoolSize, solidMud);
		// The car prefab is registered at "Cars/Car", the path that the loader's resourcesPath and
		// defaultPrefabName add up to. playerGameObject is read right after Built activates the
		// loader, before any frame runs, so the car is expected to exist once the loader has
		// woken.
		EngineHost.RegisterResource("Cars/Car", CarPrefab("Car"));
		Built("CarLoader", g => { CarLoader l = g.AddComponent<CarLoader>(); l.resourcesPath = "Cars/"; l.defaultPrefabName = "Car"; });
		return CarLoader.playerGameObject;
	}

	static ParticleSystem.CollisionEvent Hit(Collider c, float x, float z)
	{
		// The second vector is the side a sticker is pushed off by 0.01, and the third becomes its
		// forward. A hit at y 1.4 with Vector3.up leaves mud at y 1.41. The wheel hit with
		// Vector3.left and Vector3.right lands at x -1.31 facing right.
		return new ParticleSystem.CollisionEvent(new Vector3(x, 1.4f, z), Vector3.up, Vector3.down, c);
	}

	/// <summary>Mud sprayed on the car: four hits, front and back, of which every other one sticks.</summary>
	static GameObject DirtyCar()
	{
		GameObject car = LoadCar();
		ParticleSystem mud = Sprayer("MudSpray", null, "MudPool");
		// This frame lets the sprayer's StickyParticles start before the hits arrive.
		EngineHost.Frame();
		// The first and third hits are expected to stick, in that order: at (0.5, 1.41, 1.5) near
		// the front and at (-0.5, 1.41, -1.5) near the rear.
		EngineHost.ParticleCollision(mud, car, Hit(car.collider, 0.5f, 1.5f), Hit(car.collider, 0, 0), Hit(car.collider, -0.5f, -1.5f), Hit(car.collider, 0, 0));
		EngineHost.Frame();
		return car;
	}

	static Transform[] Stickers(GameObject car)
	{
		// Stickers are the car's descendants that carry PooledGameObject, in the order
		// GetComponentsInChildren yields them, so wheel stickers count as well.
		return car.GetComponentsInChildren<PooledGameObject>().Select(p => p.transform).ToArray();
	}

	static int SavedStickers()
	{
		// Counts "<sticker>" markers by splitting on them: n markers give n + 1 pieces. So
		// "a<sticker>b<sticker>c" gives 2, and an empty string gives one piece and 0.
		return PlayerPrefs.GetString("Stickers").Split(new[] { "<sticker>" }, StringSplitOptions.None).Length - 1;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	/// <summary>The car wash scene around the loaded car, with the stage detectors asked for ahead of it in turn.</summary>
	static CarWashController Wash(int mudPoolSize, bool solidMud, params string[] stages)
	{
		LoadCar(mudPoolSize, solidMud);
		CarWashController wash = Make("CarWash").AddComponent<CarWashController>();
		wash.gameObject.AddComponent<AudioSource>();
		wash.sprayClip = new AudioClip { name = "Spray" };
		wash.blowClip = new AudioClip { name = "Blow" };
		wash.nextLevelName = "StuntScene";
		GameObject button = Make("Continue");
		// The button sits at the viewport centre with zero scale, so only its 100 by 50 pixel
		// inset counts. On the 1024 by 768 screen that EngineHost.Reset sets, it spans x 462 to
		// 562 and y 359 to 409, which the tap at (512, 384) falls inside.
		button.transform.position = new Vector3(0.5f, 0.5f, 0);
		button.transform.localScale = new Vector3(0, 0, 1);
		button.AddComponent<GUITexture>().pixelInset = new Rect(-50, -25, 100, 50);
		wash.continueButton = button.AddComponent<Button2D>();
		button.AddComponent<FlashText>().enabled = false;
		// The button is hidden until the controller shows it. Its FlashText is expected to switch
		// on about three seconds into the showoff stage.
		button.SetActive(false);
		Make("TouchIndicator");
		foreach (string s in new[] { "SoapSprayers", "WaterSprayers", "AirSprayers" })
		{
			Transform box = Make(s).transform;
			Sprayer(s + "1", box);
			Sprayer(s + "2", box);
		}
		Sprayer("Sparkles", null).Stop();
		// The name keeps its spelling because the test finds the pedestal by it. Its Rotate turns
		// 45 degrees a second about y once the showoff stage enables it.
		Rotate turn = Make("Pedastal").AddComponent<Rotate>();
		turn.rotationRate = new Vector3(0, 45, 0);
		turn.enabled = false;
		for (int i = 0; i < stages.Length; i++)
		{
			GameObject detector = Make(stages[i]);
			// Detector i sits at the i-th of x 4, 14.9, 20.5 and 27.5, so a call with more than
			// four stages would index past this array. Each detector reports its collisions to the
			// wash object through ColliderNotify.
			detector.transform.position = new Vector3(new[] { 4, 14.9f, 20.5f, 27.5f }[i], 1, 0);
			detector.AddComponent<BoxCollider>().size = new Vector3(1, 4, 8);
			detector.AddComponent<ColliderNotify>().objectToNotify = wash.gameObject;
		}
		return wash;
	}

	[Fact]
	public void MudFromParticlesStaysOnTheCarIntoTheNextSceneUntilATriggerTakesItOff()
	{
		GameObject car = DirtyCar();
		Transform[] mud = Stickers(car);
		Assert.Equal(2, mud.Length);
		Near(new Vector3(0.5f, 1.41f, 1.5f), mud[0].position);
		Near(new Vector3(-0.5f, 1.41f, -1.5f), mud[1].position);
		Assert.Same(GameObject.Find("MudPool").GetComponent<GameObjectPool>(), mud[0].GetComponent<PooledGameObject>().parentPool);
		Assert.Equal(2, SavedStickers());
		// Local positions are kept so that the rebuilt car's stickers can be compared in the car's
		// own frame, whatever its world pose.
		Vector3[] placed = mud.Select(s => s.localPosition).ToArray();

		EngineHost.SceneBuilder = level =>
		{
			LoadCar();
			GameObject puddle = Make("Puddle");
			// The trigger is centred at z 10 and spans x -3 to 3 and z 8 to 12, so moving the car
			// to (0, 0, 10) later puts it inside.
			puddle.transform.position = new Vector3(0, 1, 10);
			BoxCollider water = puddle.AddComponent<BoxCollider>();
			water.isTrigger = true;
			water.size = new Vector3(6, 4, 4);
			puddle.AddComponent<RemoveStickersTrigger>();
		};
		// The next scene loads on a device whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = ",", NumberGroupSeparator = "." } };
		Application.LoadLevel("StuntScene");
		EngineHost.Frame();
		EngineHost.Frame();
		// The culture is restored only after both frames, so the level swap and the new car's
		// sticker loading both run under the comma culture.
		CultureInfo.CurrentCulture = culture;
		GameObject next = CarLoader.playerGameObject;
		// The destroyed car compares equal to null through the engine's overloaded equality, even
		// though the reference is still held.
		Assert.True(car == null);
		mud = Stickers(next);
		Assert.Equal(2, mud.Length);
		for (int i = 0; i < 2; i++) Near(placed[i], mud[i].localPosition);
		Assert.Equal(2, SavedStickers());

		next.transform.position = new Vector3(0, 0, 10);
		// A tenth of a second is six frames, and that is enough for the trigger to return both
		// stickers to MudPool and clear the saved string.
		EngineHost.Run(0.1f);
		Assert.Empty(Stickers(next));
		Assert.All(mud, s => Assert.Same(GameObject.Find("MudPool").transform, s.parent));
		Assert.Equal("", PlayerPrefs.GetString("Stickers"));
	}

	[Fact]
	public void TheCarIsWashedStageByStageAndLeavesClean()
	{
		RegisterEdition(false);
		DirtyCar();
		CarWashController wash = null;
		EngineHost.SceneBuilder = level =>
		{
			if (level == "CarWash") wash = Wash(6, true, "SoapStage", "WaterStage", "AirStage", "ShowoffStage");
			else LoadCar();
		};
		Application.LoadLevel("CarWash");
		EngineHost.Frame();
		EngineHost.Frame();
		GameObject car = CarLoader.playerGameObject;
		// Index 0 is the front sticker (z 1.5) and index 1 the rear one (z -1.5), as DirtyCar
		// placed them.
		Transform front = Stickers(car)[0], rear = Stickers(car)[1];
		ParticleSystem[] soap = GameObject.Find("SoapSprayers").GetComponentsInChildren<ParticleSystem>();

		// Soap: the car drives into the detector and is held while the sprayers run.
		LaunchTests.Until(() => GameObject.Find("SoapStage") == null, 3);
		Vector3 held = car.transform.position;
		Assert.Equal(RigidbodyConstraints.FreezeAll, car.rigidbody.constraints);
		Assert.NotNull(GameObject.Find("TouchIndicator"));
		// Holding the mouse is the touch that runs the soap sprayers and the spray clip; releasing
		// it stops both.
		Input.SetMouseButton(0, true);
		EngineHost.Frame();
		Assert.True(soap.All(p => p.isPlaying));
		Assert.Same(wash.sprayClip, wash.audio.clip);
		Assert.True(wash.audio.isPlaying);
		Input.SetMouseButton(0, false);
		EngineHost.Frame();
		Assert.DoesNotContain(soap, p => p.isPlaying);
		// Five seconds later the sprayers run without a touch and the car still sits where it was
		// held. Three seconds after that, the freeze is lifted.
		EngineHost.Run(5);
		Assert.True(soap.All(p => p.isPlaying));
		Near(held, car.transform.position);
		EngineHost.Run(3);
		Assert.NotEqual(RigidbodyConstraints.FreezeAll, car.rigidbody.constraints);

		// Rollers: the front mud passes stickerRemovalX and goes back to its pool; the rear mud stays.
		LaunchTests.Until(() => !front.gameObject.activeSelf, 6);
		// The front sticker goes back under MudPool and the saved count falls from 2 to 1, while
		// the rear sticker stays.
		Assert.Same(GameObject.Find("MudPool").transform, front.parent);
		Assert.Equal(1, SavedStickers());

		// Water clears the saved stickers.
		LaunchTests.Until(() => GameObject.Find("WaterStage") == null, 6);
		Assert.Same(car.transform, rear.parent);
		Assert.True(rear.gameObject.activeSelf);
		Assert.Equal("", PlayerPrefs.GetString("Stickers"));
		EngineHost.Run(8.1f);

		// Air dries the rear mud off once the dryer runs on its own.
		LaunchTests.Until(() => GameObject.Find("AirStage") == null, 4);
		// By 5.1 s into the air stage the dryer runs on its own with the blow clip, and the rear
		// sticker has been blown off.
		EngineHost.Run(5.1f);
		Assert.True(GameObject.Find("AirSprayers").GetComponentsInChildren<ParticleSystem>().All(p => p.isPlaying));
		Assert.Same(wash.blowClip, wash.audio.clip);
		Assert.False(rear.gameObject.activeSelf);
		EngineHost.Run(3);

		// Showoff: the pedestal spins with the car pinned to it; Continue flashes after 3 s.
		LaunchTests.Until(() => GameObject.Find("ShowoffStage") == null, 4);
		Transform pedestal = GameObject.Find("Pedastal").transform;
		Assert.True(pedestal.GetComponent<Rotate>().enabled);
		Assert.True(GameObject.Find("Sparkles").particleSystem.isPlaying);
		held = car.transform.position;
		EngineHost.Run(1);
		// At 45 degrees a second, one second turns the pedestal about 45 degrees. The car keeps a
		// yaw about 90 degrees past the pedestal's and stays at the same position, so it turns on
		// the spot with the pedestal.
		Assert.InRange(pedestal.eulerAngles.y, 40, 50);
		Assert.InRange(car.transform.eulerAngles.y - pedestal.eulerAngles.y, 89, 91);
		Near(held, car.transform.position);
		FlashText flash = wash.continueButton.GetComponent<FlashText>();
		Assert.False(flash.enabled);
		// Together with the second above, 2.1 s more passes the three seconds after which Continue
		// flashes.
		EngineHost.Run(2.1f);
		Assert.True(flash.enabled);
		// The screen centre of the 1024 by 768 screen, inside the Continue button's inset.
		Tap(new Vector3(512, 384, 0));
		LaunchTests.Until(() => Application.loadedLevelName == "StuntScene", 3);
		EngineHost.Frame();
		// The car arrives in StuntScene from the wash with no stickers at all.
		Assert.Equal(0, Sticker.GetStickerCount(CarLoader.playerGameObject));
	}

	[Fact]
	public void OnlyThePlayersCarStartsAStageWhileTapsReachTapTargetsAndEscapeLeavesForTheMap()
	{
		RegisterEdition(false);
		Wash(6, true, "SoapStage");
		GameObject cart = Make("Cart");
		cart.AddComponent<Rigidbody>().useGravity = false;
		cart.AddComponent<BoxCollider>();
		// The cart sits at x 4, the SoapStage detector's x, and at z 3, inside the detector's
		// 8-deep box. Even so, the stage must not start for a body that is not the player's car.
		cart.transform.position = new Vector3(4, 1, 3);
		GameObject bubble = Make("Bubble");
		bubble.transform.position = new Vector3(0, 2, -8);
		bubble.AddComponent<SphereCollider>();
		bubble.AddComponent<Rigidbody>();
		bubble.AddComponent<MeshRenderer>();
		bubble.AddComponent<AudioSource>();
		bubble.AddComponent<TapTarget>().explosionPrefab = EngineHost.BuildPrefab(() => new GameObject("Pop"));
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.NotNull(GameObject.Find("SoapStage"));
		Assert.NotEqual(RigidbodyConstraints.FreezeAll, CarLoader.playerGameObject.rigidbody.constraints);

		// Tapping the bubble is expected to play its sound and add an active Pop(Clone) child
		// under it.
		Tap(bubble);
		Assert.True(bubble.audio.isPlaying);
		Assert.True(bubble.transform.Find("Pop(Clone)").gameObject.activeSelf);

		// Escape is held for exactly one frame.
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Frame();
		Input.SetKey(KeyCode.Escape, false);
		LaunchTests.Until(() => Application.loadedLevelName == "MapScene", 3);
	}

	[Fact]
	public void TheDryerBlowsStickersOffAt200ASecondOnlyWhileItRuns()
	{
		// Forty non-solid mud stickers, with only the air stage.
		Wash(40, false, "AirStage");
		ParticleSystem mud = Sprayer("MudSpray", null, "MudPool");
		EngineHost.Frame();
		GameObject car = CarLoader.playerGameObject;
		// The 80 hits at the car's centre are expected to give 40 stickers, filling the 40-object
		// pool.
		EngineHost.ParticleCollision(mud, car, Enumerable.Repeat(Hit(car.collider, 0, 0), 80).ToArray());
		EngineHost.Frame();
		Assert.Equal(40, Stickers(car).Length);
		LaunchTests.Until(() => GameObject.Find("AirStage") == null, 3);
		// One second into the air stage, with no touch yet, no sticker has gone.
		EngineHost.Run(1);
		Assert.Equal(40, Stickers(car).Length);
		Input.SetMouseButton(0, true);
		EngineHost.Run(0.1f); // six frames of 200/60 stickers, rounded up to four
		// Run(0.1) steps while t is below 0.0999 at 1/60 s, so for t = 0 through 5/60: six frames.
		// At four stickers each, that removes 24 of the 40 and leaves 16.
		Assert.Equal(16, Stickers(car).Length);
		Input.SetMouseButton(0, false);
		// Releasing stops the removal for this frame. Four seconds later the dryer, now running on
		// its own, has taken the rest.
		EngineHost.Frame();
		Assert.Equal(16, Stickers(car).Length);
		EngineHost.Run(4);
		Assert.Empty(Stickers(car));
		// GetStickerCount is expected to keep reporting 40 even though no sticker objects remain
		// on the car.
		Assert.Equal(40, Sticker.GetStickerCount(car));
	}

	[Fact]
	public void StickersReuseThePoolInTurnKeepTheirPartOfTheCarAndLoadOnlyWhereTheirPoolIs()
	{
		// A pool of only two mud objects.
		GameObject car = LoadCar(2);
		ParticleSystem mud = Sprayer("MudSpray", null, "MudPool");
		ParticleSystem soap = Sprayer("SoapSpray", null, "SoapPool");
		// A sprayer whose pool name matches no object disables its StickyParticles and logs the
		// missing pool. Collisions from it later log that it has no sticker pool.
		Assert.False(soap.GetComponent<StickyParticles>().enabled);
		Assert.Contains(Debug.logs, l => l.Contains("could not find source object pool named 'SoapPool'"));
		EngineHost.Frame();
		EngineHost.ParticleCollision(soap, car, Hit(car.collider, 0, 0));
		Assert.Contains(Debug.logs, l => l.Contains("does not have a sticker pool!"));
		EngineHost.ParticleCollision(mud, car, Hit(car.collider, 0, 1), Hit(car.collider, 0, 0), Hit(car.collider, 0, -1));
		// Three hits with a two-object pool leave two stickers on the body.
		Transform first = Stickers(car)[0], second = Stickers(car)[1];
		Transform wheel = car.transform.Find("Wheel0");
		// With both pool objects in use, the wheel hit reuses the first sticker placed and moves
		// it onto the wheel's collider, while the second stays on the body.
		EngineHost.ParticleCollision(mud, car, new ParticleSystem.CollisionEvent(new Vector3(-1.3f, 0.35f, 1.4f), Vector3.left, Vector3.right, wheel.collider));
		EngineHost.Frame();
		Assert.Same(wheel, first.parent);
		Near(new Vector3(-1.31f, 0.35f, 1.4f), first.position);
		Near(Vector3.right, first.forward);
		Assert.Same(car.transform, second.parent);
		Vector3 onWheel = first.localPosition;

		// Spraying again while the spray dies down keeps it spraying.
		mud.GetComponent<StickyParticles>().ReduceEmissionsOverTime(1);
		EngineHost.Frame();
		mud.GetComponent<StickyParticles>().EnableEmissionAtRate(1);
		EngineHost.Run(0.1f);
		Assert.True(mud.isPlaying);

		// MapScene is built with no mud pool, and every other level with a pool of two.
		EngineHost.SceneBuilder = level => LoadCar(level == "MapScene" ? 0 : 2);
		Application.LoadLevel("MapScene");
		EngineHost.Frame();
		EngineHost.Frame();
		// Without the pool the stickers are not loaded, only logged, and the saved string keeps
		// both of them, so the next level that has a pool restores them.
		Assert.Equal(0, Sticker.GetStickerCount(CarLoader.playerGameObject));
		Assert.Contains(Debug.logs, l => l.Contains("unable to find sticker pool 'MudPool'"));
		Assert.Equal(2, SavedStickers());

		Application.LoadLevel("GarageScene");
		EngineHost.Frame();
		EngineHost.Frame();
		wheel = CarLoader.playerGameObject.transform.Find("Wheel0");
		// The restored wheel sticker is under Wheel0 again, at its old local position.
		Assert.Single(wheel.GetComponentsInChildren<PooledGameObject>());
		Near(onWheel, wheel.GetComponentInChildren<PooledGameObject>().transform.localPosition);
		Assert.Equal(2, Stickers(CarLoader.playerGameObject).Length);
	}
}
