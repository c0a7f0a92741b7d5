// Stand-in for the Unity engine (UnityEngine.dll): animation, particles and audio components. They
// hold their state (what plays, clips, parameters); nothing is animated or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public struct Keyframe {
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
	}

	public class AnimationCurve {
		readonly List<Keyframe> m_Keys = new List<Keyframe>();
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { foreach (Keyframe k in keys) AddKey(k); }
		public Keyframe[] keys { get { return m_Keys.ToArray(); } }
		public int length { get { return m_Keys.Count; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key) {
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			m_Keys.Insert(i, key);
			return i;
		}
		// Linear between keys.
		public float Evaluate(float time) {
			if (m_Keys.Count == 0) return 0;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Count; i++)
				if (time <= m_Keys[i].time) {
					Keyframe a = m_Keys[i - 1], b = m_Keys[i];
					return b.time == a.time ? b.value : Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			return m_Keys[m_Keys.Count - 1].value;
		}
	}

	public sealed class AnimationEvent {
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
	}

	public class AnimationClip : Object {
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); if (evt.time > length) length = evt.time; }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			Keyframe[] keys = curve.keys;
			if (keys.Length > 0 && keys[keys.Length - 1].time > length) length = keys[keys.Length - 1].time;
		}
	}

	public class AnimationState {
		internal bool m_Playing;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	// Legacy animation: plays nothing, but knows its clips and what was asked to play.
	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.m_Playing) return true; return false; } }
		public AnimationState this[string name] { get { return State(name, false); } }

		AnimationState State(string name, bool make) {
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			if (!make) return null;
			AnimationState n = new AnimationState { name = name };
			m_States.Add(n);
			return n;
		}
		public void AddClip(AnimationClip clip, string newName) { State(newName, true).clip = clip; }
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
		public int GetClipCount() { return m_States.Count; }
		public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.m_Playing; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode) {
			AnimationState s = State(animation, false);
			if (s == null) return false;
			foreach (AnimationState o in m_States) o.m_Playing = false;
			s.m_Playing = true;
			s.time = 0;
			return true;
		}
		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue) {
			AnimationState s = State(animation, false);
			if (s != null && (queue == QueueMode.PlayNow || !isPlaying)) Play(animation);
			return s;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { foreach (AnimationState s in m_States) s.m_Playing = false; }
		public void Stop(string name) { AnimationState s = State(name, false); if (s != null) s.m_Playing = false; }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0; }
		public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.time = 0; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo {
		internal int m_Name;
		public int nameHash { get { return m_Name; } }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
	}

	// Mecanim animator: keeps parameters and the state asked for.
	public class Animator : Behaviour {
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		int m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		// Stable hash of a name (FNV-1a).
		public static int StringToHash(string name) {
			unchecked {
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}
		T Get<T>(int id) { object v; return m_Params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Params[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Params[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Params[id] = true; }
		public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Params[id] = false; }
		public void Play(string stateName) { m_State = StringToHash(stateName); }
		public void Play(string stateName, int layer) { m_State = StringToHash(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { m_State = StringToHash(stateName); }
		public void Play(int stateNameHash) { m_State = stateNameHash; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
	}

	// Shuriken particle system: keeps whether it plays and its time.
	public class ParticleSystem : Component {
		bool m_Playing;
		public float time { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool isPaused { get { return false; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; ForChildren(withChildren, p => p.m_Playing = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; ForChildren(withChildren, p => p.m_Playing = false); }
		public void Pause() { m_Playing = false; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { time = 0; ForChildren(withChildren, p => p.time = 0); }
		public void Simulate(float t) { time += t; }
		public void Emit(int count) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) {
			if (m_Playing) return true;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p.m_Playing) return true;
			return false;
		}
		void ForChildren(bool withChildren, Action<ParticleSystem> a) {
			if (!withChildren) return;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) a(p);
		}
	}

	// Legacy particle.
	public struct Particle {
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	// Legacy particle emitter: holds its settings and the particles it was given.
	public class ParticleEmitter : Component {
		Particle[] m_Particles = new Particle[0];
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public bool useWorldSpace { get; set; } = true;
		public Particle[] particles { get { return (Particle[])m_Particles.Clone(); } set { m_Particles = value ?? new Particle[0]; } }
		public int particleCount { get { return m_Particles.Length; } }
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { m_Particles = new Particle[0]; }
	}

	public class AudioClip : Object {
		public float length { get; set; }
	}

	public class AudioSource : Behaviour {
		bool m_Playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return m_Playing; } }
		public void Play() { m_Playing = clip != null; }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
