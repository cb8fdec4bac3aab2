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
}
