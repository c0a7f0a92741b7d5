/*
 * Raises OnIdle once after more than 10 seconds without touches, keys, typed text or a visible
 * on-screen keyboard. Any input, re-enabling the component or calling Reset restarts the timer and
 * allows OnIdle to fire again.
 */
using System;
using UnityEngine;
public class InputListener : MonoBehaviour
{
	private float m_idleDuration = 10;
	private float m_lastAction;
	private bool m_onIdleCalled;

	public Action OnIdle;

	public Action OnResume;

	private static bool NoneInput
	{
		get
		{
			return Input.touchCount == 0 && !Input.anyKey && String.IsNullOrEmpty(Input.inputString) && !TouchScreenKeyboard.visible;
		}
	}

	private void Start()
	{
		m_lastAction = Time.time;
		m_onIdleCalled = false;
	}

	private void OnEnable()
	{
		m_lastAction = Time.time;
		m_onIdleCalled = false;
	}

	private void Update()
	{
		if (!NoneInput)
		{
			Reset();
		}

		// Strictly greater than, so exactly 10 seconds is not yet idle; m_onIdleCalled stops
		// repeat calls until the next input.
		if (Time.time - m_lastAction > m_idleDuration && OnIdle != null && !m_onIdleCalled)
		{
			OnIdle();
			m_onIdleCalled = true;
		}
	}

	public void Reset()
	{
		m_lastAction = Time.time;
		m_onIdleCalled = false;
	}
}
