using UnityEngine;

/// <summary>
/// Pages with a row of tab buttons (Navigation): each page gets a tab with its title, a tab click
/// opens its page, and opening a page checks its tab; the first page added opens.
/// </summary>
public class TabPanel : SwapPanel
{
	public ButtonsListNavigation Navigation;

	public override void Awake()
	{
		base.Awake();
		if (Navigation != null)
		{
			Navigation.ButtonSelected += (sender, e) => OpenPageAt(e.SelectedButtonIndex);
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
