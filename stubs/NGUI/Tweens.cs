// Stand-in for the NGUI 2.x UI plug-in (global namespace): tweening (IgnoreTimeScale, UITweener and the
// position/alpha/scale tweens) and SpringPanel. Tweens advance in Update by the frame's delta time and
// write their value to the object they sit on.
using UnityEngine;

// Keeps track of real (unscaled) time between updates, for behaviours that run while the game is
// paused. It reads the player's unscaled clock, which Time.timeScale does not slow down.
public class IgnoreTimeScale : MonoBehaviour
{
	float mLastTime = -1f;
	float mDelta;

	public float realTimeDelta { get { return mDelta; } }

	protected virtual void OnEnable() { mLastTime = -1f; mDelta = 0f; }

	// Real time passed since the previous call (0 on the first call after enabling).
	protected float UpdateRealTimeDelta() {
		float now = Time.unscaledTime;
		mDelta = mLastTime < 0f ? 0f : Mathf.Max(0f, now - mLastTime);
		mLastTime = now;
		return mDelta;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	// Receives callWhenFinished (with this tweener as argument) when the tween ends.
	public GameObject eventReceiver;
	public string callWhenFinished;
	[System.NonSerialized] public OnFinished onFinished;

	float mFactor;
	float mDirection = 1f;	// +1 playing forward, -1 playing backward
	float mDelayLeft;
	bool mStarted;

	// Position of the tween, 0 (start) .. 1 (end).
	public float tweenFactor { get { return mFactor; } }

	protected override void OnEnable() {
		base.OnEnable();
		mStarted = false;
	}

	public void Update() {
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; delta = 0f; }
		if (mDelayLeft > 0f) {
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = duration > 0f ? delta / duration : 1000f;
		mFactor += step * mDirection;
		bool finished = false;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
			mFactor = Mathf.Clamp01(mFactor);
		} else if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			finished = true;
		}

		Sample(mFactor, finished);
		if (finished) {
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Writes the value for the given factor, after the easing of `method`.
	public void Sample(float factor, bool isFinished) {
		float f = Mathf.Clamp01(factor);
		switch (method) {
			case Method.EaseIn: f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f)); break;
			case Method.EaseOut: f = Mathf.Sin(0.5f * Mathf.PI * f); break;
			case Method.EaseInOut: f = f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI); break;
			case Method.BounceIn: f = Bounce(f); break;
			case Method.BounceOut: f = 1f - Bounce(1f - f); break;
		}
		OnUpdate(f, isFinished);
	}

	// Ease with the bounces of a dropped ball settling at 1.
	static float Bounce(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	// Plays forward (towards `to`) or backward (towards `from`) from where the tween stands.
	public void Play(bool forward) {
		mDirection = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
	}

	// Puts the tween back at its start for the current direction, without playing it.
	public void Reset() {
		mFactor = mDirection < 0f ? 1f : 0f;
		mStarted = false;
		Sample(mFactor, false);
	}

	public void Toggle() { Play(mDirection < 0f); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets or adds the tweener T on the object and restarts it forward over `duration` seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.delay = 0f;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mStarted = false;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		position = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		scale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

// Fades the widget on the object, or the panel when there is no widget.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha {
		get {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) {
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

// Moves a draggable panel smoothly to a target position, keeping its clip area in place.
public class SpringPanel : IgnoreTimeScale
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[System.NonSerialized] public OnFinished onFinished;

	void Update() {
		float delta = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(1f - Mathf.Exp(-strength * delta)));
		if ((after - target).magnitude < 0.01f) {
			after = target;
			enabled = false;
		}
		Vector3 offset = after - before;
		UIDraggablePanel drag = GetComponent<UIDraggablePanel>();
		if (drag != null) drag.MoveRelative(offset);
		else {
			t.localPosition = after;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) {
				Vector4 cr = panel.clipRange;
				panel.clipRange = new Vector4(cr.x - offset.x, cr.y - offset.y, cr.z, cr.w);
			}
		}
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
