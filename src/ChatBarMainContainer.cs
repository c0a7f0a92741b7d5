using System;
using UnityEngine;

/// <summary>
/// Exposes a single BackgroundButtonClicked event for clicks anywhere on the chat area.
/// </summary>
public class ChatBarMainContainer : MonoBehaviour 
{
	// Container for both the player messages container, and the overlayed view selector
	// for Kingdoms/Gang/World etc.
	
	// The purpose of this thing is to separate the tabbed chat and the expanded view
	// from the otherwise related chat bar overbar stuff.
	
	// Child containing just the player messages
	public ChatBarMessagesContainer MessagesContainer;

	// Makes the whole container clickable
	public GameObject BackgroundButton;
	
	// Raised when the whole container is clicked
	public event EventHandler BackgroundButtonClicked;
	private void Awake()
	{
		InitBackgroundButton();
	}
	
	// Makes the whole container clickable
	private void InitBackgroundButton()	
	{
		UIButtonMessage msg = BackgroundButton.GetComponent<UIButtonMessage>();
		
		if (msg == null)
			msg = BackgroundButton.gameObject.AddComponent<UIButtonMessage>();
		
		msg.target = this.gameObject;
		// Called by name through UIButtonMessage, so this string must match the method name below.
		msg.functionName = "RaiseBackgroundButtonClicked";
	}
	
	void RaiseBackgroundButtonClicked()
	{
		if (BackgroundButtonClicked != null)
			BackgroundButtonClicked(this, EventArgs.Empty);	
	}
}
