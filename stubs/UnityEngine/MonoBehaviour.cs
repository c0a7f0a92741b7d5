// Stand-in for the Unity engine (UnityEngine.dll): Behaviour, MonoBehaviour (coroutines, Invoke),
// the yield instructions and the script attributes.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && m_GameObject != null) Loop.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken, m_EnableCalled, m_Started;


		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) throw new NullReferenceException("routine is null");
			return Loop.StartCoroutine(this, routine);
		}
		// Unity matches the enumerator object: a new one from the same method stops nothing.
		public void StopCoroutine(IEnumerator routine) { Loop.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopCoroutine(Coroutine routine) { Loop.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Loop.StopCoroutines(this, c => true); }

		// ---- Invoke ----
		public void Invoke(string methodName, float time) { Loop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Loop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Loop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Loop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Loop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Loop.IsInvoking(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: a stack of enumerators (nested IEnumerators run inside it).
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool m_Done;
		// what it waits for: null = next frame; a Coroutine, WWW, AsyncOperation, WaitForEndOfFrame
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_WaitFrame;
		internal Coroutine() { }
	}

	// ---- attributes ----
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		/// <summary>
		/// The menu path is dropped here, while Unity's AddComponentMenu keeps it, with an order,
		/// for the editor's Add Component menu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute {
		/// <summary>
		/// The item name is dropped here, while Unity's ContextMenu keeps it as menuItem, along
		/// with validate and priority.
		/// </summary>
		public ContextMenu(string name) { }
	}
}
