using System;
using UnityEngine;

/// <summary>
/// One system line in a chat feed (a welcome, a general drawn). A click goes up to the chat panel
/// by message name, as a player message row's does; the panel opens what the line links to.
/// </summary>
public class SystemChatMessageItem : MonoBehaviour
{
	public UILabel TextLabel;

	private SystemChatMessageVO message;

	public SystemChatMessageVO Message
	{
		get { return message; }
		set
		{
			message = value;
			TextLabel.text = message.Text;
		}
	}

	void OnClick()
	{
		if (message == null)
			return;
		SendMessageUpwards("OnSystemMessageItemClicked", message, SendMessageOptions.DontRequireReceiver);
	}
}
