// Stand-in for the Unity engine (UnityEngine.dll): the player's frame loop. It keeps the live
// objects and behaviours, calls Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy (and
// OnApplicationPause when the host pauses) by reflection, steps coroutines and Invokes, and
// carries out deferred destroys and scene loads.
// Single-threaded: everything runs on the thread that calls Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	static class Loop {
		class InvokeEntry {
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
			public bool cancelled;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<Animation> s_Animations = new List<Animation>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static int s_Suspend;
		internal static int s_Frame;

		// ---- registry ----
		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static GameObject[] AllObjects() { return s_Objects.ToArray(); }
		internal static void AddBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

		internal static List<Object> FindLive(Type type, bool firstOnly) {
			List<Object> found = new List<Object>();
			bool goOk = type.IsAssignableFrom(typeof(GameObject));
			bool compOk = typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component)) || type.IsInterface;
			if (!goOk && !compOk) return found;
			foreach (GameObject go in s_Objects) {
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (goOk) { found.Add(go); if (firstOnly) return found; }
				if (!compOk) continue;
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) return found; }
			}
			return found;
		}

		// ---- lifecycle ----
		internal static void Suspend() { s_Suspend++; }
		internal static void Resume() { s_Suspend--; }

		// Brings one behaviour in line with its object's activity and its enabled flag.
		internal static void Refresh(MonoBehaviour mb) {
			if (s_Suspend > 0 || mb.m_Destroyed || mb.m_GameObject == null) return;
			GameObject go = mb.m_GameObject;
			bool active = go.activeInHierarchy;
			if (active && !mb.m_Awoken) {
				mb.m_Awoken = true;
				Messages.CallByName(mb, "Awake");
				if (mb.m_Destroyed) return;
				active = go.activeInHierarchy;
			}
			bool on = active && mb.m_Enabled && mb.m_Awoken;
			if (on && !mb.m_EnableCalled) {
				mb.m_EnableCalled = true;
				Messages.CallByName(mb, "OnEnable");
			} else if (!on && mb.m_EnableCalled) {
				mb.m_EnableCalled = false;
				Messages.CallByName(mb, "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(mb, c => true);
		}

		internal static void RefreshTree(GameObject go) {
			if (s_Suspend > 0) return;
			foreach (Transform t in go.transform.AllInTree())
				foreach (Component c in t.m_GameObject.m_Components.ToArray())
					if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
					else if (c is Animation) ((Animation)c).AutoPlay();
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float delay) {
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.m_Destroyed) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go) {
			List<Transform> all = go.transform.AllInTree();
			foreach (Transform t in all)
				foreach (Component c in t.m_GameObject.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_EnableCalled && !mb.m_Destroyed) {
						mb.m_EnableCalled = false;
						Messages.CallByName(mb, "OnDisable");
					}
				}
			foreach (Transform t in all)
				foreach (Component c in t.m_GameObject.m_Components.ToArray()) {
					if (c.m_Destroyed) continue;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) EndBehaviour(mb);
					c.m_Destroyed = true;
				}
			go.transform.AttachTo(null);
			foreach (Transform t in all) {
				t.m_GameObject.m_Destroyed = true;
				s_Objects.Remove(t.m_GameObject);
			}
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				if (mb.m_EnableCalled) {
					mb.m_EnableCalled = false;
					Messages.CallByName(mb, "OnDisable");
				}
				EndBehaviour(mb);
			}
			if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour mb) {
			if (mb.m_Awoken) Messages.CallByName(mb, "OnDestroy");
			StopCoroutines(mb, c => true);
			CancelInvoke(mb, null);
			s_Behaviours.Remove(mb);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			while (!c.m_Done) {
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done) return;
				if (!moved) {
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.m_Wait = null;
				c.m_WaitFrame = s_Frame;
				if (y is IEnumerator) { c.m_Stack.Push((IEnumerator)y); continue; }
				Coroutine child = y as Coroutine;
				if (child != null) {
					if (child.m_Done) continue;
					c.m_Wait = child;
					return;
				}
				if (y is WaitForSeconds) {
					c.m_Wait = y;
					c.m_WaitUntil = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
					return;
				}
				// Any other yielded value, including null, leaves m_Wait null, so the coroutine
				// resumes next frame after Update and Invokes. Unity resumes WaitForFixedUpdate
				// after FixedUpdate instead.
				if (y is WaitForEndOfFrame || y is WWW || y is AsyncOperation) c.m_Wait = y;
				return;
			}
		}

		static void Finish(Coroutine c) {
			c.m_Done = true;
			s_Coroutines.Remove(c);
			foreach (Coroutine w in s_Coroutines.ToArray())
				if (w.m_Wait == c && !w.m_Done) { w.m_Wait = null; Step(w); }
		}

		static bool Ready(Coroutine c) {
			object w = c.m_Wait;
			if (w == null) return c.m_WaitFrame < s_Frame;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is WaitForSeconds) return Time.s_Time >= c.m_WaitUntil;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return false;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
			for (int i = s_Coroutines.Count - 1; i >= 0; i--) {
				Coroutine c = s_Coroutines[i];
				if (c.m_Owner == (object)owner && which(c)) {
					c.m_Done = true;
					s_Coroutines.RemoveAt(i);
				}
			}
		}

		// ---- legacy animations ----
		internal static void PlayAnimation(Animation a) { if (!s_Animations.Contains(a)) s_Animations.Add(a); }

		static void TickAnimations() {
			foreach (Animation a in s_Animations.ToArray()) {
				if (a.m_Destroyed || a.gameObject == null) { s_Animations.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				if (!a.Tick(Time.s_DeltaTime)) s_Animations.Remove(a);
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) {
			if (Messages.FindNoArgs(owner.GetType(), method) == null) {
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.s_Time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) {
			foreach (InvokeEntry e in s_Invokes)
				if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
			s_Invokes.RemoveAll(e => e.cancelled);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method) {
			foreach (InvokeEntry e in s_Invokes)
				if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method)) return true;
			return false;
		}

		// ---- the frame ----
		internal static void Frame(float step) {
			s_Frame++;
			// Game time moves by the fixed step each frame, whatever real time has passed. Unity's
			// Time measures the real length of each frame.
			Time.Advance(step);

			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_EnableCalled || mb.m_Started) continue;
				mb.m_Started = true;
				MethodInfo start = Messages.FindNoArgs(mb.GetType(), "Start");
				if (start == null) continue;
				IEnumerator routine = Messages.Call(mb, start) as IEnumerator;
				if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine);
			}

			// FixedUpdate runs exactly once per frame, just before Update. Unity runs it on its
			// own fixed timestep, so it can run zero or several times in one frame.
			CallAll("FixedUpdate");
			CallAll("Update");
			TickAnimations();

			foreach (InvokeEntry e in s_Invokes.ToArray()) {
				if (e.cancelled || e.due > Time.s_Time) continue;
				if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
				if (e.rate > 0) e.due += Math.Max(e.rate, 1e-4f);
				else e.cancelled = true;
				Messages.CallByName(e.owner, e.method);
			}
			s_Invokes.RemoveAll(e => e.cancelled);

			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && !(c.m_Wait is WaitForEndOfFrame) && Ready(c)) Step(c);

			CallAll("LateUpdate");

			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame) Step(c);

			ProcessDestroys();
			SceneLoader.ProcessPending();
		}

		// The application goes to the background (true) or comes back (false): the active behaviours
		// that declare OnApplicationPause(bool) hear it.
		internal static void Pause(bool paused) {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_EnableCalled) continue;
				foreach (MethodInfo m in Messages.Find(mb.GetType(), "OnApplicationPause"))
					if (m.GetParameters().Length == 1) { Messages.Call(mb, m, paused); break; }
			}
		}

		static void CallAll(string name) {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_EnableCalled || !mb.m_Started) continue;
				MethodInfo m = Messages.FindNoArgs(mb.GetType(), name);
				if (m != null) Messages.Call(mb, m);
			}
		}

		internal static void ProcessDestroys() {
			List<KeyValuePair<Object, float>> due = s_Destroys.FindAll(kv => kv.Value <= Time.s_Time);
			s_Destroys.RemoveAll(kv => kv.Value <= Time.s_Time);
			foreach (KeyValuePair<Object, float> kv in due) DestroyNow(kv.Key);
		}

		// Destroys the scene: every root object (all of them, or those not kept across loads).
		internal static void DestroyRoots(bool keepDontDestroy) {
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !(keepDontDestroy && go.m_DontDestroyOnLoad)) DestroyNow(go);
		}

		internal static void Reset() {
			DestroyRoots(false);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Animations.Clear();
			s_Destroys.Clear();
			s_Suspend = 0;
			s_Frame = 0;
		}
	}
}
