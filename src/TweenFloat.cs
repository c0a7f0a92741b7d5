using System;
using UnityEngine;

/// <summary>
/// Tweens a number from `from` to `to` and hands each value to onUpdate.
/// </summary>
public class TweenFloat : UITweener
{
	public float from;
	public float to;
	public Action<float> onUpdate;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (onUpdate != null)
		{
			onUpdate(from + (to - from) * factor);
		}
	}

	public static TweenFloat Begin(GameObject go, float duration, float from, float to, Action<float> onUpdate)
	{
		TweenFloat comp = Begin<TweenFloat>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.onUpdate = onUpdate;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
