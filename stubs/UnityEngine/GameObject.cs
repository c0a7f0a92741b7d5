// Stand-in for the Unity engine (UnityEngine.dll): GameObject and Component, the object tree with
// its components, component lookup, messages (SendMessage & co.) and the placeholder rule (on a
// placeholder object, a missing component is made on demand, see Placeholders.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object {
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Placeholder;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset) {
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) Loop.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here with no check, while Unity logs an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here, while Unity throws for a tag that is not defined in its tag
		/// list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		// ---- activity ----
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy {
			get {
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Loop.RefreshTree(this);
		}

		// True on a placeholder object and on everything under one (also while its tree is destroyed:
		// an OnDestroy still reads its parts).
		internal bool IsPlaceholder {
			get {
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
					if (t.m_GameObject.m_Placeholder) return true;
				return false;
			}
		}

		// ---- components ----
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			Component c = FindComponent(type);
			// An abstract class asked of a placeholder (a UITweener) is made as a concrete one.
			Type make = Placeholders.ConcreteOf(type);
			// Unity's GetComponent only looks and gives null when nothing matches. Here, on a
			// placeholder tree, a missing component is added through AddComponent, so it is filled
			// and gets its lifecycle calls, unless Placeholders.HoldsOtherGameBehaviour says no.
			if (c == null && Placeholders.CanMake(make) && IsPlaceholder && !Placeholders.HoldsOtherGameBehaviour(this, make)) c = AddComponent(make);
			return c;
		}
		public Component GetComponent(string type) {
			foreach (Component c in m_Components)
				if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			// When no component matches the string, the name is turned into a type and passed to
			// GetComponent(Type). On a placeholder tree that can add the component, where Unity
			// gives null.
			Type t = Placeholders.FindType(type);
			return t != null ? GetComponent(t) : null;
		}
		internal Component FindComponent(Type type) {
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Component c in m_Components) if (c is T) list.Add((T)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		internal Component GetComponentInChildren(Type type) {
			foreach (Transform t in m_Transform.AllInTree()) {
				if (t != m_Transform && !t.m_GameObject.activeInHierarchy) continue;
				Component c = t.m_GameObject.FindComponent(type);
				if (c != null) return c;
			}
			// Where Unity gives null, a placeholder tree that has none of the type anywhere gets
			// it added on this object itself, not on a child.
			if (Placeholders.CanMake(type) && IsPlaceholder) return AddComponent(type);
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			List<T> list = new List<T>();
			foreach (Transform t in m_Transform.AllInTree()) {
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_GameObject.m_Components) if (c is T) list.Add((T)c);
			}
			// None under a placeholder: made on it, as GetComponent makes it; a game class only on a
			// prefab's (or scene's) root, since a part within (a list's drag panel) holds only the
			// game objects the code makes; a kind (an abstract class: any widget, collider, renderer)
			// is only found, as a tree may well hold none.
			if (list.Count == 0 && IsPlaceholder && !typeof(T).IsAbstract && (m_Placeholder || Placeholders.IsLibrary(typeof(T)))) {
				// Unity gives an empty array here. This stub goes through GetComponent, which can
				// add the component on this object, and then returns it as the only element.
				T made = GetComponent(typeof(T)) as T;
				if (made != null) list.Add(made);
			}
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (type == typeof(Transform)) return m_Transform;
			foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true)) {
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && FindComponent(req) == null && !req.IsAbstract) AddComponent(req);
			}
			Component c = AddComponentRaw(type);
			if (c == null) return null;
			if (IsPlaceholder) {
				Placeholders.FillFields(c);
				Placeholders.RunHolds(c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Loop.Refresh(mb);
			return c;
		}
		// Adds the component with no lifecycle call and no placeholder filling.
		internal Component AddComponentRaw(Type type) {
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) {
				Debug.LogError("AddComponent: " + type + " is not a component class that can be added");
				return null;
			}
			Component c;
			try {
				c = (Component)Activator.CreateInstance(type, true);
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour) Loop.AddBehaviour((MonoBehaviour)c);
			return c;
		}

		// ---- legacy shortcuts ----
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		// A placeholder's collider is a box collider, the kind NGUI's widgets carry.
		public Collider collider { get { Collider c = (Collider)FindComponent(typeof(Collider)); return c == null && IsPlaceholder ? AddComponent<BoxCollider>() : c; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// ---- messages ----
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool any = false;
			for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= Messages.Send(t.m_GameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			bool any = false;
			foreach (Transform t in m_Transform.AllInTree())
				if (t == m_Transform || t.m_GameObject.activeInHierarchy) any |= Messages.Send(t.m_GameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- lookup ----
		// By name, or by path from a root object ("a/b/c"); active objects only.
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) return null;
			// A leading slash is only trimmed, so "/a" matches an active object named a at any
			// depth. Unity limits a name with a leading slash to root objects.
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject go in Loop.AllObjects()) {
				if (!go.activeInHierarchy) continue;
				if (slash < 0) { if (go.name == path) return go; continue; }
				if (go.transform.m_Parent == null && go.name == path.Substring(0, slash)) {
					Transform t = go.transform.FindExisting(path.Substring(slash + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }
		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }
		public string tag { get { return Go.tag; } set { Go.tag = value; } }

		GameObject Go {
			get {
				if (m_GameObject == null) throw new NullReferenceException("This component is not attached to a GameObject");
				return m_GameObject;
			}
		}

		public T GetComponent<T>() where T : Component { return Go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return Go.GetComponent(type); }
		public Component GetComponent(string type) { return Go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return Go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return Go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return Go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Go.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return Go.renderer; } }
		public Collider collider { get { return Go.collider; } }
		public Animation animation { get { return Go.animation; } }
		public Camera camera { get { return Go.camera; } }
		public Light light { get { return Go.light; } }
		public ParticleEmitter particleEmitter { get { return Go.particleEmitter; } }
		public ParticleSystem particleSystem { get { return Go.particleSystem; } }

		public void SendMessage(string methodName, SendMessageOptions options) { Go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Go.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Go.BroadcastMessage(methodName, value, options); }
	}

	// Reflection calls by method name, as Unity does for messages and lifecycle methods.
	static class Messages {
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name on the class and its bases, public or not, most derived first.
		internal static MethodInfo[] Find(Type type, string name) {
			lock (s_Cache) {
				MethodInfo[] found;
				if (s_Cache.TryGetValue((type, name), out found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				found = list.ToArray();
				s_Cache[(type, name)] = found;
				return found;
			}
		}

		internal static MethodInfo FindNoArgs(Type type, string name) {
			foreach (MethodInfo m in Find(type, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// Calls a method with no parameter (or with the given ones); returns its result. Exceptions are logged.
		internal static object Call(object target, MethodInfo m, params object[] args) {
			try {
				return m.Invoke(target, args.Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		internal static object CallByName(MonoBehaviour mb, string name) {
			MethodInfo m = FindNoArgs(mb.GetType(), name);
			return m != null ? Call(mb, m) : null;
		}

		// Calls methodName on every MonoBehaviour of the object; true if any had it.
		internal static bool Send(GameObject go, string methodName, object value) {
			bool any = false;
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo[] ms = Find(mb.GetType(), methodName);
				if (ms.Length == 0) continue;
				MethodInfo pick = null;
				foreach (MethodInfo m in ms) {
					ParameterInfo[] ps = m.GetParameters();
					if (value != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) { pick = m; break; }
					if (value == null && ps.Length == 0) { pick = m; break; }
				}
				if (pick == null) {
					foreach (MethodInfo m in ms) {
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0 || value == null && !ps[0].ParameterType.IsValueType) { pick = m; break; }
					}
				}
				if (pick == null) continue;
				any = true;
				try {
					// A method that is a coroutine runs as one, as Unity's messages do.
					System.Collections.IEnumerator routine = pick.Invoke(mb, pick.GetParameters().Length == 0 ? null : new object[] { value }) as System.Collections.IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException ?? e);
				}
			}
			return any;
		}
	}
}
