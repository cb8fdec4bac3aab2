// Stand-in for the Unity engine: audio, animation and particles. Nothing sounds or moves;
// each keeps the state that the game reads back (isPlaying, clip, time, enabled and so on).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; the host sets it. A clip of length 0 plays until it is stopped.</summary>
		public float length { get; set; }
		public int samples, channels = 1, frequency = 44100;
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1;
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, panStereo;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause;
		public int priority = 128;
		public static readonly List<AudioClip> clipsPlayedAtPoint = new List<AudioClip>();

		internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0) return false;
				if (!loop && clip != null && clip.length > 0 && Time.realtimeSinceStartup - startedAt >= clip.length / Mathf.Max(pitch, 0.01f)) startedAt = -1;
				return startedAt >= 0;
			}
		}
		public float time { get { return isPlaying ? Time.realtimeSinceStartup - startedAt : 0; } set { if (isPlaying) startedAt = Time.realtimeSinceStartup - value; } }
		public void Play() { startedAt = Time.realtimeSinceStartup; }
		/// <summary>
		/// The delay is ignored and the clip starts at once, while Unity starts it after the delay.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		/// <summary>
		/// Nothing plays and isPlaying stays as it was, while Unity plays the clip once over
		/// whatever the source is playing.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { startedAt = -1; }
		/// <summary>
		/// Pause clears the playback position just as Stop does, unlike Unity, which keeps the
		/// position so playback can resume.
		/// </summary>
		public void Pause() { startedAt = -1; }
		/// <summary>
		/// This only records the clip in clipsPlayedAtPoint, while Unity creates a temporary object
		/// that plays the clip at the position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { clipsPlayedAtPoint.Add(c); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { clipsPlayedAtPoint.Add(c); }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length = 1, frameRate = 30;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal float startedAt = -1;
		public string name;
		public AnimationClip clip;
		public float speed = 1, weight = 1;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 1; } }
		public float time { get { return startedAt < 0 ? 0 : (Time.time - startedAt) * speed; } set { startedAt = Time.time - value / (speed == 0 ? 1 : speed); } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	// Plays clips by name; a clip plays for its length, or forever when it loops.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return State(name); } }
		AnimationState State(string name)
		{
			AnimationState s;
			if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
			return s;
		}
		public void AddClip(AnimationClip c, string name) { State(name).clip = c; }
		public int GetClipCount() { return states.Count; }
		public bool Play() { return Play(clip != null ? clip.name : "default"); }
		/// <summary>
		/// This always returns true and makes a new state for an unknown name, while Unity returns
		/// false when no clip has that name.
		/// </summary>
		public bool Play(string name)
		{
			foreach (AnimationState s in states.Values) s.startedAt = -1;
			AnimationState state = State(name);
			state.startedAt = Time.time;
			state.enabled = true;
			return true;
		}
		public bool Play(string name, PlayMode mode) { return Play(name); }
		public bool Play(PlayMode mode) { return Play(); }
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// The switch is instant with no fade, unlike Unity, which blends the clips over
		/// fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop() { foreach (AnimationState s in states.Values) { s.startedAt = -1; s.enabled = false; } }
		public void Stop(string name) { State(name).startedAt = -1; State(name).enabled = false; }
		public void Rewind() { foreach (AnimationState s in states.Values) if (s.startedAt >= 0) s.startedAt = Time.time; }
		/// <summary>
		/// This does nothing, whereas Unity applies the current animation state to the object.
		/// </summary>
		public void Sample() { }
		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && Running(s); }
		public bool isPlaying { get { return states.Values.Any(Running); } }
		bool Running(AnimationState s)
		{
			if (s.startedAt < 0) return false;
			WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
			return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || s.time < s.length;
		}
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float timeValue, lengthValue;
		public bool IsName(string name) { return stateName == name || stateName != null && stateName.EndsWith("." + name); }
		public int nameHash { get { return Animator.StringToHash(stateName ?? ""); } }
		public float normalizedTime { get { return lengthValue > 0 ? timeValue / lengthValue : 0; } }
		public float length { get { return lengthValue; } }
	}

	// Keeps its parameters and the state the host last put it in; it has no state machine.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string stateName = "";
		float stateStart, stateLength = 1;
		public float speed = 1;
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Play(string state) { Play(state, 0, 0); }
		public void Play(string state, int layer) { Play(state, layer, 0); }
		public void Play(string state, int layer, float normalizedTime)
		{
			stateName = state;
			stateStart = Time.time - normalizedTime * stateLength;
		}
		/// <summary>host: puts the animator in a state of the given length, as its state machine would.</summary>
		public void SetState(string state, float length) { stateLength = length; Play(state); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { stateName = stateName, timeValue = (Time.time - stateStart) * speed, lengthValue = stateLength };
		}
	}

	public enum ParticleSystemSimulationSpace { Local, World }

	public class ParticleSystem : Component
	{
		internal readonly Dictionary<GameObject, CollisionEvent[]> collisionEvents = new Dictionary<GameObject, CollisionEvent[]>();
		bool playing;
		public bool playOnAwake = true, loop = true, enableEmission = true;
		public float emissionRate = 10, startSpeed = 5, startLifetime = 5, startSize = 1, startRotation, startDelay, duration = 5, playbackSpeed = 1, gravityModifier, time;
		public Color startColor = Color.white;
		public int maxParticles = 1000, particleCount;
		public ParticleSystemSimulationSpace simulationSpace;

		public struct CollisionEvent
		{
			Vector3 point, normalValue, velocityValue;
			Collider hit;
			/// <summary>host: an event as the engine reports it.</summary>
			public CollisionEvent(Vector3 intersection, Vector3 normal, Vector3 velocity, Collider collider)
			{
				point = intersection; normalValue = normal; velocityValue = velocity; hit = collider;
			}
			public Vector3 intersection { get { return point; } }
			public Vector3 normal { get { return normalValue; } }
			public Vector3 velocity { get { return velocityValue; } }
			public Collider collider { get { return hit; } }
		}

		internal override void EngineAwake() { playing = playOnAwake; }
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing && particleCount == 0; } }
		public bool isPaused { get; private set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; isPaused = false; ForChildren(withChildren, p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; ForChildren(withChildren, p => p.Stop(false)); }
		public void Pause() { playing = false; isPaused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { particleCount = 0; ForChildren(withChildren, p => p.Clear(false)); }
		public void Emit(int count) { particleCount = Mathf.Min(maxParticles, particleCount + count); }
		/// <summary>
		/// This does nothing, while Unity advances the particle simulation by t seconds.
		/// </summary>
		public void Simulate(float t) { }
		void ForChildren(bool withChildren, System.Action<ParticleSystem> act)
		{
			if (!withChildren) return;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
		}
		public int safeCollisionEventSize { get { return collisionEvents.Count == 0 ? 0 : collisionEvents.Values.Max(e => e.Length); } }
		public int GetCollisionEvents(GameObject go, CollisionEvent[] into)
		{
			CollisionEvent[] events;
			if (!collisionEvents.TryGetValue(go, out events)) return 0;
			int n = Mathf.Min(events.Length, into.Length);
			System.Array.Copy(events, into, n);
			return n;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission, maxEmission;
		public void Emit() { }
		public void ClearParticles() { }
	}
}
