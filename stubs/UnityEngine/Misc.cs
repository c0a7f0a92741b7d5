// Stand-in for the Unity engine (UnityEngine.dll): immediate-mode GUI and gizmos (no-ops that
// return defaults), Social (a local user with no platform), and the Android Java bridge (logs only).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public sealed class GUILayoutOption {
		internal GUILayoutOption() { }
	}

	public static class GUI {
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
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
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// No social platform: the local user is not authenticated and has no id.
	public static class Social {
		static readonly LocalUser s_User = new LocalUser();
		public static ILocalUser localUser { get { return s_User; } }

		sealed class LocalUser : ILocalUser {
			public string id { get { return ""; } }
			public string userName { get { return ""; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
	}

	// Android device bridge: there is no Java side here; calls log and return defaults.
	public class AndroidJavaObject : IDisposable {
		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) {
			m_Class = className;
			Debug.Log("AndroidJavaObject: " + className);
		}
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + m_Class + "." + methodName); }
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + m_Class + "." + methodName + " (static)"); }
		public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface IUserProfile {
		string id { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
