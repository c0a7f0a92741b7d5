// Stand-in for the Unity engine (UnityEngine.dll): Transform, the parent/child tree with local
// position/rotation/scale and world values computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Holds each node's local position, rotation and scale, and gets world values by composing
	/// them up the parent chain; re-parenting goes through SetParent, which saves the world values,
	/// relinks with AttachTo and then restores them.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		// ---- local ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		// ---- world ----
		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This is internal in this stub, while Unity exposes lossyScale publicly.
		/// </summary>
		internal Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// This is read-only here, unlike Unity, whose up can also be set.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----
		// Re-parenting keeps the world position, rotation and scale.
		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value); }
		}
		void SetParent(Transform p) {
			if (p == m_Parent) return;
			for (Transform t = p; t != null; t = t.m_Parent)
				if (t == this) { Debug.LogError("Cannot make a transform a child of itself or of its own children"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			// A prefab's copy (a placeholder, its saved layer unknown) first put in a tree is on
			// the layer of the tree's root, as its prefab would be saved: a UI prefab on the UI's.
			if (m_Parent == null && p != null && m_GameObject != null && m_GameObject.m_Placeholder && m_GameObject.layer == 0 && p.root.m_GameObject != null) SetLayer(p.root.m_GameObject.layer);
			AttachTo(p);
			position = wp;
			rotation = wr;
			Vector3 ps = p != null ? p.lossyScale : Vector3.one;
			m_LocalScale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
			if (m_GameObject != null) Loop.RefreshTree(m_GameObject);
		}
		void SetLayer(int layer) {
			m_GameObject.layer = layer;
			foreach (Transform c in m_Children) c.SetLayer(layer);
		}
		// Plain re-link in the tree, no world-value keeping and no lifecycle.
		internal void AttachTo(Transform p) {
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
		}

		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public void DetachChildren() {
			foreach (Transform c in m_Children.ToArray()) c.parent = null;
		}

		// Child by name or by path ("a/b/c"). On a placeholder, a missing child is made (unless the
		// host says the part does not save it).
		public Transform Find(string name) {
			Transform t = FindExisting(name);
			if (t == null && m_GameObject != null && m_GameObject.IsPlaceholder && !string.IsNullOrEmpty(name) && !Placeholders.SavesNoChild(m_GameObject, name))
				t = Placeholders.MakeChildPath(this, name);
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		internal Transform FindExisting(string path) {
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children) if (c.m_GameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t == this && path.Trim('/').Length > 0 ? null : t;
		}

		// This transform and everything under it, parents before children.
		internal List<Transform> AllInTree() {
			List<Transform> list = new List<Transform>();
			Collect(list);
			return list;
		}
		void Collect(List<Transform> list) {
			list.Add(this);
			foreach (Transform c in m_Children) c.Collect(list);
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
