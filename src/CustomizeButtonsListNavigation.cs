using System;
using UnityEngine;

/// <summary>
/// A row of tab buttons laid out in the prefab (tabButtons), one per page. A click on a tab
/// raises ButtonSelected with the tab's index as body; the owner then opens the page (which
/// checks its tab) or unchecks them all.
/// </summary>
public class CustomizeButtonsListNavigation : UIPageDataContainer
{
	public UITabButton[] tabButtons = new UITabButton[0];

	public event EventHandler<GeneralEventArgs> ButtonSelected;

	void Awake()
	{
		foreach (UITabButton tab in tabButtons)
		{
			tab.onClick = OnTabClicked;
			tab.isChecked = false;
		}
	}

	private void OnTabClicked(UITabButton tab)
	{
		int index = Array.IndexOf(tabButtons, tab);
		if (index >= 0 && ButtonSelected != null)
			ButtonSelected(this, new GeneralEventArgs(index));
	}

	public bool IsSelected(int index)
	{
		return currentPageIndex == index;
	}

	public override void OpenPageAt(int index, object data = null)
	{
		for (int i = 0; i < tabButtons.Length; i++)
			tabButtons[i].isChecked = i == index;
		base.OpenPageAt(index, data);
	}

	public void UnCheckAllButton()
	{
		foreach (UITabButton tab in tabButtons)
			tab.isChecked = false;
		currentPageIndex = -1;
	}
}
