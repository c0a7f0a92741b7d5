using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A short message shown over the screen (ToasterMediator's "showToasterMessage", the chrome's
/// view switch notice). Messages wait their turn: one shows at a time, for ShowTime seconds when it
/// closes itself, and CloseComplete follows each close.
/// </summary>
public class Toaster : MonoBehaviour
{
	public UILabel LabelField;
	public UISprite IconField;
	public float ShowTime = 2f;

	public event EventHandler CloseComplete;

	private class Message
	{
		public string Text;
		public string IconName;
		public bool AutoClose;
	}

	private readonly Queue<Message> waiting = new Queue<Message>();
	private Message current;
	private float closeAt;

	/// <summary>
	/// Shows text, with the icon when one is named. A text already showing or waiting is not queued
	/// again unless duplicated is set. With autoClose the message closes after ShowTime, otherwise
	/// it stays until Close.
	/// </summary>
	public void Open(string text, string iconName, bool autoClose, bool duplicated = false)
	{
		if (!duplicated && IsShowingOrWaiting(text))
		{
			return;
		}
		waiting.Enqueue(new Message { Text = text, IconName = iconName, AutoClose = autoClose });
		if (current == null)
		{
			ShowNext();
		}
	}

	public bool IsOpen
	{
		get { return current != null; }
	}

	public void Close()
	{
		if (current == null)
		{
			return;
		}
		current = null;
		LabelField.text = string.Empty;
		IconField.gameObject.SetActive(false);
		if (CloseComplete != null)
		{
			CloseComplete(this, EventArgs.Empty);
		}
		if (current == null && waiting.Count > 0)
		{
			ShowNext();
		}
	}

	void Update()
	{
		if (current != null && current.AutoClose && Time.time >= closeAt)
		{
			Close();
		}
	}

	private bool IsShowingOrWaiting(string text)
	{
		if (current != null && current.Text == text)
		{
			return true;
		}
		foreach (Message message in waiting)
		{
			if (message.Text == text)
			{
				return true;
			}
		}
		return false;
	}

	private void ShowNext()
	{
		current = waiting.Dequeue();
		closeAt = Time.time + ShowTime;
		LabelField.text = current.Text;
		bool hasIcon = !string.IsNullOrEmpty(current.IconName);
		IconField.gameObject.SetActive(hasIcon);
		if (hasIcon)
		{
			IconField.spriteName = current.IconName;
		}
	}
}
