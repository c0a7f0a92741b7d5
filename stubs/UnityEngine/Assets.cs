// Stand-in for the Unity engine (UnityEngine.dll): Resources (assets read from a folder set by the
// host), TextAsset, AssetBundle and ResourceRequest. Prefabs are not written: a GameObject (or a
// component of one) asked for comes back from a blank placeholder prefab named after the path, and an
// animator controller as a blank one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text {
			get {
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
	}

	public class ResourceRequest : AsyncOperation {
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	// Reads <Host.ResourcesFolder>/<path> + .txt|.json|.bytes|.xml|.csv as a TextAsset and
	// + .png|.jpg|.jpeg as a Texture2D (an animator controller asked for is a blank one); a loaded
	// asset is kept until unloaded.
	public static class Resources {
		static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".xml", ".csv" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Type[]> s_Prefabs = new Dictionary<string, Type[]>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			path = path.Replace('\\', '/');
			string file = Path.Combine(Host.ResourcesFolder, path);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type type = systemTypeInstance;
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in s_TextExt)
					if (File.Exists(file + ext)) return Cached("text:" + path, () => new TextAsset(File.ReadAllBytes(file + ext)) { name = name });
			if (type.IsAssignableFrom(typeof(Texture2D)))
				foreach (string ext in s_ImageExt)
					if (File.Exists(file + ext))
						return Cached("image:" + path, () => {
							Texture2D tex = new Texture2D(0, 0) { name = name };
							tex.LoadImage(File.ReadAllBytes(file + ext));
							return tex;
						});
			if (type == typeof(RuntimeAnimatorController)) return Cached("controller:" + path, () => new RuntimeAnimatorController { name = name });
			if (type.IsAssignableFrom(typeof(GameObject))) return Cached("prefab:" + path, () => PlaceholderPrefab(path));
			if (typeof(Component).IsAssignableFrom(type))
				return ((GameObject)Cached("prefab:" + path, () => PlaceholderPrefab(path))).GetComponent(type);
			return null;
		}

		static Object Cached(string key, Func<Object> make) {
			Object o;
			if (!s_Cache.TryGetValue(key, out o) || !o) s_Cache[key] = o = make();
			return o;
		}

		// A blank prefab named after the last segment of its path, with the components the host
		// registered for that path: not in the scene (no Awake, no Update) until instantiated.
		internal static GameObject PlaceholderPrefab(string path) {
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
			go.m_Placeholder = true;
			Type[] components;
			if (s_Prefabs.TryGetValue(path, out components))
				foreach (Type t in components) go.AddComponent(t);
			else if (Placeholders.NamedRoot(path) != null) go.AddComponent(Placeholders.NamedRoot(path));
			// A path registered under this one ("Scenes/Map/AvAView/Map") names a child of the prefab
			// with the components it carries.
			foreach (KeyValuePair<string, Type[]> part in new List<KeyValuePair<string, Type[]>>(s_Prefabs))
				if (part.Key.StartsWith(path + "/", StringComparison.Ordinal) && part.Key.IndexOf('/', path.Length + 1) < 0) {
					GameObject child = new GameObject(part.Key.Substring(path.Length + 1), true);
					child.transform.AttachTo(go.transform);
					foreach (Type t in part.Value) child.AddComponent(t);
				}
			return go;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			List<T> list = new List<T>();
			string dir = Path.Combine(Host.ResourcesFolder, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir)) {
					T o = Load<T>(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f));
					if (o != null && !list.Contains(o)) list.Add(o);
				}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object {
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, typeof(T));
			r.m_Done = true;
			return r;
		}

		public static void UnloadAsset(Object assetToUnload) {
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_Cache) if (ReferenceEquals(kv.Value, assetToUnload)) keys.Add(kv.Key);
			foreach (string k in keys) s_Cache.Remove(k);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }

		internal static void ClearCache() { s_Cache.Clear(); }
	}

	// Asset bundles are not rebuilt (WWW.assetBundle is null). A bundle would hold no files:
	// GameObject requests give blank placeholder prefabs.
	public class AssetBundle : Object {
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		public Object mainAsset { get { return Load(name, typeof(GameObject)); } }
		public Object Load(string name, Type type) {
			if (!type.IsAssignableFrom(typeof(GameObject))) return null;
			Object o;
			if (!m_Loaded.TryGetValue(name, out o)) m_Loaded[name] = o = Resources.PlaceholderPrefab(name);
			return o;
		}
		public Object[] LoadAll() { return new List<Object>(m_Loaded.Values).ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) Object.DestroyImmediate(o);
			m_Loaded.Clear();
		}
	}
}
