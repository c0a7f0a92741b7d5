// Stand-in for the NGUI 2.x UI plug-in (global namespace): panels and layout (UIPanel, UIDrawCall,
// UIDraggablePanel, UIGrid, UITable, UIRoot, UIAnchor) and Localization. Panels keep their clip area
// and draw settings; draggable panels move their content against the clip area; grids and tables
// place their children.
using System;
using System.Collections.Generic;
using UnityEngine;

// One batch of widgets sharing a material; here only its clipping modes are used.
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	// Clip area in the panel's local space: centre (x, y) and size (z, w).
	public Vector4 clipRange = Vector4.zero;
	// Draw all widgets with one batch material.
	public bool ForceBatchMaterial;
	// The panel sits inside another scroll view and scrolls with it.
	public bool NestScrollView;
	// Render depth the panel's draw calls start at.
	public int DefaultDepth;
	// Order the draw calls by widget depth.
	public bool sortByDepth = true;
	// Objects the panel keeps for its owner (the game destroys them when clearing a list).
	public List<GameObject> wp = new List<GameObject>();

	public float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void Start() { Refresh(); }

	// Redraws everything: every widget counts as drawn afresh.
	public void Refresh() {
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			if (w.panel == this) w.isChanged = false;
	}
}

// A clipped panel whose content is dragged and scrolled. Moving the panel shifts its clip area back
// by the same amount, so the view stays put and the content moves.
public class UIDraggablePanel : IgnoreTimeScale
{
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public float momentumAmount = 35f;
	// Share of a drag applied on each axis (0 locks the axis).
	public Vector3 scale = new Vector3(1f, 1f, 0f);
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	// Raised whenever the content moves.
	public event EventHandler<EventArgs> movingHandler;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculated;
	[SerializeField] bool mCustomBounds;
	bool mPressed;

	public UIPanel panel {
		get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; }
	}

	// While true, bounds keep the value last set instead of being measured from the content; setting
	// it false measures them again.
	public bool customizeBounds {
		get { return mCustomBounds; }
		set { mCustomBounds = value; if (!value) mCalculated = false; }
	}

	// Bounds of the content in the panel's local space.
	public Bounds bounds {
		get {
			if (!mCalculated && !mCustomBounds) {
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
				mCalculated = true;
			}
			return mBounds;
		}
		set { mBounds = value; mCalculated = true; }
	}

	// Whether the content is larger than the clip area on the axis.
	public bool shouldMoveHorizontally { get { return bounds.size.x > ClipSize.x + 0.001f; } }
	public bool shouldMoveVertically { get { return bounds.size.y > ClipSize.y + 0.001f; } }

	Vector2 ClipSize {
		get {
			UIPanel p = panel;
			if (p == null || p.clipping == UIDrawCall.Clipping.None) return new Vector2(float.MaxValue, float.MaxValue);
			return new Vector2(p.clipRange.z, p.clipRange.w);
		}
	}

	void Invalidate() { if (!mCustomBounds) mCalculated = false; }

	// Moves the content by relative (panel-local units).
	public void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) {
			Vector4 cr = p.clipRange;
			p.clipRange = new Vector4(cr.x - relative.x, cr.y - relative.y, cr.z, cr.w);
		}
		UpdateScrollbars(false);
		if (movingHandler != null) movingHandler(this, EventArgs.Empty);
	}

	// How far the content has to move to cover the clip area again (content smaller than the view
	// is aligned to its top-left corner).
	Vector3 ConstrainOffset() {
		UIPanel p = panel;
		if (p == null || p.clipping == UIDrawCall.Clipping.None) return Vector3.zero;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		float viewMinX = cr.x - cr.z * 0.5f, viewMaxX = cr.x + cr.z * 0.5f;
		float viewMinY = cr.y - cr.w * 0.5f, viewMaxY = cr.y + cr.w * 0.5f;
		Vector3 offset = Vector3.zero;
		if (b.size.x <= cr.z || b.min.x > viewMinX) offset.x = viewMinX - b.min.x;
		else if (b.max.x < viewMaxX) offset.x = viewMaxX - b.max.x;
		if (b.size.y <= cr.w || b.max.y < viewMaxY) offset.y = viewMaxY - b.max.y;
		else if (b.min.y > viewMinY) offset.y = viewMinY - b.min.y;
		if (scale.x == 0f) offset.x = 0f;
		if (scale.y == 0f) offset.y = 0f;
		return offset;
	}

	// Brings the content back within the clip area, at once or with a spring; true if it had to move.
	public bool RestrictWithinBounds(bool instant) {
		Vector3 offset = ConstrainOffset();
		if (offset.sqrMagnitude < 0.000001f) return false;
		if (instant) {
			MoveRelative(offset);
			currentMomentum = Vector3.zero;
		} else {
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		}
		return true;
	}

	public void DisableSpring() {
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// Scrolls to a relative position: (0, 0) shows the top-left of the content, (1, 1) the bottom-right.
	public void SetDragAmount(float x, float y, bool updateScrollbars) {
		DisableSpring();
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		float hw = cr.z * 0.5f, hh = cr.w * 0.5f;
		float cx = b.size.x > cr.z ? Mathf.Lerp(b.min.x + hw, b.max.x - hw, x) : b.min.x + hw;
		float cy = b.size.y > cr.w ? Mathf.Lerp(b.max.y - hh, b.min.y + hh, y) : b.max.y - hh;
		Vector3 offset = new Vector3(scale.x != 0f ? cr.x - cx : 0f, scale.y != 0f ? cr.y - cy : 0f, 0f);
		transform.localPosition += offset;
		p.clipRange = new Vector4(cr.x - offset.x, cr.y - offset.y, cr.z, cr.w);
		if (updateScrollbars) UpdateScrollbars(false);
		if (movingHandler != null) movingHandler(this, EventArgs.Empty);
	}

	// Measures the content again and scrolls to relativePositionOnReset.
	public void ResetPosition() {
		Invalidate();
		currentMomentum = Vector3.zero;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	// Sets the scroll bars from the content's position in the clip area.
	public void UpdateScrollbars(bool recalculateBounds) {
		if (recalculateBounds) Invalidate();
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 cr = p.clipRange;
		if (horizontalScrollBar != null) {
			float hidden = b.size.x - cr.z;
			horizontalScrollBar.barSize = b.size.x > 0f ? Mathf.Clamp01(cr.z / b.size.x) : 1f;
			horizontalScrollBar.scrollValue = hidden > 0f ? ((cr.x - cr.z * 0.5f) - b.min.x) / hidden : 0f;
		}
		if (verticalScrollBar != null) {
			float hidden = b.size.y - cr.w;
			verticalScrollBar.barSize = b.size.y > 0f ? Mathf.Clamp01(cr.w / b.size.y) : 1f;
			verticalScrollBar.scrollValue = hidden > 0f ? (b.max.y - (cr.y + cr.w * 0.5f)) / hidden : 0f;
		}
	}

	// Press on the content: starts a drag; releasing lets the content settle back within bounds.
	public void Press(bool pressed) {
		if (!enabled || !gameObject.activeInHierarchy) return;
		mPressed = pressed;
		if (pressed) {
			Invalidate();
			currentMomentum = Vector3.zero;
			DisableSpring();
		} else if (restrictWithinPanel && currentMomentum.sqrMagnitude < 0.01f) {
			RestrictWithinBounds(false);
		}
	}

	// Drag of the content by delta (panel-local units), scaled per axis.
	public void Drag(Vector2 delta) {
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (disableDragIfFits && !shouldMoveHorizontally && !shouldMoveVertically) return;
		Vector3 offset = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
		currentMomentum = Vector3.Lerp(currentMomentum, offset * momentumAmount * 0.1f, 0.5f);
		MoveRelative(offset);
	}

	// After release, the content glides on with decaying momentum, then settles within bounds.
	void Update() {
		float delta = UpdateRealTimeDelta();
		if (mPressed || currentMomentum == Vector3.zero) return;
		MoveRelative(currentMomentum * (delta * 10f));
		currentMomentum *= Mathf.Exp(-9f * delta);
		if (currentMomentum.magnitude < 0.01f) {
			currentMomentum = Vector3.zero;
			if (restrictWithinPanel) RestrictWithinBounds(false);
		}
	}
}

// Places the active children in cells of cellWidth x cellHeight, maxPerLine per row (or column).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public bool sorted;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	void Update() {
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition() {
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) children.Add(c);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach (Transform c in children) {
			float z = c.localPosition.z;
			c.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
}

// Places the active children by their widget sizes, `columns` per row (0: all in one row), top-down.
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update() {
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition() {
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) children.Add(c);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < children.Count; i++) {
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i], !hideInactive);
			Vector3 s = Vector3.Scale(bounds[i].size, children[i].localScale);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], s.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], s.y);
		}

		float y = 0f;
		for (int r = 0; r < rows; r++) {
			float x = 0f;
			for (int c = 0; c < cols; c++) {
				int i = r * cols + c;
				if (i >= children.Count) break;
				Transform ch = children[i];
				Vector3 scale = ch.localScale;
				Bounds b = bounds[i];
				Vector3 pos = ch.localPosition;
				pos.x = x + padding.x - b.min.x * scale.x;
				pos.y = direction == Direction.Down
					? -(y + padding.y) - b.max.y * scale.y
					: (y + padding.y) - b.min.y * scale.y;
				ch.localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
}

// Root of a UI: the virtual screen size the UI is laid out for.
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 640;
	public int manualHeight = 960;

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

// Keeps the object at a side or corner of a camera's view.
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Update() {
		Camera cam = uiCamera != null ? uiCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		if (cam == null) return;
		float vx = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0f
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 1f : 0.5f;
		float vy = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0f
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 1f : 0.5f;
		Vector3 world = cam.ViewportToWorldPoint(new Vector3(vx + relativeOffset.x, vy + relativeOffset.y, 0f));
		world.z = transform.position.z;
		transform.position = world;
	}
}

// Language selection: the language files and the current language.
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public TextAsset[] languages;
	public string currentLanguage;

	public static Localization instance {
		get {
			if (mInstance == null) mInstance = UnityEngine.Object.FindObjectOfType<Localization>();
			return mInstance;
		}
	}

	void Awake() { if (mInstance == null) mInstance = this; }
}
