using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset world and reset game statics.</summary>
public abstract class GameTest
{
	static List<KeyValuePair<FieldInfo, object>> initialStatics;

	protected GameTest()
	{
		EngineHost.Reset();
		if (initialStatics == null)
		{
			initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(SceneTransitionManager).Assembly.GetTypes())
				if (!type.IsGenericTypeDefinition)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral) initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		}
		// The game's statics go back to the values they had before the first test; collections get their first contents back.
		foreach (KeyValuePair<FieldInfo, object> s in initialStatics)
		{
			object now = s.Key.GetValue(null);
			if (now is IList && s.Value is IList && !(now is Array)) { ((IList)now).Clear(); foreach (object o in (IList)s.Value) ((IList)now).Add(o); }
			else if (now is IDictionary && s.Value is IDictionary) { ((IDictionary)now).Clear(); foreach (DictionaryEntry e in (IDictionary)s.Value) ((IDictionary)now).Add(e.Key, e.Value); }
			else if (!s.Key.IsInitOnly) s.Key.SetValue(null, s.Value is IList || s.Value is IDictionary ? Copy(s.Value) : s.Value);
		}
	}

	static object Copy(object value)
	{
		if (value is Array) return ((Array)value).Clone();
		if (value is IList || value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	protected static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	protected static void RegisterEdition(bool isFree)
	{
		EngineHost.RegisterResource("FreeVsPaidSettings", EngineHost.BuildPrefab(() =>
		{
			GameObject settings = new GameObject("FreeVsPaidSettings");
			settings.AddComponent<FreeVsPaidStorageAsset>().isFreeVersion = isFree;
			return settings;
		}));
	}

	protected static Camera MainCamera()
	{
		GameObject go = Make("Main Camera");
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>A static floor whose top is at y = 0.</summary>
	protected static GameObject Floor()
	{
		GameObject floor = Make("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(4000, 1, 4000);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		return floor;
	}

	/// <summary>A car prefab as the game's RaceCars hold them: body, four wheels, colours, audio and a rigidbody.</summary>
	protected static GameObject CarPrefab(string name, float maxSpeed = 35)
	{
		return EngineHost.BuildPrefab(() =>
		{
			GameObject car = new GameObject(name);
			car.AddComponent<Rigidbody>();
			BoxCollider body = car.AddComponent<BoxCollider>();
			body.size = new Vector3(2, 1, 4);
			body.center = new Vector3(0, 0.9f, 0);
			for (int i = 0; i < 4; i++)
			{
				GameObject wheel = Make("Wheel" + i, car.transform);
				wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.35f, i < 2 ? 1.4f : -1.4f);
				WheelCollider wc = wheel.AddComponent<WheelCollider>();
				wc.radius = 0.35f;
				wc.suspensionDistance = 0.2f;
				wheel.AddComponent<UnitySampleAssets.Vehicles.Car.Wheel>().wheelModel = Make("Model", wheel.transform).transform;
			}
			GameObject bodyModel = Make("Body", car.transform);
			bodyModel.AddComponent<MeshRenderer>().material = new Material { name = "Paint" };
			ColorSwitcher colors = car.AddComponent<ColorSwitcher>();
			colors.colorSwitchSets = new[] { new ColorSwitcher.ColorSwitchSet { colorArray = new[] { Color.red, Color.green, Color.blue, Color.yellow } } };
			car.AddComponent<UnitySampleAssets.Vehicles.Car.CarController>().SetMaxSpeed(maxSpeed);
			car.AddComponent<UnitySampleAssets.Vehicles.Car.CarAudio>();
			return car;
		});
	}

	/// <summary>A press and release at a screen point, one frame each, as a finger or the mouse would.</summary>
	protected static void Tap(Vector3 screenPosition)
	{
		Input.mousePosition = screenPosition;
		Input.SetMouseButton(0, true);
		Input.SetTouches(new Touch { position = screenPosition, phase = TouchPhase.Began });
		EngineHost.Frame();
		Input.SetMouseButton(0, false);
		Input.SetTouches();
		EngineHost.Frame();
	}

	/// <summary>A tap on an object's collider, seen through the main camera.</summary>
	protected static void Tap(GameObject target)
	{
		Tap(Camera.main.WorldToScreenPoint(target.GetComponent<Collider>().bounds.center));
	}

	/// <summary>A Button2D on a GUITexture: centred at the viewport point (x, y), a square of size pixels.</summary>
	protected static Button2D ScreenButton(string name, float x, float y, float size, Transform parent = null, bool flash = false)
	{
		GameObject go = Make(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.zero;
		go.AddComponent<GUITexture>().pixelInset = new Rect(-size / 2, -size / 2, size, size);
		if (flash) go.AddComponent<Flash>().enabled = false;
		return go.AddComponent<Button2D>();
	}

	protected static void Press(Button2D button) { Tap(button.guiTexture.GetScreenRect().center); }
}
