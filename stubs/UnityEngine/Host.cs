// The stand-in player's host hook (not Unity API): the start program and the tests use it to
// register scenes, load them, run frames, pause the application and set the player's folders and
// time step.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Host {
		internal static bool s_Playing = true;
		internal static bool s_QuitRequested;
		static string s_DataFolder;

		// Game time added per frame (seconds).
		public static float FrameStep { get; set; } = 1f / 30f;
		// Folder Resources.Load reads from: <ResourcesFolder>/<path>.txt|.json|.bytes|.xml|.csv|.png|.jpg
		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Holds the folders of Application.persistentDataPath (persistent/) and streamingAssetsPath
		// (StreamingAssets/), made on demand.
		public static string DataFolder {
			get { return s_DataFolder ?? (s_DataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data")); }
			set { s_DataFolder = value; }
		}
		// Assemblies whose component classes are libraries: their fields are not filled on placeholders.
		public static readonly HashSet<string> LibraryAssemblies = new HashSet<string> { "UnityEngine", "NGUI", "iTween", "tk2d" };
		// True once the game called Application.Quit.
		public static bool QuitRequested { get { return s_QuitRequested; } }
		// What Application.isPlaying answers (true while the host runs).
		public static bool IsPlaying { get { return s_Playing; } set { s_Playing = value; } }
		public static int FrameCount { get { return Loop.s_Frame; } }
		// What Debug.isDebugBuild answers (false: a release player).
		public static bool DebugBuild { get; set; }
		// When true, Frame() waits so that each frame lasts at least FrameStep of real time (for a
		// player that talks to servers); when false (default) frames run back to back.
		public static bool RealTime { get; set; }
		static readonly System.Diagnostics.Stopwatch s_FrameClock = System.Diagnostics.Stopwatch.StartNew();

		internal static string Folder(string name) {
			string path = Path.Combine(DataFolder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		// What Screen.width/height answer (960x640 by default).
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

		// Which behaviour the root object of a scene carries.
		public static void RegisterScene(string sceneName, Type rootBehaviour) {
			if (rootBehaviour != null && !typeof(MonoBehaviour).IsAssignableFrom(rootBehaviour))
				throw new ArgumentException(rootBehaviour + " is not a MonoBehaviour");
			SceneLoader.s_Scenes[sceneName] = rootBehaviour;
		}

		// Which components the blank prefab at a Resources path (or asset bundle name) carries on its
		// root, e.g. RegisterPrefab("Prefabs/MainScene/MainResource", typeof(MainContainer)); a path
		// under a prefab's names its child of that name ("Scenes/Map/AvAView/Map").
		public static void RegisterPrefab(string path, params Type[] rootComponents) {
			foreach (Type t in rootComponents)
				if (!typeof(Component).IsAssignableFrom(t)) throw new ArgumentException(t + " is not a component");
			Resources.s_Prefabs[path] = rootComponents;
		}

		// Which serialized fields of a component class hold objects that the prefab saves inactive
		// (shown later by the code), e.g. StartInactive(typeof(MainContainer), "dragonKeepChrome"):
		// on placeholders they are filled with inactive blank objects.
		public static void StartInactive(Type component, params string[] fields) {
			foreach (string f in fields) Placeholders.s_Inactive.Add(component.FullName + "." + f);
		}

		// What a component class's prefab part does not save: serialized fields it leaves empty and
		// children it lacks (the code sets or makes them itself), e.g.
		// NotSaved(typeof(GuidanceMaskFill), "Square"): on placeholders such fields stay null and
		// Transform.Find does not make such children. Said of a subclass, for a field it inherits,
		// it holds for that subclass's parts.
		public static void NotSaved(Type component, params string[] names) {
			foreach (string n in names) Placeholders.s_NotSaved.Add(component.FullName + "/" + n);
		}

		// Which serialized field of a component class holds a subclass of its declared class, e.g.
		// Saves(typeof(ButtonsListNavigation), "ButtonTemplate1", typeof(NavigationListButton)); said of
		// a subclass, for the field it inherits, it holds for that subclass's parts.
		public static void Saves(Type component, string field, Type held) {
			Placeholders.s_SavedClass[component.FullName + "/" + field] = held;
		}

		// Which serialized fields of a component class hold a prefab (the code instantiates them; one
		// named "...Prefab" does anyway), e.g. SavesPrefab(typeof(QuestsPanel), "QuestDetails"): on
		// placeholders they hold a blank prefab, outside the scene.
		public static void SavesPrefab(Type component, params string[] fields) {
			foreach (string f in fields) Placeholders.s_PrefabFields.Add(component.FullName + "/" + f);
		}

		// Which serialized fields named "...Prefab" of a component class hold a part of its own in the
		// scene, no prefab (the code uses it in place), e.g. SavesPart(typeof(ArenaSubRewardItem),
		// "badgePrefab").
		public static void SavesPart(Type component, params string[] fields) {
			foreach (string f in fields) Placeholders.s_PartFields.Add(component.FullName + "/" + f);
		}

		// How many parts an array or list field of a component class holds (blank ones on
		// placeholders), e.g. Saves(typeof(MinigameDialog), "ItemSlots", 9).
		public static void Saves(Type component, string field, int count) {
			Placeholders.s_SavedCount[component.FullName + "/" + field] = count;
		}

		// What the prefab part of a component class holds beyond its fields (a tween's receiver, an
		// animation's clips, a field that is another's part): set on each one made on a placeholder,
		// once its fields are filled and before its Awake.
		public static void Holds<T>(Action<T> part) where T : Component {
			Placeholders.s_Holds.Add(new KeyValuePair<Type, Action<Component>>(typeof(T), c => part((T)c)));
		}

		// A Java class an Android player's plug-in holds (a stand-in for it), by class name: it
		// answers the static calls the game makes on it (method name, arguments).
		public static void JavaClass(string className, Action<string, object[]> staticCalls) {
			AndroidJavaObject.s_Classes[className] = staticCalls;
		}

		// The prefabs under a Resources folder hold on their root the game class they are named
		// after (Prefabs/Dialogs/DialogContents/BuildingDetails holds a BuildingDetails), unless
		// RegisterPrefab says what they hold.
		public static void PrefabsNamedAfterTheirRoot(string folder) { Placeholders.s_NamedFolders.Add(folder); }

		// The exceptions the game's code threw into the engine (logged, as Unity logs them), since
		// the last Reset.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static Collider s_Tapped;
		internal static int s_TapFrame;
		// The player taps an object (the stand-in has no input device): the pointer goes down on its
		// collider in the next frame and up in the frame after; rays cast meanwhile hit it.
		public static void Tap(GameObject target) {
			s_Tapped = target.GetComponent<Collider>() ?? target.AddComponent<BoxCollider>();
			s_TapFrame = Loop.s_Frame + 1;
		}
		// The collider under the pointer while a tap lasts, else null.
		public static Collider Pointed {
			get { return s_Tapped != null && Loop.s_Frame >= s_TapFrame && Loop.s_Frame <= s_TapFrame + 1 ? s_Tapped : null; }
		}

		// Loads a scene now: a placeholder root named after it, with its registered behaviour.
		// A non-additive load first destroys every object not marked DontDestroyOnLoad.
		public static GameObject LoadScene(string sceneName, bool additive) { return SceneLoader.Load(sceneName, additive); }

		// Runs one frame: time step, pending Start, FixedUpdate, Update, legacy animations, Invokes,
		// coroutines, LateUpdate, end-of-frame coroutines, deferred destroys and scene loads.
		public static void Frame() {
			if (RealTime) {
				double wait = FrameStep - s_FrameClock.Elapsed.TotalSeconds;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
				s_FrameClock.Restart();
			}
			Loop.Frame(FrameStep);
		}
		// The player sends the application to the background (true) and brings it back (false), as
		// Unity tells it: OnApplicationPause(paused) to the active behaviours, between frames.
		public static void Pause(bool paused) { Loop.Pause(paused); }
		public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }
		// Runs frames until done() is true (checked before each frame); false if maxFrames ran out.
		public static bool RunUntil(Func<bool> done, int maxFrames) {
			for (int i = 0; i < maxFrames; i++) {
				if (done()) return true;
				Frame();
			}
			return done();
		}

		// Back to a clean player: destroys all objects, clears PlayerPrefs, time, loaded assets and
		// pending work. The scene and prefab registries and the prefab declarations stay unless
		// clearScenes.
		public static void Reset() { Reset(false); }
		public static void Reset(bool clearScenes) {
			Loop.Reset();
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Resources.ClearCache();
			SceneLoader.Reset(clearScenes);
			if (clearScenes) {
				Resources.s_Prefabs.Clear();
				Placeholders.Clear();
				AndroidJavaObject.s_Classes.Clear();
			}
			s_QuitRequested = false;
			s_Tapped = null;
			Exceptions.Clear();
		}
	}

	// Scene loading for Application.LoadLevel* and Host.LoadScene.
	static class SceneLoader {
		internal static readonly Dictionary<string, Type> s_Scenes = new Dictionary<string, Type>();
		static readonly List<KeyValuePair<string, bool>> s_Pending = new List<KeyValuePair<string, bool>>();
		static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();

		internal static void Queue(string name, bool additive, AsyncOperation op) {
			s_Pending.Add(new KeyValuePair<string, bool>(name, additive));
			s_PendingOps.Add(op);
		}

		// At the end of a frame: loads what was asked (an async load waits for allowSceneActivation).
		internal static void ProcessPending() {
			int i = 0;
			while (i < s_Pending.Count) {
				AsyncOperation op = s_PendingOps[i];
				if (op != null && !op.allowSceneActivation) { op.m_Progress = 0.9f; i++; continue; }
				KeyValuePair<string, bool> p = s_Pending[i];
				s_Pending.RemoveAt(i);
				s_PendingOps.RemoveAt(i);
				Load(p.Key, p.Value);
				if (op != null) { op.m_Progress = 1f; op.m_Done = true; }
			}
		}

		internal static GameObject Load(string name, bool additive) {
			// The player's log line for each scene load.
			Debug.Log("Loading scene '" + name + "'" + (additive ? " (additive)" : ""));
			if (!additive) {
				Loop.DestroyRoots(true);
				Time.s_LevelLoadTime = Time.s_Time;
			}
			GameObject root = new GameObject(name);
			root.m_Placeholder = true;
			Type t;
			if (s_Scenes.TryGetValue(name, out t) && t != null) root.AddComponent(t);
			else Debug.Log("Scene '" + name + "' has no registered root behaviour: loaded an empty placeholder root");
			return root;
		}

		internal static void Reset(bool clearScenes) {
			s_Pending.Clear();
			s_PendingOps.Clear();
			if (clearScenes) s_Scenes.Clear();
		}
	}

	public class AsyncOperation : YieldInstruction {
		internal volatile bool m_Done;
		internal float m_Progress;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}
}
