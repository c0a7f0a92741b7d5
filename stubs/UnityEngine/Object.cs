// Stand-in for the Unity engine (UnityEngine.dll): Object, the base of every engine object, with
// Unity's null semantics (a destroyed object equals null), Instantiate (deep clone of a GameObject
// tree), deferred Destroy, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Each clone of an object other than a Material or a GameObject tree is a field-by-field copy,
	/// so its arrays and other reference fields are shared with the original. Unity's Instantiate
	/// gives the copy its own data.
	/// </summary>
	public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

	public class Object {
		static int s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";
		readonly int m_Id = System.Threading.Interlocked.Increment(ref s_NextId);

		public Object() { }

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }
		public HideFlags hideFlags { get; set; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_Destroyed); }
		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, position, rotation);
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			Loop.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			Loop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Loop.FindLive(type, true)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Loop.FindLive(type, false).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<Object> found = Loop.FindLive(typeof(T), false);
			T[] arr = new T[found.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)found[i];
			return arr;
		}
	}

	// Deep copy of GameObject trees (and shallow copy of other objects) for Object.Instantiate.
	static class Cloner {
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null) {
				Object copy = original is Material ? ((Material)original).Copy()
					: (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_Destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Loop.Suspend();
			try {
				root = CopyTree(srcGo, null, map);
				root.name = srcGo.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> kv in map) {
					Component src = kv.Key as Component;
					if (src != null && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
				}
				Transform t = root.transform;
				t.localPosition = position ?? srcGo.transform.position;
				t.localRotation = rotation ?? srcGo.transform.rotation;
				t.localScale = srcGo.transform.localScale;
			} finally {
				Loop.Resume();
			}
			Loop.RefreshTree(root);
			if (original is Component) return map[original];
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			// A copy of a part of a placeholder is a placeholder too.
			go.m_Placeholder = parent == null ? src.IsPlaceholder : src.m_Placeholder;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			if (parent != null) t.AttachTo(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.m_Components.ToArray()) {
				if (c is Transform || c.m_Destroyed) continue;
				Component n = go.AddComponentRaw(c.GetType());
				if (n != null) map[c] = n;
			}
			foreach (Transform child in st.m_Children.ToArray()) CopyTree(child.gameObject, t, map);
			return go;
		}

		// Copies the serialized fields: public or [SerializeField] ones of a type Unity serializes on
		// game classes, all fields of the engine's own component classes (their state), remapping
		// references into the clone. The others keep what the clone's constructor gave them.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || !Serialized(f.FieldType))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			Animation sa = src as Animation;
			if (sa != null) ((Animation)dst).CopyClips(sa);
		}

		// A type whose values Unity saves: plain values, strings, enums, engine objects, its own
		// structs, [Serializable] classes and structs that are not generic, and arrays and lists of
		// those (not dictionaries or delegates).
		static bool Serialized(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// An array of arrays, or a list of lists, passes this check, because the element check
			// recurses. Unity saves neither, so Instantiate copies such fields in this stub but
			// not in Unity.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == typeof(Object).Assembly && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array arr = value as Array;
			if (arr != null) {
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)value) list.Add(Remap(e, map));
				return list;
			}
			return value;
		}
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}
}
