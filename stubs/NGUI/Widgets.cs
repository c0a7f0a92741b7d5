// Stand-in for the NGUI 2.x UI plug-in (global namespace): the widgets (UIWidget, UILabel, UISprite,
// UISlicedSprite, UITiledSprite, UITexture) and the sprite atlas. Nothing is drawn: widgets keep their
// state and report a size, which the layout code (NGUIMath, UIGrid, UIDraggablePanel) works from.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] Material mMaterial;
	UIPanel mPanel;
	public int depth;

	// Set by MarkAsChanged, cleared by the panel on Refresh: a change that has not been "drawn" yet.
	public bool isChanged { get; internal set; }

	public Color color {
		get { return mColor; }
		set { if (!mColor.Equals(value)) { mColor = value; MarkAsChanged(); } }
	}

	public float alpha {
		get { return mColor.a; }
		set { Color c = mColor; c.a = Mathf.Clamp01(value); color = c; }
	}

	public Pivot pivot {
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } }
	}

	public virtual Material material {
		get { return mMaterial; }
		set { mMaterial = value; MarkAsChanged(); }
	}

	public virtual Texture mainTexture {
		get { return mMaterial != null ? mMaterial.mainTexture : null; }
		set { if (mMaterial != null) mMaterial.mainTexture = value; MarkAsChanged(); }
	}

	// The panel this widget belongs to (the nearest UIPanel above it).
	public UIPanel panel {
		get {
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
	}

	// Size of the widget in its own local space, before the transform's scale is applied. Sprites and
	// textures are one unit big and sized by their transform's scale; labels measure their text.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Offset of the pivot inside the widget: x 0 (left) .. 1 (right), y 0 (top) .. 1 (bottom).
	public Vector2 pivotOffset {
		get {
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	// Corners of the widget in its local space (min, max), from its size and pivot.
	public void GetLocalCorners(out Vector3 min, out Vector3 max) {
		Vector2 size = relativeSize, po = pivotOffset;
		min = new Vector3(-po.x * size.x, po.y * size.y - size.y, 0f);
		max = new Vector3(min.x + size.x, po.y * size.y, 0f);
	}

	public virtual void MarkAsChanged() { isChanged = true; }

	// Snaps the position to whole pixels; subclasses also set the natural size.
	public virtual void MakePixelPerfect() {
		Transform t = transform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), 1f);
		MarkAsChanged();
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	[SerializeField] bool mPassword;
	[SerializeField] int mLineWidth;
	[SerializeField] int mMaxLineCount;
	string mProcessed;
	Vector2 mSize;
	Vector3 mMeasuredScale;

	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool supportEncoding = true;

	public string text {
		get { return mText; }
		set {
			if (value == null) value = "";
			if (mText != value) { mText = value; MarkAsChanged(); }
		}
	}

	public bool password {
		get { return mPassword; }
		set { if (mPassword != value) { mPassword = value; MarkAsChanged(); } }
	}

	// Maximum width of a line in pixels (0: no wrapping).
	public int lineWidth {
		get { return mLineWidth; }
		set { if (mLineWidth != value) { mLineWidth = value; MarkAsChanged(); } }
	}

	// Maximum number of lines (0: no limit); the rest of the text is dropped.
	public int maxLineCount {
		get { return mMaxLineCount; }
		set { if (mMaxLineCount != value) { mMaxLineCount = value; MarkAsChanged(); } }
	}

	// The text as printed: password-masked, wrapped to lineWidth and cut to maxLineCount.
	public string processedText { get { Measure(); return mProcessed; } }

	// Printed size in line heights (the transform's scale is the font size in pixels).
	public override Vector2 relativeSize { get { Measure(); return mSize; } }

	public override void MarkAsChanged() { mProcessed = null; base.MarkAsChanged(); }

	public override void MakePixelPerfect() {
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = transform.localScale;
		float size = Mathf.Max(1f, Mathf.Round(scale.y));
		transform.localScale = new Vector3(size, size, 1f);
		MarkAsChanged();
	}

	// Width of one character in line heights: wide (CJK, Hangul, full-width) glyphs are square,
	// the others half as wide.
	static float GlyphWidth(char c) {
		return c >= 0x1100 && !char.IsLowSurrogate(c) ? 1f : 0.5f;
	}

	// Length of the colour tag ([RRGGBB] or [-]) starting at i, or 0.
	static int TagLength(string s, int i) {
		if (s[i] != '[') return 0;
		if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') return 3;
		if (i + 7 < s.Length && s[i + 7] == ']') {
			for (int k = 1; k <= 6; k++) if (!System.Uri.IsHexDigit(s[i + k])) return 0;
			return 8;
		}
		return 0;
	}

	void Measure() {
		Vector3 scale = transform.localScale;
		if (mProcessed != null && scale == mMeasuredScale) return;
		mMeasuredScale = scale;
		string s = mPassword ? new string('*', mText.Length) : mText;
		float fontSize = Mathf.Max(1f, Mathf.Abs(scale.x));
		float limit = mLineWidth > 0 ? mLineWidth / fontSize : float.MaxValue;

		List<string> lines = new List<string>();
		List<float> widths = new List<float>();
		StringBuilder line = new StringBuilder();
		float width = 0f;
		int lastSpace = -1;	// index in line of the last space, for word wrapping
		float widthAtSpace = 0f;
		for (int i = 0; i < s.Length; i++) {
			char c = s[i];
			int tag = supportEncoding ? TagLength(s, i) : 0;
			if (tag > 0) { line.Append(s, i, tag); i += tag - 1; continue; }
			if (c == '\n') { lines.Add(line.ToString()); widths.Add(width); line.Length = 0; width = 0f; lastSpace = -1; continue; }
			float w = GlyphWidth(c);
			if (width + w > limit && line.Length > 0) {
				if (c == ' ') { lines.Add(line.ToString()); widths.Add(width); line.Length = 0; width = 0f; lastSpace = -1; continue; }
				if (lastSpace > 0) {
					string rest = line.ToString(lastSpace + 1, line.Length - lastSpace - 1);
					lines.Add(line.ToString(0, lastSpace)); widths.Add(widthAtSpace);
					line.Length = 0; line.Append(rest); width -= widthAtSpace + 0.5f;
				} else {
					lines.Add(line.ToString()); widths.Add(width); line.Length = 0; width = 0f;
				}
				lastSpace = -1;
			}
			if (c == ' ') { lastSpace = line.Length; widthAtSpace = width; }
			line.Append(c);
			width += w;
		}
		lines.Add(line.ToString()); widths.Add(width);
		if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) {
			lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
			widths.RemoveRange(mMaxLineCount, widths.Count - mMaxLineCount);
		}
		float maxWidth = 0f;
		foreach (float w in widths) maxWidth = Mathf.Max(maxWidth, w);
		mProcessed = string.Join("\n", lines);
		mSize = s.Length == 0 ? Vector2.zero : new Vector2(maxWidth, lines.Count);
	}
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();
	public Material spriteMaterial;

	public Sprite GetSprite(string name) {
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		return null;
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas {
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
	}

	public string spriteName {
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
	}

	// Share of the sprite shown (0..1), for filled sprites.
	public float fillAmount {
		get { return mFillAmount; }
		set { value = Mathf.Clamp01(value); if (mFillAmount != value) { mFillAmount = value; MarkAsChanged(); } }
	}

	public override Material material {
		get { return mAtlas != null ? mAtlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}

	// Without an atlas (a blank sprite, whose atlas asset isn't there) the sprite is a blank one.
	public UIAtlas.Sprite GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : new UIAtlas.Sprite { name = mSpriteName }; }

	// A plain sprite takes the pixel size of its atlas sprite.
	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		UIAtlas.Sprite sp = mAtlas != null ? GetAtlasSprite() : null;
		if (sp != null && GetType() == typeof(UISprite))
			transform.localScale = new Vector3(Mathf.Round(sp.outer.width), Mathf.Round(sp.outer.height), 1f);
	}
}

// Nine-sliced sprite: same state as a sprite, stretched by its scale instead of taking the sprite size.
public class UISlicedSprite : UISprite { }

// Tiled sprite: same state as a sprite, repeated over the area given by its scale.
public class UITiledSprite : UISprite { }

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture {
		get { return mTexture != null ? mTexture : base.mainTexture; }
		set {
			if (mTexture == value) return;
			mTexture = value;
			if (material != null) material.mainTexture = value;
			MarkAsChanged();
		}
	}

	public Shader shader {
		get { return mShader != null ? mShader : (material != null ? material.shader : null); }
		set { mShader = value; if (material != null) material.shader = value; MarkAsChanged(); }
	}

	// Part of the texture shown, in UV units.
	public Rect uvRect {
		get { return mRect; }
		set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
	}

	// Marks the texture as changed without a full rebuild: only the draw state is flagged.
	public void MarkAsChangedLite() { isChanged = true; }

	// Takes the pixel size of the texture.
	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null)
			transform.localScale = new Vector3(Mathf.Round(tex.width * mRect.width), Mathf.Round(tex.height * mRect.height), 1f);
	}
}
