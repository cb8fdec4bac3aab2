// Stand-in for the Unity engine: time, input, screen, application, player prefs, resources and the log.
// The setters marked "host" are not Unity's: they let a host or a test play the device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta, timeScaleValue = 1;
		internal static bool inFixedStep;
		internal static float levelLoadTime;
		public static float time { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// No smoothing here: it always equals deltaTime, unlike Unity's averaged value.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get { return timeScaleValue; } set { timeScaleValue = Mathf.Max(0, value); } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			frameDelta = dt * timeScaleValue;
			time += frameDelta;
		}
		internal static void Reset()
		{
			time = fixedTime = realtimeSinceStartup = frameDelta = unscaledDeltaTime = levelLoadTime = 0;
			frameCount = 0;
			timeScaleValue = 1;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsBefore = new HashSet<string>();
		static readonly bool[] mouse = new bool[3], mouseBefore = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static bool anyKey { get { return keys.Count > 0 || mouse.Any(m => m); } }
		public static bool anyKeyDown { get { return keys.Except(keysBefore).Any() || Enumerable.Range(0, 3).Any(GetMouseButtonDown); } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysBefore.Contains(key); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouse[button] && !mouseBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouse[button] && mouseBefore[button]; }
		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return buttons.Contains(name) && !buttonsBefore.Contains(name); }
		public static bool GetButtonUp(string name) { return !buttons.Contains(name) && buttonsBefore.Contains(name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		/// <summary>
		/// Same value as GetAxis here, with no smoothing on either, whereas Unity's GetAxis smooths
		/// toward the input and GetAxisRaw does not.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		// host
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }
		public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }

		internal static void EndFrame()
		{
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
			buttonsBefore.Clear();
			buttonsBefore.UnionWith(buttons);
			Array.Copy(mouse, mouseBefore, 3);
		}
		internal static void Reset()
		{
			keys.Clear(); keysBefore.Clear(); buttons.Clear(); buttonsBefore.Clear(); axes.Clear();
			Array.Clear(mouse, 0, 3); Array.Clear(mouseBefore, 0, 3);
			touchList = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		/// <summary>
		/// Fixed at 160 here, unlike Unity, which reports the device's dpi.
		/// </summary>
		public static float dpi { get { return 160; } }
		public static bool fullScreen = true;
		public static int sleepTimeout;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool showCursor = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 here, whereas Unity reports progress in between while a level loads.
		/// </summary>
		public float progress { get { return isDone ? 1 : 0; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public static class Application
	{
		public static readonly List<string> openedURLs = new List<string>();
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; }
		public static bool isLoadingLevel { get { return World.pendingLevel != null; } }
		public static bool hasQuit { get; private set; }
		/// <summary>
		/// Always reports a Linux player outside the editor, whatever the host runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		/// <summary>
		/// The system temp folder here, not Unity's per-application data folder.
		/// </summary>
		public static string persistentDataPath { get { return System.IO.Path.GetTempPath(); } }
		/// <summary>host: the build's scene list, which gives levels their numbers.</summary>
		public static readonly List<string> levels = new List<string>();
		public static int levelCount { get { return levels.Count; } }

		public static void LoadLevel(string name) { World.pendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(index < levels.Count ? levels[index] : index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			World.pendingOperation = new AsyncOperation();
			return World.pendingOperation;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(index < levels.Count ? levels[index] : index.ToString()); }
		/// <summary>
		/// Only records the call and logs it, and the program keeps running, unlike Unity, where
		/// Quit ends the player.
		/// </summary>
		public static void Quit() { hasQuit = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("Application.OpenURL " + url); }

		internal static void SetLoaded(string name)
		{
			loadedLevelName = name;
			loadedLevel = levels.IndexOf(name);
		}
		internal static void Reset()
		{
			openedURLs.Clear();
			levels.Clear();
			loadedLevelName = "";
			loadedLevel = 0;
			hasQuit = false;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
		/// <summary>
		/// Does nothing: prefs live only in memory for this run, whereas Unity writes them to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, null); }
		public static Object Load(string path, Type type) { return EngineHost.LoadResource(path, type); }
		public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadResource(path, typeof(T)); }
		public static Object[] LoadAll(string path) { return EngineHost.LoadAllResources(path, null); }
		public static Object[] LoadAll(string path, Type type)
		{
			Object[] found = EngineHost.LoadAllResources(path, type);
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }
		/// <summary>
		/// Already done on return and unloads nothing, unlike Unity's operation, which frees unused
		/// assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug
	{
		/// <summary>host: every line logged, in order.</summary>
		public static readonly List<string> logs = new List<string>();
		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			logs.Add(line);
			Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
		public static bool isDebugBuild { get { return true; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel = "Host";
		public static bool supportsAccelerometer = true;
		public static string deviceUniqueIdentifier = "host";
		public static string operatingSystem = "Linux";
	}

	public enum iOSActivityIndicatorStyle { DontShow = -1, WhiteLarge, White, Gray }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large, InversedLarge, Small, InversedSmall }

	public static class Handheld
	{
		public static bool activityIndicatorShown { get; private set; }
		public static void SetActivityIndicatorStyle(iOSActivityIndicatorStyle style) { }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { activityIndicatorShown = true; }
		public static void StopActivityIndicator() { activityIndicatorShown = false; }
		public static void Vibrate() { }
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color ambientLight = Color.gray;
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only these built-in names are known here, so NameToLayer gives -1 for any user layer,
		/// whereas Unity also knows the names set up in the project's layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
	}
}
