/*
 * Runs short timed tweens of widget alpha, local scale and local position, driven by this
 * component's Update. Each public tween builds an apply step that takes the fraction done (0 to 1)
 * and passes it to Run. Run stores the tween in running and applies 0 at once. Update adds
 * Time.deltaTime to each tween and applies the clamped fraction; at 1 it removes the tween and
 * calls its callback. SetPos and SetScale jump to the end value with no animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small timed animations of widgets, run by this component frame by frame: alpha, size (local
/// scale), position (local x and y; z is kept) and twinkles (alpha there and back). Each calls
/// its callback when it ends; Stop drops every animation still running without calling them.
/// </summary>
public class ItweenUtil : MonoBehaviour
{
	private class Playing
	{
		public float duration;
		public float elapsed;
		public Action<float> apply;
		public Action onComplete;
	}

	private readonly List<Playing> running = new List<Playing>();

	public void TransformAlpha(UIWidget widget, float from, float to, float time, Action onComplete = null)
	{
		Run(time, f => widget.alpha = Mathf.Lerp(from, to, f), onComplete);
	}

	public void TransformSize(Component target, Vector2 from, Vector2 to, float time, Action onComplete = null)
	{
		TransformSize(target.gameObject, from, to, time, onComplete);
	}

	public void TransformSize(GameObject target, Vector2 from, Vector2 to, float time, Action onComplete = null)
	{
		Transform t = target.transform;
		Run(time, f =>
		{
			Vector2 size = Vector2.Lerp(from, to, f);
			t.localScale = new Vector3(size.x, size.y, t.localScale.z);
		}, onComplete);
	}

	public void TransformPos(Component target, Vector3 from, Vector3 to, float time, Action onComplete = null)
	{
		TransformPos(target.gameObject, from, to, time, onComplete);
	}

	public void TransformPos(GameObject target, Vector3 from, Vector3 to, float time, Action onComplete = null)
	{
		Transform t = target.transform;
		Run(time, f =>
		{
			Vector3 position = Vector3.Lerp(from, to, f);
			t.localPosition = new Vector3(position.x, position.y, t.localPosition.z);
		}, onComplete);
	}

	/// <summary>
	/// Alpha from `from` to `to` and back, time each way.
	/// </summary>
	public void Twinkle(UIWidget widget, float time, float from, float to, Action onComplete)
	{
		Twinkle(widget, time, 1, from, to, onComplete);
	}

	public void Twinkle(UIWidget widget, float time, int times, float from, float to, Action onComplete)
	{
		// The total length is one there-and-back per time, so time 0.5 with times 2 runs 2 s.
		// Phase counts legs: even legs go from to to, odd legs come back. At f 0.3 the phase is
		// 1.2, which is leg 1, so alpha is 20% of the way back to from.
		Run(2f * time * times, f =>
		{
			float phase = f * 2f * times;
			int leg = (int)Mathf.Floor(phase);
			// The last frame lands exactly on from.
			if (f >= 1f)
			{
				widget.alpha = from;
			}
			else if (leg % 2 == 0)
			{
				widget.alpha = Mathf.Lerp(from, to, phase - leg);
			}
			else
			{
				widget.alpha = Mathf.Lerp(to, from, phase - leg);
			}
		}, onComplete);
	}

	public void SetPos(Component target, Vector3 position)
	{
		Transform t = target.transform;
		t.localPosition = new Vector3(position.x, position.y, t.localPosition.z);
	}

	public void SetScale(Component target, Vector2 size)
	{
		Transform t = target.transform;
		t.localScale = new Vector3(size.x, size.y, t.localScale.z);
	}

	public void Stop()
	{
		// Tweens dropped here never call their callbacks.
		running.Clear();
	}

	private void Run(float time, Action<float> apply, Action onComplete)
	{
		Playing animation = new Playing { duration = time, apply = apply, onComplete = onComplete };
		running.Add(animation);
		// Shows the start value at once, before the first Update.
		apply(0f);
	}

	void Update()
	{
		// Loops over a copy so a callback can start or stop tweens. The Contains check skips
		// tweens that Stop removed earlier in this frame.
		foreach (Playing animation in running.ToArray())
		{
			if (!running.Contains(animation))
			{
				continue;
			}
			animation.elapsed += Time.deltaTime;
			// A duration of zero or less finishes on the first Update.
			float f = animation.duration > 0f ? Mathf.Clamp01(animation.elapsed / animation.duration) : 1f;
			animation.apply(f);
			if (f >= 1f)
			{
				running.Remove(animation);
				if (animation.onComplete != null)
				{
					animation.onComplete();
				}
			}
		}
	}
}
