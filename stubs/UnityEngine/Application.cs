// Stand-in for the Unity engine (UnityEngine.dll): Application, Time, Debug (to the console),
// PlayerPrefs (kept in the data folder), Screen, Input (no input device), SystemInfo and other player services.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application {
		public static bool isPlaying { get { return Host.s_Playing; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform {
			get {
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}
		public static string persistentDataPath { get { return Host.Folder("persistent"); } }
		public static string streamingAssetsPath { get { return Host.Folder("StreamingAssets"); } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed in this stub: it always reports a local network, while Unity reports the device's
		/// current reachability, including NotReachable when there is no connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>
		/// Only logs the address here, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only logs and raises the host's quit flag (Host.s_QuitRequested), while Unity's player
		/// closes the application.
		/// </summary>
		public static void Quit() {
			Debug.Log("Application.Quit");
			Host.s_QuitRequested = true;
		}

		public static void LoadLevel(string name) { SceneLoader.Queue(name, false, null); }
		public static void LoadLevelAdditive(string name) { SceneLoader.Queue(name, true, null); }
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation();
			SceneLoader.Queue(name, false, op);
			return op;
		}
	}

	// Game time advances by a fixed step per frame (Host.FrameStep); realtimeSinceStartup is the clock.
	public static class Time {
		internal static float s_Time, s_DeltaTime, s_LevelLoadTime;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		// No time scale here: the same as time.
		public static float unscaledTime { get { return s_Time; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get { return Loop.s_Frame; } }

		internal static void Advance(float step) {
			s_DeltaTime = step;
			s_Time += step;
		}
		internal static void Reset() { s_Time = s_DeltaTime = s_LevelLoadTime = 0f; }
	}

	// Writes to the console, one line per message, with a level prefix.
	public static class Debug {
		static readonly object s_Lock = new object();
		// A release player unless the host says otherwise (Host.DebugBuild).
		public static bool isDebugBuild { get { return Host.DebugBuild; } }

		static void Write(string level, object message) {
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock) Console.Out.WriteLine("[" + level + "] " + text.Replace("\r", "").Replace("\n", "\\n"));
		}
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		internal static void LogException(Exception exception) {
			lock (s_Lock) Host.Exceptions.Add(exception);
			Write("Exception", exception);
		}
	}

	// Kept, as Unity keeps them between runs, in <Host.DataFolder>/PlayerPrefs.json: read when first
	// used (and again when the host points DataFolder elsewhere), written on each change.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_File;

		public static bool HasKey(string key) { lock (s_Values) return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Values) { Values().Remove(key); Write(); } }
		public static void DeleteAll() { lock (s_Values) { Values().Clear(); Write(); } }
		/// <summary>
		/// Empty here because every set or delete already writes the file, while Unity keeps
		/// changes in memory and writes them to disk on Save or when the application quits.
		/// </summary>
		public static void Save() { }

		// The values of the current data folder.
		static Dictionary<string, object> Values() {
			string file = Path.Combine(Host.DataFolder, "PlayerPrefs.json");
			if (file == s_File) return s_Values;
			s_File = file;
			s_Values.Clear();
			if (!File.Exists(file)) return s_Values;
			try {
				foreach (KeyValuePair<string, string[]> kv in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)))
					s_Values[kv.Key] = kv.Value[0] == "int" ? (object)int.Parse(kv.Value[1]) : kv.Value[1];
			} catch (Exception e) when (e is IOException || e is System.Text.Json.JsonException) {
				Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message);
			}
			return s_Values;
		}
		static void Write() {
			Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> kv in s_Values)
				saved[kv.Key] = new[] { kv.Value is int ? "int" : "string", kv.Value.ToString() };
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			string temp = s_File + "." + Environment.ProcessId + ".tmp";
			File.WriteAllText(temp, System.Text.Json.JsonSerializer.Serialize(saved));
			File.Move(temp, s_File, true);
		}

		static T Get<T>(string key, T defaultValue) {
			lock (s_Values) {
				object v;
				return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}
		static void Set(string key, object value) { lock (s_Values) { Values()[key] = value; Write(); } }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
	}

	// 960x640 unless the host sets another size (Host.SetScreenSize).
	public static class Screen {
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	// No input device: nothing is touched or pressed.
	public static class Input {
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static string inputString { get { return ""; } }
		// The player's tap (Host.Tap): down in one frame, up in the next.
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.s_Tapped != null && Loop.s_Frame == Host.s_TapFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Host.s_Tapped != null && Loop.s_Frame == Host.s_TapFrame + 1; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
	}

	public class TouchScreenKeyboard {
		public static bool visible { get { return false; } }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		// The memory this machine offers, in megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
