using System;
using UnityEngine;

/// <summary>
/// Ticks every Interval seconds while active; SoundMediator checks on each tick whether the
/// device plays other audio, to mute the game's music meanwhile. The timer lives under the sound
/// manager, which the player keeps across a restart: once the restart (RefreshGameCommand) has
/// removed the sound mediator from the facade the timer was made under, the timer goes instead of
/// ticking into it.
/// </summary>
public class DeviceSoundCheckTimer : MonoBehaviour
{
	public float Interval = 1f;

	public event EventHandler Tick;

	private ApplicationFacade facade;

	void Awake()
	{
		facade = ApplicationFacade.Instance;
	}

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
		if (!facade.HasMediator(SoundMediator.NAME))
		{
			Destroy(gameObject);
			return;
		}
		if (Tick != null)
		{
			Tick(this, EventArgs.Empty);
		}
	}
}
