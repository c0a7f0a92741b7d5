using System;
using UnityEngine;

/// <summary>
/// One player message in a chat feed: "sender: text" and the time it was sent. A click shows the
/// sender (or, for a message of a special type such as a relic share, follows its link); the
/// failure button of an own message that could not be sent offers to send it again. The clicks
/// go up to the chat panel by message name.
/// </summary>
public class PlayerChatMessageItem : MonoBehaviour
{
	public UILabel TextLabel;
	public UILabel TimeLabel;
	public GameObject SendFailureButton;

	private PlayerChatMessageVO message;

	void Awake()
	{
		if (SendFailureButton != null)
		{
			UIButtonMessage buttonMessage = SendFailureButton.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "OnSendFailureButtonClicked";
		}
	}

	public virtual PlayerChatMessageVO Message
	{
		get { return message; }
		set
		{
			message = value;
			TextLabel.text = SenderName + ": " + MessageText;
			TimeLabel.text = message.Time.ToLocalTime().ToShortTimeString();
			if (SendFailureButton != null)
			{
				SendFailureButton.SetActive(message.IsOwnMessage && message.SendStatus == PlayerChatMessageVO.SendStatusValues.Failed);
			}
		}
	}

	protected string SenderName
	{
		get { return message.Sender != null ? message.Sender.name : string.Empty; }
	}

	protected string MessageText
	{
		get { return message.Text; }
	}

	void OnClick()
	{
		if (message == null)
			return;
		string receiver = string.IsNullOrEmpty(message.type) ? "OnPlayerMessageItemClicked" : "OnMessageTextClicked";
		SendMessageUpwards(receiver, message, SendMessageOptions.DontRequireReceiver);
	}

	void OnSendFailureButtonClicked()
	{
		SendMessageUpwards("OnPlayerMessageSendFailureButtonClicked", message, SendMessageOptions.DontRequireReceiver);
	}
}
