// Stand-in for the Unity engine (UnityEngine.dll): animation, particles and audio components.
// Legacy Animation plays its clips in game time (its default clip when its object becomes active):
// transform curves are applied, animation events are sent to the object, and a clip stops at its end. The others hold their state only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		readonly List<Keyframe> m_Keys = new List<Keyframe>();
		public int AddKey(Keyframe key) {
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			m_Keys.Insert(i, key);
			return i;
		}
		internal float Length { get { return m_Keys.Count > 0 ? m_Keys[m_Keys.Count - 1].time : 0f; } }
		// Linear between keys.
		internal float Evaluate(float time) {
			if (m_Keys.Count == 0) return 0;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Count; i++)
				if (time <= m_Keys[i].time) {
					Keyframe a = m_Keys[i - 1], b = m_Keys[i];
					return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			return m_Keys[m_Keys.Count - 1].value;
		}
	}

	public sealed class AnimationEvent {
		public string functionName { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object {
		internal struct Curve {
			public string path, property;
			public Type type;
			public AnimationCurve curve;
		}
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal readonly List<Curve> m_Curves = new List<Curve>();
		internal float m_Length;
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Length = Math.Max(m_Length, evt.time); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			if (curve != null) m_Curves.Add(new Curve { path = relativePath, type = type, property = propertyName, curve = curve });
			m_Length = 0;
			foreach (AnimationEvent e in m_Events) m_Length = Math.Max(m_Length, e.time);
			foreach (Curve c in m_Curves) m_Length = Math.Max(m_Length, c.curve.Length);
		}
	}

	public class AnimationState {
		internal bool m_Playing, m_Fresh;
		internal string m_Name;
		internal AnimationClip m_Clip;
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return m_Clip != null ? m_Clip.m_Length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> m_States = new List<AnimationState>();
		readonly Queue<string> m_Queued = new Queue<string>();
		public AnimationClip clip { get; set; }
		// As Unity's: the default clip plays when the object becomes active.
		public bool playAutomatically { get; set; } = true;
		bool m_AutoPlayed;
		internal void AutoPlay() {
			bool active = enabled && gameObject != null && gameObject.activeInHierarchy;
			if (active && !m_AutoPlayed && playAutomatically && clip != null) Play();
			m_AutoPlayed = active;
		}
		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.m_Playing) return true; return false; } }
		public AnimationState this[string name] { get { return State(name, false); } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		AnimationState State(string name, bool make) {
			foreach (AnimationState s in m_States) if (s.m_Name == name) return s;
			// A placeholder's animation holds the clips asked of it, blank.
			bool blank = !make && gameObject != null && gameObject.IsPlaceholder;
			if (!make && !blank) return null;
			AnimationState n = new AnimationState { m_Name = name };
			if (blank) n.m_Clip = new AnimationClip { name = name };
			m_States.Add(n);
			return n;
		}
		public void AddClip(AnimationClip clip, string newName) { State(newName, true).m_Clip = clip; }
		internal bool Holds(string name) { return m_States.Exists(s => s.m_Name == name && s.m_Clip != null); }
		// A copy (Instantiate) holds the original's clips, as a prefab's animation saves them.
		internal void CopyClips(Animation original) {
			foreach (AnimationState s in original.m_States) if (s.m_Clip != null) { AddClip(s.m_Clip, s.m_Name); State(s.m_Name, true).speed = s.speed; }
		}
		public bool Play() {
			if (clip == null) return false;
			AnimationState s = State(clip.name, true);
			if (s.m_Clip == null) s.m_Clip = clip;
			return Play(clip.name);
		}
		public bool Play(string animation) {
			AnimationState s = State(animation, false);
			if (s == null || s.m_Clip == null) return false;
			foreach (AnimationState o in m_States) o.m_Playing = false;
			s.m_Playing = true;
			s.m_Fresh = true;
			Loop.PlayAnimation(this);
			return true;
		}
		public AnimationState PlayQueued(string animation) {
			AnimationState s = State(animation, false);
			if (s == null) return null;
			if (isPlaying) m_Queued.Enqueue(animation);
			else Play(animation);
			return s;
		}
		public void Stop() { foreach (AnimationState s in m_States) s.m_Playing = false; m_Queued.Clear(); }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0; }

		// Advances the playing clip by dt (backwards for a negative speed); false when nothing
		// plays any more. A clip plays once, then rewinds and stops.
		internal bool Tick(float dt) {
			AnimationState s = m_States.Find(x => x.m_Playing);
			if (s == null) return false;
			float length = s.m_Clip.m_Length;
			float before = s.time;
			s.time = Mathf.Clamp(s.time + dt * s.speed, 0f, length);
			bool done = s.speed >= 0 ? s.time >= length : s.time <= 0f;
			Sample(s, before, s.time);
			s.m_Fresh = false;
			if (!done) return true;
			s.m_Playing = false;
			s.time = 0;
			if (m_Queued.Count > 0) return Play(m_Queued.Dequeue());
			return false;
		}

		// Applies the clip's transform curves at time t and sends the events passed between from
		// and t (the start point too on the first step).
		void Sample(AnimationState s, float from, float t) {
			foreach (AnimationClip.Curve c in s.m_Clip.m_Curves) {
				Transform target = string.IsNullOrEmpty(c.path) ? transform : transform.FindExisting(c.path);
				if (target == null || c.type != typeof(Transform)) continue;
				float v = c.curve.Evaluate(t);
				int dot = c.property.IndexOf('.');
				if (dot < 0) continue;
				string prop = c.property.Substring(0, dot), axis = c.property.Substring(dot + 1);
				int i = axis == "x" ? 0 : axis == "y" ? 1 : axis == "z" ? 2 : -1;
				if (i < 0) continue;
				if (prop == "localPosition" || prop == "m_LocalPosition") target.localPosition = Set(target.localPosition, i, v);
				else if (prop == "localScale" || prop == "m_LocalScale") target.localScale = Set(target.localScale, i, v);
			}
			float lo = Math.Min(from, t), hi = Math.Max(from, t);
			foreach (AnimationEvent e in s.m_Clip.m_Events.ToArray())
				if ((e.time > lo || s.m_Fresh && e.time == lo) && e.time <= hi && !m_Destroyed && !string.IsNullOrEmpty(e.functionName))
					if (!Messages.Send(gameObject, e.functionName, null))
						Debug.LogError("AnimationEvent '" + e.functionName + "' on '" + name + "' has no receiver!");
		}
		static Vector3 Set(Vector3 v, int i, float value) {
			if (i == 0) v.x = value; else if (i == 1) v.y = value; else v.z = value;
			return v;
		}
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo {
		internal int m_Name;
		public int nameHash { get { return m_Name; } }
	}

	// Mecanim animator: keeps its parameters and the state asked for; a trigger, or a state played,
	// plays the clip of its name held by the object's legacy animation.
	public class Animator : Behaviour {
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		int m_State;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// Stable hash of a name (FNV-1a).
		public static int StringToHash(string name) {
			unchecked {
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}
		public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
		public int GetInteger(string name) { object v; return m_Params.TryGetValue(StringToHash(name), out v) && v is int ? (int)v : 0; }
		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public void SetTrigger(string name) {
			m_Params[StringToHash(name)] = true;
			PlayClip(name);
		}
		public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
		public void Play(string stateName) {
			m_State = StringToHash(stateName);
			PlayClip(stateName);
		}
		// Plays the clip of that name which the object's legacy animation holds (what the
		// controller's state would play, with its events), when it holds one.
		void PlayClip(string name) {
			Animation clips = gameObject.FindComponent(typeof(Animation)) as Animation;
			if (clips != null && clips.Holds(name)) clips.Play(name);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
	}

	// Shuriken particle system: keeps whether it plays (with its children) and its time.
	public class ParticleSystem : Component {
		bool m_Playing;
		public float time { get; set; }
		public Color startColor { get; set; } = Color.white;
		public bool isStopped { get { return !m_Playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { ForAll(withChildren, p => p.m_Playing = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { ForAll(withChildren, p => p.m_Playing = false); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { ForAll(withChildren, p => p.time = 0); }
		public bool IsAlive() {
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p.m_Playing) return true;
			return m_Playing;
		}
		void ForAll(bool withChildren, Action<ParticleSystem> a) {
			a(this);
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) a(p);
		}
	}

	// Legacy particle.
	public struct Particle {
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
	}

	// Legacy particle emitter: holds its settings and the particles it was given.
	public class ParticleEmitter : Component {
		Particle[] m_Particles = new Particle[0];
		public bool emit { get; set; } = true;
		public float maxEnergy { get; set; } = 3f;
		public bool useWorldSpace { get; set; } = true;
		public Particle[] particles { get { return (Particle[])m_Particles.Clone(); } set { m_Particles = value ?? new Particle[0]; } }
	}

	public class AudioClip : Object { }

	// Plays nothing: it holds its clip and settings, and is "playing" from Play to Stop/Pause while
	// it has a clip.
	public class AudioSource : Behaviour {
		bool m_Playing;
		public float volume { get; set; } = 1f;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get { return m_Playing && clip != null; } }
		public void Play() { m_Playing = true; }
		public void Pause() { m_Playing = false; }
		public void Stop() { m_Playing = false; }
	}
}
