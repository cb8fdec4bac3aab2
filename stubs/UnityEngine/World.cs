// Stand-in for the Unity engine: the scene, the message dispatch and the frame loop that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal class Invocation { public string method; public float at, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool buildingPrefab;
		internal static int frame;
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		static GameObject mouseTarget;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			frame = 0;
			pendingLevel = null;
			pendingOperation = null;
			mouseTarget = null;
		}

		internal static void Collect(Transform t, List<GameObject> into)
		{
			into.Add(t.gameObject);
			foreach (Transform c in t.children) Collect(c, into);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
			methods[key] = m;
			return m;
		}

		// Calls a message method on one component; returns false when it has none.
		internal static bool Call(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] pass = ps.Length == 0 ? new object[0] : new[] { args.Length > 0 && args[0] != null ? args[0] : Default(ps[0].ParameterType) };
			try
			{
				object result = m.Invoke(c, pass);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) ((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
		static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray()) any |= Call(c, name, value);
			return any;
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			c.EngineAwake();
			Call(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (nowActive)
				{
					if (!c.awoken) Awaken(c);
					else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable");
				}
				else
				{
					if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
					foreach (Coroutine co in coroutines) if (co.owner == c) co.done = true;
				}
			}
		}

		internal static void ParentChanged(GameObject go, bool wasActive)
		{
			if (wasActive != go.activeInHierarchy) ActivationChangedTree(go.transform, wasActive);
		}
		static void ActivationChangedTree(Transform t, bool wasActive)
		{
			if (!t.gameObject.activeSelf) return;
			ActivationChanged(t.gameObject, !wasActive);
			foreach (Transform c in t.children.ToArray()) ActivationChangedTree(c, wasActive);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go.transform, tree);
				foreach (GameObject g in tree)
					if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray()) if (c.awoken) Call(c, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
				if (comp.awoken && comp is Behaviour && ((Behaviour)comp).enabled && comp.gameObject.activeInHierarchy) Call(comp, "OnDisable");
				if (comp.awoken) Call(comp, "OnDestroy");
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
			}
			else obj.destroyed = true;
			foreach (Coroutine co in coroutines) if (co.owner == null || co.owner.destroyed) co.done = true;
		}

		static IEnumerable<MonoBehaviour> Behaviours(bool enabledOnly)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && (!enabledOnly || mb.enabled) && go.activeInHierarchy) yield return mb;
				}
			}
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours(false)) Call(mb, name, args);
		}

		internal static void Advance(Coroutine c)
		{
			if (c.done) return;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			c.waitFor = c.routine.Current;
			c.yieldFrame = frame;
			WaitForSeconds w = c.waitFor as WaitForSeconds;
			if (w != null) c.resumeAt = Time.time + w.seconds;
			Coroutine inner = c.waitFor as Coroutine;
			if (inner != null && inner.done) Advance(c);
		}
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine waiter in coroutines.ToArray()) if (waiter.waitFor == c && !waiter.done) Advance(waiter);
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool ReadyAfterUpdate(Coroutine c)
		{
			object w = c.waitFor;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || w is Coroutine) return false;
			if (c.yieldFrame == frame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Behaviours(true))
				{
					if (mb.started || DestroyPending(mb)) continue;
					mb.started = any = true;
					Call(mb, "Start");
				}
			}
		}

		// As in Unity, a behaviour destroyed before its Start never gets it.
		static bool DestroyPending(MonoBehaviour mb)
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue)
				if (d.Value <= Time.time && (ReferenceEquals(d.Key, mb) || ReferenceEquals(d.Key, mb.gameObject))) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Behaviours(false))
			{
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (inv.at > Time.time || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat >= 0) inv.at += Mathf.Max(inv.repeat, 0.0001f); else mb.invokes.Remove(inv);
					if (FindMethod(mb.GetType(), inv.method) == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
					else Call(mb, inv.method);
				}
			}
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton are sent here. Unity also
		/// sends OnMouseEnter, OnMouseOver and OnMouseExit to the object under the pointer, and
		/// this stub never does.
		/// </summary>
		static void SendMouseEvents()
		{
			Vector3 mp = Input.mousePosition;
			GameObject hit = null;
			foreach (GUITexture g in Object.FindObjectsOfType<GUITexture>())
				if (g.enabled && g.HitTest(mp)) hit = g.gameObject;
			if (hit == null)
			{
				foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
				{
					RaycastHit info;
					if (Physics.Raycast(cam.ScreenPointToRay(mp), out info, cam.farClipPlane, cam.cullingMask & ~4))
					{
						hit = info.collider.gameObject;
						break;
					}
				}
			}
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = hit;
				if (hit) Send(hit, "OnMouseDown", null);
			}
			else if (Input.GetMouseButton(0) && mouseTarget) Send(mouseTarget, "OnMouseDrag", null);
			if (Input.GetMouseButtonUp(0) && mouseTarget)
			{
				Send(mouseTarget, "OnMouseUp", null);
				if (hit == mouseTarget) Send(mouseTarget, "OnMouseUpAsButton", null);
				mouseTarget = null;
			}
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
		}

		internal static void LoadLevelNow(string level)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroyQueue.Clear();
			Application.SetLoaded(level);
			Time.levelLoadTime = Time.time;
			Debug.Log("Loaded level " + level);
			if (EngineHost.SceneBuilder != null) EngineHost.SceneBuilder(level);
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}

		internal static void Frame(float dt)
		{
			frame++;
			Time.BeginFrame(dt);
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.timeScale > 0)
			{
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours(true)) if (mb.started) Call(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(c => c.waitFor is WaitForFixedUpdate);
				Time.inFixedStep = false;
			}
			SendMouseEvents();
			foreach (MonoBehaviour mb in Behaviours(true)) if (mb.started) Call(mb, "Update");
			RunInvokes();
			ResumeCoroutines(ReadyAfterUpdate);
			foreach (MonoBehaviour mb in Behaviours(true)) if (mb.started) Call(mb, "LateUpdate");
			GUI.shownText.Clear();
			foreach (MonoBehaviour mb in Behaviours(true))
			{
				if (!mb.started || FindMethod(mb.GetType(), "OnGUI") == null) continue;
				GUI.ResetState();
				// Each started behaviour that has an OnGUI gets one call per frame here, after
				// GUI.ResetState. Unity calls OnGUI at least twice a frame, once for layout and
				// once for repaint, and once more for each input event.
				Call(mb, "OnGUI");
			}
			ResumeCoroutines(c => c.waitFor is WaitForEndOfFrame);
			ProcessDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation op = pendingOperation;
				pendingLevel = null;
				pendingOperation = null;
				LoadLevelNow(level);
				if (op != null) op.isDone = true;
			}
			Input.EndFrame();
		}
	}

	/// <summary>What a host (the start, or a test) uses to play Unity's part. Not part of Unity.</summary>
	public static class EngineHost
	{
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

		/// <summary>Builds a loaded scene's objects; called with the level's name after the old scene is gone.</summary>
		public static Action<string> SceneBuilder;

		public static void Reset()
		{
			World.Reset();
			resources.Clear();
			SceneBuilder = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Application.Reset();
			Screen.SetResolution(1024, 768, true);
			Physics.Reset();
			Debug.logs.Clear();
			AudioSource.clipsPlayedAtPoint.Clear();
		}

		public static void Frame(float deltaTime = 1f / 60f) { World.Frame(deltaTime); }
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f && !Application.hasQuit; t += deltaTime) World.Frame(deltaTime);
		}

		/// <summary>Builds a prefab: objects made inside build stay out of the scene and get no messages.</summary>
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			World.buildingPrefab = true;
			try { return build(); }
			finally { World.buildingPrefab = false; }
		}
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object LoadResource(string path, Type type)
		{
			Object o;
			return resources.TryGetValue(path, out o) && (type == null || type.IsInstanceOfType(o)) ? o : null;
		}
		internal static Object[] LoadAllResources(string folder, Type type)
		{
			string prefix = folder.TrimEnd('/') + "/";
			return resources.Where(r => (folder == "" || r.Key.StartsWith(prefix)) && (type == null || type.IsInstanceOfType(r.Value)))
				.OrderBy(r => r.Key, StringComparer.Ordinal).Select(r => r.Value).ToArray();
		}

		public static void ApplicationFocus(bool focus) { World.Broadcast("OnApplicationFocus", focus); }
		public static void ApplicationPause(bool pause) { World.Broadcast("OnApplicationPause", pause); }

		/// <summary>Reports particle collisions the way the engine does: events to read back, then OnParticleCollision.</summary>
		public static void ParticleCollision(ParticleSystem system, GameObject other, params ParticleSystem.CollisionEvent[] events)
		{
			system.collisionEvents[other] = events;
			World.Send(system.gameObject, "OnParticleCollision", other);
			World.Send(other, "OnParticleCollision", system.gameObject);
		}
	}
}
