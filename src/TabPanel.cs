using UnityEngine;

/// <summary>
/// Pages with a row of tab buttons (Navigation): each page gets a tab with its title, a tab click
/// opens its page (again, when it stands), and opening a page checks its tab; the first page added
/// opens.
/// </summary>
public class TabPanel : SwapPanel
{
	public ButtonsListNavigation Navigation;

	public override void Awake()
	{
		base.Awake();
		if (Navigation != null)
		{
			Navigation.ButtonSelected += (sender, e) =>
			{
				// The player's press of the tab that stands opens its page again: OpenPageAt raises
				// no PageOpened for the current page (the code's own opening of it), the press does.
				bool stands = e.SelectedButtonIndex == CurrentPageIndex;
				OpenPageAt(e.SelectedButtonIndex);
				if (stands)
				{
					RaisePageOpenedEvent();
				}
			};
		}
	}

	/// <summary>
	/// Width of the tab row.
	/// </summary>
	public float Width
	{
		get { return Navigation.Width; }
		set { Navigation.Width = value; }
	}

	public override void AddPageAt(int index, string id, string title = null, GameObject content = null)
	{
		base.AddPageAt(index, id, title, content);
		Navigation.AddPageAt(index, id, title);
		if (CurrentPageIndex < 0 || NumPages == 1)
		{
			OpenPageAt(index);
		}
	}

	public override void RemovePageAt(int index)
	{
		base.RemovePageAt(index);
		Navigation.RemovePageAt(index);
	}

	public override void OpenPageAt(int index, object data = null)
	{
		Navigation.OpenPageAt(index);
		base.OpenPageAt(index, data);
	}
}
