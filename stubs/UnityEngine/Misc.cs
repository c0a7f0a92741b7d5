// Stand-in for the Unity engine (UnityEngine.dll): immediate-mode GUI and gizmos (no-ops that
// return defaults), Social (a local user with no platform), and the Android Java bridge (the Java classes the host
// declares answer, the others only log).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public sealed class GUILayoutOption {
		internal GUILayoutOption() { }
	}

	public static class GUI {
		public static Color backgroundColor { get; set; } = Color.white;
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// No social platform: the local user has no id and never signs in; reports fail and the
	// platform's screens only log.
	public static class Social {
		static readonly LocalUser s_User = new LocalUser();
		public static ILocalUser localUser { get { return s_User; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			if (callback != null) callback(false);
		}
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: no social platform"); }
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: no social platform"); }

		sealed class LocalUser : ILocalUser {
			public string id { get { return ""; } }
			public string userName { get { return ""; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}

	// Android device bridge: a Java class the host declares (Host.JavaClass, a plug-in's stand-in)
	// answers the static calls made on it; calls to any other class only log.
	public class AndroidJavaObject {
		internal static readonly System.Collections.Generic.Dictionary<string, Action<string, object[]>> s_Classes = new System.Collections.Generic.Dictionary<string, Action<string, object[]>>();
		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) {
			m_Class = className;
			Debug.Log("AndroidJavaObject: " + className);
		}
		public void CallStatic(string methodName, params object[] args) {
			Action<string, object[]> calls;
			if (s_Classes.TryGetValue(m_Class, out calls)) calls(methodName, args);
			else Debug.Log("AndroidJavaObject " + m_Class + "." + methodName + " (static)");
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}
}
