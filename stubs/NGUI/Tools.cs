// Stand-in for the NGUI 2.x UI plug-in (global namespace): the static helpers NGUITools and NGUIMath
// (colour strings, object tree helpers, widget bounds) and the BetterList container.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static int HexDigit(char c) {
		if (c >= '0' && c <= '9') return c - '0';
		if (c >= 'a' && c <= 'f') return c - 'a' + 10;
		if (c >= 'A' && c <= 'F') return c - 'A' + 10;
		return 0;
	}

	// Colour from six hex digits "RRGGBB" starting at offset (alpha 1); missing digits count as 0.
	public static Color ParseColor(string text, int offset = 0) {
		int[] v = new int[3];
		for (int i = 0; i < 3; i++) {
			int p = offset + i * 2;
			if (text != null && p + 1 < text.Length) v[i] = (HexDigit(text[p]) << 4) | HexDigit(text[p + 1]);
		}
		return new Color(v[0] / 255f, v[1] / 255f, v[2] / 255f, 1f);
	}

	// "RRGGBB" hex string of the colour (alpha left out).
	public static string EncodeColor(Color c) {
		return (NGUIMath.ColorToInt(c) >> 8 & 0xFFFFFF).ToString("X6");
	}

	// A new empty child object under parent, at the parent's origin and on its layer.
	public static GameObject AddChild(GameObject parent) {
		GameObject go = new GameObject();
		Attach(go, parent);
		return go;
	}

	// A copy of prefab made a child of parent, at the parent's origin and on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null) Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent) {
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// The first component T on the object or on one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Puts the object and everything under it on the layer.
	public static void SetLayer(GameObject go, int layer) {
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static void SetActive(GameObject go, bool state) {
		if (go != null) go.SetActive(state);
	}

	// Destroys at the end of the frame; an object is taken out of its parent at once.
	public static void Destroy(Object obj) {
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj) {
		if (obj != null) Object.DestroyImmediate(obj);
	}

	// Tells the widgets under the object that their parents changed (their draw state is stale).
	public static void MarkParentAsChanged(GameObject go) {
		if (go == null) return;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged();
	}

	// The first enabled camera whose culling mask shows the layer.
	public static Camera FindCameraForLayer(int layer) {
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			if (cam.enabled && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}
}

public static class NGUIMath
{
	// The colour as 0xRRGGBBAA.
	public static int ColorToInt(Color c) {
		int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
		int a = Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f);
		return (r << 24) | (g << 16) | (b << 8) | a;
	}

	// Direct3D 9 (Windows) maps texels half a pixel off: objects with an odd pixel size are moved by
	// half a pixel there so they land on whole pixels. Elsewhere the position is kept.
	public static Vector3 ApplyHalfPixelOffset(Vector3 pos, Vector3 scale) {
		RuntimePlatform p = Application.platform;
		if (p != RuntimePlatform.WindowsPlayer && p != RuntimePlatform.WindowsEditor) return pos;
		if (Mathf.RoundToInt(scale.x) % 2 != 0) pos.x -= 0.5f;
		if (Mathf.RoundToInt(scale.y) % 2 != 0) pos.y += 0.5f;
		return pos;
	}

	// Bounds of the widgets under child, in root's local space; zero bounds when there is none.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child) {
		return CalculateRelativeWidgetBounds(root, child, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) {
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	// considerInactive also counts the widgets on inactive objects.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child, bool considerInactive) {
		return WidgetBounds(child, considerInactive, root);
	}

	// Bounds of the widgets under trans, in world space.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) {
		return WidgetBounds(trans, false, null);
	}

	static Bounds WidgetBounds(Transform under, bool considerInactive, Transform space) {
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (under == null) return b;
		bool any = false;
		foreach (UIWidget w in under.GetComponentsInChildren<UIWidget>(considerInactive)) {
			if (!considerInactive && !w.enabled) continue;
			Vector3 min, max;
			w.GetLocalCorners(out min, out max);
			Transform wt = w.transform;
			for (int i = 0; i < 4; i++) {
				Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, 0f);
				Vector3 p = wt.TransformPoint(corner);
				if (space != null) p = space.InverseTransformPoint(p);
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}

// A growable array with a public element count (size).
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer = new T[0];
	public int size;

	public T this[int i] {
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item) {
		if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, buffer.Length * 2));
		buffer[size++] = item;
	}

	public void Clear() {
		System.Array.Clear(buffer, 0, size);
		size = 0;
	}

	public IEnumerator<T> GetEnumerator() {
		for (int i = 0; i < size; i++) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
