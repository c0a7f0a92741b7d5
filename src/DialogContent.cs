using System;
using UnityEngine;

/// <summary>
/// Base of a dialog's content: a page that the dialog gives its data and opens, and that can reach
/// the dialog it is shown in.
/// </summary>
public class DialogContent : MonoBehaviour, IUIPage
{
	private IDialog dialog;
	private object data;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

	/// <summary>
	/// The dialog this content is shown in: the nearest dialog above it unless one was set.
	/// </summary>
	public IDialog Dialog
	{
		get
		{
			if (dialog == null || (dialog as Component) == null)
			{
				dialog = null;
				for (Transform t = transform.parent; t != null && dialog == null; t = t.parent)
				{
					foreach (Component c in t.GetComponents<Component>())
					{
						if (c is IDialog)
						{
							dialog = (IDialog)c;
							break;
						}
					}
				}
			}
			return dialog;
		}
		set { dialog = value; }
	}

	public virtual object Data
	{
		get { return data; }
		set { data = value; }
	}

	public virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	public virtual void Open()
	{
	}

	public virtual void Close()
	{
	}

	protected void RaiseGoBackEvent()
	{
		if (GoBack != null)
		{
			GoBack(this, EventArgs.Empty);
		}
	}
}
