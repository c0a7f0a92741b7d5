using System;
using UnityEngine;

/// <summary>
/// The native keyboard input of the iOS build, placed on an NGUI input field; it reports the
/// keyboard showing, changing size and hiding. On this host no native keyboard opens, so
/// closing it only reports the hide.
/// </summary>
public class IosNativeInput : MonoBehaviour
{
	public Action mKeyboardWillHideHandler;
	public Action<float> mKeyboardWillShowHandler;
	public Action<float> mKeyboardChangeHandler;

	public void CloseNativeInput()
	{
		if (mKeyboardWillHideHandler != null)
			mKeyboardWillHideHandler();
	}
}
