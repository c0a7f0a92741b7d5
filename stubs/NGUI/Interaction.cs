// Stand-in for the NGUI 2.x UI plug-in (global namespace): the interactive controls (buttons, button
// messages, event listener, checkbox, slider, scroll bar, input field, popup list, drag contents) and
// the UICamera input state. Controls react to the messages NGUI's camera sends to the object under
// the pointer (OnClick, OnPress, OnHover, OnSelect, OnDrag, OnInput); a click is simulated by sending
// "OnClick" to the object. Callbacks (eventReceiver + functionName, delegates) fire when invoked.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static Camera currentCamera;
	// The last hit of the pointer's ray. NGUI's camera casts it each frame before the game reads it,
	// so while a tap lasts it is the tapped collider.
	static RaycastHit mLastHit;
	public static RaycastHit lastHit {
		get { RaycastHit hit; if (Physics.Raycast(new Ray(Vector3.zero, new Vector3(0f, 0f, 1f)), out hit, float.MaxValue, -1)) mLastHit = hit; return mLastHit; }
		set { mLastHit = value; }
	}
	public static int currentTouchID = -1;
	// The touch being handled (a blank one at first, so handlers can read it outside a dispatch).
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	// The UI camera enabled last.
	public static UICamera current;
	public static Vector2 lastTouchPosition = Vector2.zero;

	// Keeps the press on the object first pressed even when the pointer leaves it.
	public bool stickyPress = true;

	static GameObject mSelected;

	// The selected object (the one that has the focus); changing it sends OnSelect(false) to the old
	// one and OnSelect(true) to the new one.
	public static GameObject selectedObject {
		get { return mSelected; }
		set {
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	// True while a text input is selected, so keys go to the text and not to key bindings.
	public static bool inputHasFocus {
		get { return mSelected != null && mSelected.activeInHierarchy && mSelected.GetComponent<UIInput>() != null; }
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void OnEnable() {
		current = this;
		if (cachedCamera != null) currentCamera = cachedCamera;
	}

	void OnDisable() {
		if (current == this) current = null;
	}

	// Casts a ray from the screen position into the UI and keeps the hit in lastHit. Nothing is
	// drawn, so, as Physics.Raycast does, the ray hits the collider the player taps (Host.Tap) while
	// the tap lasts, seen by the active UI camera enabled last.
	public static bool Raycast(Vector3 inPos, out RaycastHit hit) {
		bool found = Physics.Raycast(new Ray(inPos, new Vector3(0f, 0f, 1f)), out hit, float.MaxValue, -1);
		if (found && current != null && current.cachedCamera != null && current.enabled && current.gameObject.activeInHierarchy)
			currentCamera = current.cachedCamera;
		lastHit = hit;
		return found;
	}
}

// Colours the button's target on hover and press (tweenTarget defaults to the button's own object).
public class UIButtonColor : MonoBehaviour
{
	[SerializeField] GameObject mTweenTarget;

	public GameObject tweenTarget {
		get { if (mTweenTarget == null) mTweenTarget = gameObject; return mTweenTarget; }
		set { mTweenTarget = value; }
	}

	// As NGUI's Init: the widget of the tween target, whose colour the button changes.
	protected UIWidget mWidget;

	void Awake() { mWidget = tweenTarget.GetComponent<UIWidget>(); }
}

public class UIButton : UIButtonColor
{
	[SerializeField] bool mEnabled = true;

	// A disabled button has its collider turned off, so it no longer receives clicks.
	public bool isEnabled {
		get { Collider c = GetComponent<Collider>(); return c != null ? c.enabled : mEnabled; }
		set {
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
		}
	}
}

// Button that swaps its target sprite for the normal, hover, pressed and disabled states.
public class UIImageButton : MonoBehaviour
{
	[SerializeField] UISprite mTarget;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] UILabel mLabel;
	[SerializeField] bool mEnabled = true;

	// The button's caption: the first label under the button unless set.
	public UILabel label {
		get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
		set { mLabel = value; }
	}

	public bool isEnabled {
		get { Collider c = GetComponent<Collider>(); return c != null ? c.enabled : mEnabled; }
		set {
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			UpdateImage();
		}
	}

	// The sprite it shows: the first sprite under the button unless set.
	public UISprite target {
		get { if (mTarget == null) mTarget = GetComponentInChildren<UISprite>(); return mTarget; }
		set { mTarget = value; }
	}

	void OnEnable() { UpdateImage(); }

	void UpdateImage() {
		if (target == null) return;
		if (isEnabled) SetSprite(normalSprite);
		else SetSprite(string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite);
	}

	void SetSprite(string name) {
		if (target != null && !string.IsNullOrEmpty(name)) target.spriteName = name;
	}

	void OnHover(bool isOver) {
		if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool pressed) {
		if (isEnabled) SetSprite(pressed ? pressedSprite : normalSprite);
	}
}

// Sends functionName (with the button's object as argument) to target when the trigger event happens.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnHover(bool isOver) {
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	void OnPress(bool isPressed) {
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick() { if (trigger == Trigger.OnDoubleClick) Send(); }

	void Send() {
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		if (!includeChildren) {
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in receiver.GetComponentsInChildren<Transform>(true))
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Turns the messages an object receives into delegate calls: UIEventListener.Get(go).onClick = ...
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	[NonSerialized] public VoidDelegate onSubmit;
	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onSelect;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// A 3.x-style callback holder; the game only declares variables of this type.
public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { if (callback != null) callback(); }
}

// Checkbox or, with a radioButtonRoot, radio button: checking one unchecks the others under that root.
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	[NonSerialized] public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted;

	// Before Start the value only sets the starting state.
	public bool isChecked {
		get { return mStarted ? mChecked : startsChecked; }
		set {
			if (!mStarted) startsChecked = value;
			else if (radioButtonRoot == null || value || optionCanBeNone || !mChecked) Set(value);
		}
	}

	void Start() {
		mStarted = true;
		mChecked = !startsChecked;
		Set(startsChecked);
	}

	void OnClick() {
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state) {
		if (!mStarted) { startsChecked = state; return; }
		if (mChecked == state) return;
		mChecked = state;
		if (state && radioButtonRoot != null) {
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

		current = this;
		if (onStateChange != null) onStateChange(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

// Slider: sliderValue 0..1 scales the foreground and moves the thumb; a change sends functionName
// (with the value) to eventReceiver.
public class UISlider : MonoBehaviour
{
	public enum Direction { Horizontal, Vertical }

	public static UISlider current;

	public Transform foreground;
	public Transform thumb;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps;
	public Vector2 fullSize = Vector2.zero;

	[SerializeField] float mValue = 1f;

	public float sliderValue {
		get { return mValue; }
		set { Set(value, false); }
	}

	public void ForceUpdate() { Set(mValue, true); }

	void Set(float value, bool force) {
		value = Mathf.Clamp01(value);
		if (numberOfSteps > 1) value = Mathf.Round(value * (numberOfSteps - 1)) / (numberOfSteps - 1);
		if (!force && mValue == value) return;
		mValue = value;

		if (foreground != null) {
			if (fullSize == Vector2.zero) fullSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
			Vector3 scale = foreground.localScale;
			if (direction == Direction.Horizontal) scale.x = fullSize.x * value;
			else scale.y = fullSize.y * value;
			foreground.localScale = scale;
			if (thumb != null) {
				Vector3 pos = thumb.localPosition;
				if (direction == Direction.Horizontal) pos.x = foreground.localPosition.x + scale.x;
				else pos.y = foreground.localPosition.y + scale.y;
				thumb.localPosition = pos;
			}
		}

		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) {
			current = this;
			eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}

// Scroll bar: the foreground covers barSize of the background, offset by scrollValue.
public class UIScrollBar : MonoBehaviour
{
	public enum Direction { Horizontal, Vertical }

	public UISprite background;
	public UISprite foreground;
	public Direction direction = Direction.Horizontal;

	[SerializeField] float mValue;
	[SerializeField] float mSize = 1f;

	public float scrollValue {
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); UpdateBar(); }
	}

	public float barSize {
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); UpdateBar(); }
	}

	public float alpha {
		get { return foreground != null ? foreground.alpha : (background != null ? background.alpha : 1f); }
		set {
			if (foreground != null) foreground.alpha = value;
			if (background != null) background.alpha = value;
		}
	}

	void UpdateBar() {
		if (background == null || foreground == null) return;
		Transform bg = background.transform, fg = foreground.transform;
		Vector3 bgScale = bg.localScale, bgPos = bg.localPosition;
		Vector3 scale = fg.localScale, pos = fg.localPosition;
		if (direction == Direction.Horizontal) {
			scale.x = bgScale.x * mSize;
			pos.x = bgPos.x + (bgScale.x - scale.x) * mValue;
		} else {
			scale.y = bgScale.y * mSize;
			pos.y = bgPos.y - (bgScale.y - scale.y) * mValue;
		}
		fg.localScale = scale;
		fg.localPosition = pos;
	}
}

// Text input field shown through a label. Setting text (or typing, via OnInput) calls OnChanged with
// the old and new text; Enter submits: functionName (with the text) goes to eventReceiver.
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	UILabel mLabel;
	// Without a label set, the input's label is the one among its children (as NGUI finds it); the
	// owner's Awake may read it before the input's own Awake runs.
	public UILabel label {
		get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
		set { mLabel = value; }
	}
	public int maxChars;
	public string defaultText = "";
	public bool isPassword;
	public Color activeColor = Color.white;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	// While the default text shows, it is shown in clear even in a password field.
	public bool passwordNotWhenEmptyTextDefault = true;
	// Take the label's text at start as the input's text (instead of as the default text).
	public bool useLabelTextAtStart;
	[NonSerialized] public Action<UIInput, string, string> OnChanged;

	string mText = "";
	bool mInitialized;
	bool mSelected;
	Color mBaseColor = Color.white;

	public string text {
		get { return mText; }
		set {
			Init();
			if (value == null) value = "";
			if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
			string old = mText;
			mText = value;
			UpdateLabel();
			if (old != value && OnChanged != null) OnChanged(this, old, value);
		}
	}

	public bool selected {
		get { return UICamera.selectedObject == gameObject; }
		set {
			if (value) UICamera.selectedObject = gameObject;
			else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
		}
	}

	void Init() {
		if (mInitialized || label == null) return;
		mInitialized = true;
		mBaseColor = label.color;
		if (useLabelTextAtStart) mText = label.text;
		else if (string.IsNullOrEmpty(defaultText)) defaultText = label.text;
		UpdateLabel();
	}

	void Start() { Init(); }

	void UpdateLabel() {
		if (label == null || !mInitialized) return;
		if (string.IsNullOrEmpty(mText) && !mSelected) {
			label.text = defaultText;
			label.password = isPassword && !passwordNotWhenEmptyTextDefault;
		} else {
			label.text = mText;
			label.password = isPassword;
		}
	}

	void OnSelect(bool isSelected) {
		Init();
		mSelected = isSelected;
		if (label != null) label.color = isSelected ? activeColor : mBaseColor;
		UpdateLabel();
	}

	// Typed characters: backspace deletes, Enter submits, the rest is appended up to maxChars.
	void OnInput(string input) {
		string s = mText;
		foreach (char c in input) {
			if (c == '\b') { if (s.Length > 0) s = s.Substring(0, s.Length - 1); }
			else if (c == '\r' || c == '\n') { text = s; Submit(); return; }
			else if (c >= ' ' && (maxChars <= 0 || s.Length < maxChars)) s += c;
		}
		text = s;
	}

	public void Submit() {
		current = this;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

// Popup list: a click opens a drop-down with one clickable label per item; picking one sets selection.
public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[NonSerialized] public OnSelectionChange onSelectionChange;
	// Called with the drop-down object right after it is made.
	[NonSerialized] public Action<GameObject> onCreateDropList;
	public float itemHeight = 24f;

	[SerializeField] string mSelection;
	GameObject mChild;
	readonly List<GameObject> mItemObjects = new List<GameObject>();

	public bool isOpen { get { return mChild != null; } }

	// As NGUI: with no selection saved, the list starts on its first item.
	void Start() {
		if (string.IsNullOrEmpty(mSelection)) {
			if (items.Count > 0) selection = items[0];
		} else {
			string s = mSelection;
			mSelection = null;
			selection = s;
		}
	}

	public string selection {
		get { return mSelection; }
		set {
			if (mSelection == value) return;
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			current = this;
			if (onSelectionChange != null) onSelectionChange(value);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}

	void OnClick() {
		if (isOpen) Close();
		else if (enabled && items.Count > 0) Open();
	}

	void OnSelect(bool isSelected) { if (!isSelected) Close(); }

	void OnDisable() { Close(); }

	void Open() {
		Transform parent = transform.parent != null ? transform.parent : transform;
		mChild = new GameObject("Drop-down List");
		mChild.layer = gameObject.layer;
		Transform t = mChild.transform;
		t.parent = parent;
		Vector3 pos = transform.localPosition;
		t.localPosition = new Vector3(pos.x, pos.y - itemHeight, pos.z - 1f);
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		for (int i = 0; i < items.Count; i++) {
			GameObject go = NGUITools.AddChild(mChild);
			go.name = "Item " + i;
			go.transform.localPosition = new Vector3(0f, -i * itemHeight, 0f);
			UILabel lbl = go.AddComponent<UILabel>();
			lbl.pivot = UIWidget.Pivot.TopLeft;
			lbl.text = items[i];
			if (textLabel != null) go.transform.localScale = textLabel.transform.localScale;
			UIEventListener.Get(go).onClick = OnItemClick;
			mItemObjects.Add(go);
		}
		if (onCreateDropList != null) onCreateDropList(mChild);
	}

	void OnItemClick(GameObject go) {
		int index = mItemObjects.IndexOf(go);
		if (index >= 0 && index < items.Count) selection = items[index];
		Close();
	}

	void Close() {
		if (mChild == null) return;
		NGUITools.Destroy(mChild);
		mChild = null;
		mItemObjects.Clear();
	}
}

// Lets the contents of a draggable panel drag it: press and drag messages go to the panel.
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	UIDraggablePanel Panel {
		get {
			if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			return draggablePanel;
		}
	}

	void OnPress(bool pressed) {
		if (enabled && Panel != null) Panel.Press(pressed);
	}

	void OnDrag(Vector2 delta) {
		if (enabled && Panel != null) Panel.Drag(delta);
	}
}
