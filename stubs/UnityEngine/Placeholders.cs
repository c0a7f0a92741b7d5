// Stand-in for the Unity engine (UnityEngine.dll): blank placeholder objects. Scenes and prefabs
// are not rebuilt, so a scene root or a prefab the code loads is a placeholder GameObject. Under a
// placeholder, a missing component is made on demand (GetComponent; a game class only where the
// object carries no other game behaviour, widget or button, nor is a part one of that class above
// holds in a field), a missing child is made on demand (Transform.Find; not
// one the host says the part does not save), and a component added gets its null serialized fields
// of component or GameObject type filled with blank children (inactive where the host says the
// prefab saves them so; none where it says the prefab leaves the field empty); a field of a game
// component class that an object above already carries refers to that one (as a prefab's part
// refers back to its owner), which ends the filling; a field named after a prefab ("...Prefab", unless the host says it holds a part), or
// that the host says holds one, holds a blank prefab outside the scene, as Resources' prefabs are. Arrays and lists become empty. The host may say
// more of what a prefab holds: a field's subclass, an array's count of parts, and what it sets on a
// class's part (Host.Saves, Host.Holds). An abstract class asked of a placeholder is made as its
// first concrete subclass; a placeholder's animation holds the clips asked of it, blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	static class Placeholders {
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		// "Class.field" of the serialized fields whose objects the host says start inactive.
		internal static readonly HashSet<string> s_Inactive = new HashSet<string>();
		// "Class/name" of the fields and children the host says a class's prefab part does not save.
		internal static readonly HashSet<string> s_NotSaved = new HashSet<string>();
		// "Class/field" of the serialized fields the host says hold a subclass of their declared class.
		internal static readonly Dictionary<string, Type> s_SavedClass = new Dictionary<string, Type>();
		// "Class/field" of the fields the host says hold a prefab.
		internal static readonly HashSet<string> s_PrefabFields = new HashSet<string>();
		// "Class/field" of the fields named "...Prefab" the host says hold a part in the scene.
		internal static readonly HashSet<string> s_PartFields = new HashSet<string>();
		// "Class/field" of the array and list fields the host says hold so many parts.
		internal static readonly Dictionary<string, int> s_SavedCount = new Dictionary<string, int>();
		// What the host says a class's prefab part holds beyond its fields, set on each one made.
		internal static readonly List<KeyValuePair<Type, Action<Component>>> s_Holds = new List<KeyValuePair<Type, Action<Component>>>();
		// The folders whose prefabs hold on their root the game class they are named after.
		internal static readonly List<string> s_NamedFolders = new List<string>();

		// The game class a prefab at this path holds on its root by its name, or null.
		internal static Type NamedRoot(string path) {
			foreach (string folder in s_NamedFolders)
				if (path.StartsWith(folder, StringComparison.Ordinal)) {
					Type t = FindType(path.Substring(path.LastIndexOf('/') + 1));
					return t != null && CanMake(t) && !IsLibrary(t) ? t : null;
				}
			return null;
		}

		internal static void Clear() {
			s_Inactive.Clear();
			s_NotSaved.Clear();
			s_SavedClass.Clear();
			s_SavedCount.Clear();
			s_PrefabFields.Clear();
			s_PartFields.Clear();
			s_Holds.Clear();
			s_NamedFolders.Clear();
		}

		internal static void RunHolds(Component c) {
			foreach (KeyValuePair<Type, Action<Component>> h in s_Holds)
				if (h.Key.IsInstanceOfType(c)) h.Value(c);
		}

		internal static bool SavesNoChild(GameObject go, string name) {
			foreach (Component c in go.m_Components)
				if (s_NotSaved.Contains(c.GetType().FullName + "/" + name)) return true;
			return false;
		}

		// A component class that can be made blank.
		internal static bool CanMake(Type t) {
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Transform) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		}

		// A component class by simple or full name, from the loaded assemblies.
		internal static Type FindType(string name) {
			lock (s_Types) {
				Type found;
				if (s_Types.TryGetValue(name, out found)) return found;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
					if (found != null) break;
				}
				s_Types[name] = found;
				return found;
			}
		}

		internal static GameObject NewChild(Transform parent, string name) {
			GameObject child = new GameObject(name, parent.root.m_GameObject.m_IsAsset);
			child.layer = parent.m_GameObject.layer;
			child.transform.AttachTo(parent);
			return child;
		}

		// Makes the missing children of a path under a placeholder.
		internal static Transform MakeChildPath(Transform from, string path) {
			Transform t = from;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = t.FindExisting(part);
				t = next ?? NewChild(t, part).transform;
			}
			return t;
		}

		internal static bool IsLibrary(Type t) { return Host.LibraryAssemblies.Contains(t.Assembly.GetName().Name); }

		// A part made for one game behaviour class (a serialized field's blank), or a widget or a
		// button (a library class that draws or takes clicks), holds that, not a game class asked of
		// it; library components are still made on demand.
		internal static bool HoldsOtherGameBehaviour(GameObject go, Type asked) {
			if (IsLibrary(asked)) return false;
			foreach (Component c in go.m_Components)
				if (c is MonoBehaviour && (!IsLibrary(c.GetType()) || IsWidgetOrButton(c.GetType()))) return true;
			// Nor a part that one of that class above holds in a field (or one under it): the
			// script's own part (the dragon's model container) is not another of the script.
			for (Transform t = go.m_Transform.m_Parent; !ReferenceEquals(t, null); t = t.m_Parent) {
				Component owner = t.m_GameObject.FindComponent(asked);
				if (owner != null && HoldsPartOnPath(owner, go.m_Transform, t)) return true;
			}
			return false;
		}

		static bool HoldsPartOnPath(Component owner, Transform from, Transform to) {
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(owner);
					GameObject part = v as GameObject ?? (v is Component ? ((Component)v).m_GameObject : null);
					for (Transform p = from; !ReferenceEquals(p, to) && !ReferenceEquals(part, null); p = p.m_Parent)
						if (ReferenceEquals(p.m_GameObject, part)) return true;
				}
			return false;
		}

		static bool IsWidgetOrButton(Type t) {
			for (Type b = t; b != null; b = b.BaseType)
				if (b.Name == "UIWidget") return true;
			return t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
		}

		internal static void FillFields(Component c) {
			GameObject go = c.m_GameObject;
			// A library class's fields are filled only where the host says what they hold.
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) {
				bool library = IsLibrary(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					string key = t.FullName + "/" + f.Name;
					if (library && !s_SavedClass.ContainsKey(key) && !s_SavedCount.ContainsKey(key)) continue;
					if (f.GetValue(c) != null || s_NotSaved.Contains(key) || s_NotSaved.Contains(c.GetType().FullName + "/" + f.Name)) continue;
					bool inactive = s_Inactive.Contains(t.FullName + "." + f.Name);
					Type saved;
					int count;
					object value = s_SavedCount.TryGetValue(key, out count) ? Parts(f.FieldType, f.Name, go, count, inactive)
						: Blank(s_SavedClass.TryGetValue(c.GetType().FullName + "/" + f.Name, out saved) || s_SavedClass.TryGetValue(key, out saved) ? saved : f.FieldType, f.Name, go, inactive, s_PrefabFields.Contains(key), s_PartFields.Contains(key));
					if (value != null) f.SetValue(c, value);
				}
			}
		}

		// For a field of an abstract component class (e.g. a UITweener): the first concrete
		// subclass by name from the same assembly, or the class itself when there is none. A
		// collider is a box collider, as the collider property makes it (a prefab holds no bare
		// Collider).
		internal static Type ConcreteOf(Type t) {
			if (t == typeof(Collider)) return typeof(BoxCollider);
			Type found = null;
			if (t.IsAbstract && typeof(Component).IsAssignableFrom(t))
				foreach (Type s in t.Assembly.GetTypes())
					if (t.IsAssignableFrom(s) && CanMake(s) && (found == null || string.CompareOrdinal(s.FullName, found.FullName) < 0)) found = s;
			return found ?? t;
		}

		// An array or list of count blank parts, named after the field and their index.
		static object Parts(Type ft, string name, GameObject owner, int count, bool inactive) {
			bool list = !ft.IsArray;
			Type e = list ? ft.GetGenericArguments()[0] : ft.GetElementType();
			IList parts = list ? (IList)Activator.CreateInstance(ft) : Array.CreateInstance(e, count);
			for (int i = 0; i < count; i++) {
				object part = Blank(e, name + i, owner, inactive);
				if (list) parts.Add(part); else parts[i] = part;
			}
			return parts;
		}

		static object Blank(Type ft, string name, GameObject owner, bool inactive, bool savesPrefab = false, bool savesPart = false) {
			if (ft.IsArray) {
				Type e = ft.GetElementType();
				return typeof(Object).IsAssignableFrom(e) ? Array.CreateInstance(e, 0) : null;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
				return typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]) ? Activator.CreateInstance(ft) : null;
			}
			if (ft.IsAbstract) ft = ConcreteOf(ft);
			if (ft != typeof(GameObject) && ft != typeof(Transform) && !CanMake(ft)) return null;
			// A field named after a prefab ("buildingDetailsPrefab"), or that the host says holds one,
			// holds a blank asset, out of the scene and the owner's tree, until the code instantiates it
			// (unless the host says it holds a part in the scene).
			if (savesPrefab || !savesPart && name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase)) {
				GameObject prefab = new GameObject(name, true);
				prefab.m_Placeholder = true;
				if (ft == typeof(GameObject)) return prefab;
				if (ft == typeof(Transform)) return prefab.transform;
				return prefab.AddComponent(ft);
			}
			if (ft != typeof(GameObject) && ft != typeof(Transform) && !IsLibrary(ft))
				for (Transform t = owner.transform; t != null; t = t.m_Parent) {
					Component up = t.m_GameObject.FindComponent(ft);
					if (up != null) return up;
				}
			GameObject child = NewChild(owner.transform, name);
			child.m_ActiveSelf = !inactive;
			if (ft == typeof(GameObject)) return child;
			if (ft == typeof(Transform)) return child.transform;
			return child.AddComponent(ft);
		}
	}
}
