using System;
using UnityEngine;

/// <summary>
/// Ticks every Interval seconds while active; SoundMediator checks on each tick whether the
/// device plays other audio, to mute the game's music meanwhile.
/// </summary>
public class DeviceSoundCheckTimer : MonoBehaviour
{
	public float Interval = 1f;

	public event EventHandler Tick;

	void OnEnable()
	{
		InvokeRepeating("RaiseTick", Interval, Interval);
	}

	void OnDisable()
	{
		CancelInvoke("RaiseTick");
	}

	private void RaiseTick()
	{
		if (Tick != null)
		{
			Tick(this, EventArgs.Empty);
		}
	}
}
