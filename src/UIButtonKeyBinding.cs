using UnityEngine;

/// <summary>
/// Sends OnPress and OnClick messages to this object when the bound key is pressed and released.
/// Attach to a gameObject to make it react to a key like a pressable button.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;

	void Update ()
	{
		// Keys are ignored while an NGUI input has focus, so typing does not press the button.
		if (!UICamera.inputHasFocus)
		{
			if (keyCode == KeyCode.None) return;

			if (Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			// On release, OnPress(false) and then OnClick fire in the same frame, as with a
			// pointer.
			if (Input.GetKeyUp(keyCode)) SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (Input.GetKeyUp(keyCode)) SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
