using System;
using UnityEngine;

/// <summary>
/// The dialog frame: a title, a close button and a content frame. Open attaches the content (its
/// IUIPage gets the data and is opened), then plays the opening transition; Close closes the page
/// and plays the closing transition. Without a transition of their own (subclasses tween), both
/// complete at once. The close button raises CloseButtonClicked and a go-back button GoBack.
/// A dialog shown as another's content (the caves in the dragon frame) is that one's page.
/// </summary>
public class BasicDialog : MonoBehaviour, IDialog, IUIPage
{
	public GameObject CloseButton;
	public UILabel TitleLabel;
	/// <summary>
	/// Parent of the content; the dialog's own object when unset.
	/// </summary>
	public GameObject ContentFrame;

	protected GameObject content;
	protected bool transitionComplete;

	private string id;
	private string type;
	private string title;
	private bool hasCloseButton;
	private object dialogParams;
	private bool alwaysOnTop;
	private object data;
	private bool goBack;

	public virtual event EventHandler OpeningComplete;
	public virtual event EventHandler ClosingComplete;
	public virtual event EventHandler CloseButtonClicked;
	public event EventHandler GoBack;
	public event EventHandler<DisposePreviousContentEventArgs> DisposePreviousContent;

	public BasicDialog()
	{
	}

	public void Awake()
	{
		if (CloseButton != null)
		{
			UIButtonMessage message = CloseButton.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnCloseButtonClicked";
			message.trigger = UIButtonMessage.Trigger.OnClick;
		}
	}

	/// <summary>
	/// Stops the player's input until the dialog manager sees the opening complete.
	/// </summary>
	public static void DisableMouse()
	{
		MainContainer.Instance.MouseEnabled = false;
	}

	public string ID
	{
		get { return id; }
		set { id = value; }
	}

	public string Type
	{
		get { return type; }
		set { type = value; }
	}

	public virtual string Title
	{
		get { return title; }
		set
		{
			title = value;
			if (TitleLabel != null)
			{
				TitleLabel.text = value;
			}
		}
	}

	public virtual bool HasCloseButton
	{
		get { return hasCloseButton; }
		set
		{
			hasCloseButton = value;
			if (CloseButton != null)
			{
				CloseButton.SetActive(value);
			}
		}
	}

	public object DialogParams
	{
		get { return dialogParams; }
		set { dialogParams = value; }
	}

	public bool AlwaysOnTop
	{
		get { return alwaysOnTop; }
		set { alwaysOnTop = value; }
	}

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public virtual GameObject Content
	{
		get { return content; }
	}

	/// <summary>
	/// True once the opening transition has ended, false again while closing.
	/// </summary>
	public bool TransitionComplete
	{
		get { return transitionComplete; }
	}

	/// <summary>
	/// Whether the content shown was opened by going back to it.
	/// </summary>
	public bool Goback
	{
		get { return goBack; }
	}

	protected IUIPage ContentAsIUIPage
	{
		get { return BasicUIPage.GameObjectAsUIPage(content); }
	}

	public virtual void Open(GameObject content, object data, bool goBack)
	{
		Data = data;
		this.goBack = goBack;
		AttachContent(content, goBack);
		Open();
	}

	public virtual void Open()
	{
		OpeningTransition();
	}

	public virtual void Close()
	{
		if (ContentAsIUIPage != null)
		{
			ContentAsIUIPage.Close();
		}
		// Closed before its opening ended (the closing tween takes the opening's place, so the
		// opening never completes): the player's input that the opening took is given back.
		if (!transitionComplete)
		{
			MainContainer.Instance.MouseEnabled = true;
		}
		transitionComplete = false;
		ClosingTransition();
	}

	/// <summary>
	/// Puts the content under the content frame, keeping its local position and scale, gives its
	/// page the data and opens the page. A content shown before is closed and handed on through
	/// DisposePreviousContent.
	/// </summary>
	protected virtual void AttachContent(GameObject content, bool goBack = false)
	{
		GameObject previous = this.content;
		if (previous != null && previous != content)
		{
			if (ContentAsIUIPage != null)
			{
				ContentAsIUIPage.Close();
			}
			RaiseDisposePreviousContentEvent(previous);
		}
		this.content = content;
		Transform t = content.transform;
		Vector3 position = t.localPosition;
		Vector3 scale = t.localScale;
		t.parent = ContentFrame != null ? ContentFrame.transform : transform;
		t.localPosition = position;
		t.localScale = scale;
		IUIPage page = ContentAsIUIPage;
		if (page != null)
		{
			page.Data = Data;
			page.Open();
		}
	}

	protected virtual void OpeningTransition()
	{
		RiseOpeningComplete();
	}

	protected virtual void ClosingTransition()
	{
		RiseClosingComplete();
	}

	protected void RiseOpeningComplete()
	{
		transitionComplete = true;
		if (OpeningComplete != null)
		{
			OpeningComplete(this, EventArgs.Empty);
		}
	}

	protected void RiseClosingComplete()
	{
		if (ClosingComplete != null)
		{
			ClosingComplete(this, EventArgs.Empty);
		}
	}

	protected void OnCloseButtonClicked()
	{
		if (CloseButtonClicked != null)
		{
			CloseButtonClicked(this, EventArgs.Empty);
		}
	}

	protected void RaiseGoBackEvent()
	{
		if (GoBack != null)
		{
			GoBack(this, EventArgs.Empty);
		}
	}

	public bool IsHandlerRegistredWithGoBackEvent(EventHandler handler)
	{
		return GoBack != null && Array.IndexOf(GoBack.GetInvocationList(), handler) >= 0;
	}

	public void ClearGoBackHandlers()
	{
		GoBack = null;
	}

	protected void RaiseDisposePreviousContentEvent(GameObject previousContent)
	{
		if (DisposePreviousContent != null)
		{
			DisposePreviousContent(this, new DisposePreviousContentEventArgs(previousContent));
		}
	}
}
