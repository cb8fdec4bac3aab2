// Stand-in for the Unity engine: Instantiate copies a hierarchy and its serialized fields,
// remapping references that point inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, original.GetType(), typeof(Object), null, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			bool prefabBuild = World.buildingPrefab;
			World.buildingPrefab = true;
			GameObject root;
			try { root = CopyTree(source, null, map, made); }
			finally { World.buildingPrefab = prefabBuild; }
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Key is Component)) continue;
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), typeof(MonoBehaviour), map, !(pair.Key is MonoBehaviour));
				if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabledValue = ((Behaviour)pair.Key).enabledValue;
			}
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			root.transform.localScale = source.transform.localScale;
			foreach (GameObject go in made)
			{
				go.isPrefab = prefabBuild;
				if (!prefabBuild) World.objects.Add(go);
			}
			if (!prefabBuild)
				foreach (GameObject go in made)
					if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) World.Awaken(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(source.name);
			made.Add(go);
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			if (!source.activeSelf) go.SetActive(false);
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform))
				{
					copy.gameObjectValue = go;
					go.components.Add(copy);
				}
				map[c] = copy;
			}
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map, made);
			return go;
		}

		// Copies the fields declared below stopAt. Engine components copy all their state; scripts copy what
		// Unity serializes: public fields and [SerializeField] ones.
		static void CopyFields(object from, object to, Type type, Type stopAt, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Transform); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object value = CopyValue(f.GetValue(from), map, all);
					if (value != Skip) f.SetValue(to, value);
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool all)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType && t.Namespace == "UnityEngine") return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, all), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, all));
				return copy;
			}
			if (t.IsValueType || t.IsSerializable && !(value is Delegate))
			{
				object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
				CopyFields(value, copy, t, typeof(object), map, all);
				return copy;
			}
			return all ? value : Skip;
		}
		static readonly object Skip = new object();
	}
}
