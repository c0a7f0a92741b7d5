/*
 * Drives a shop dialog with five tabbed pages, a table of shop items and all/owned filter
 * checkboxes. Awake fills the navigation tabs with translated titles and hooks the table's drag
 * callbacks, so icon loading stops while the table is dragged and restarts on the visible items
 * after the drag. Tab selection and both OpenCurrentPage overloads go through OpenPageAt, which
 * clamps the index, notifies changeCurrentIndex listeners, opens the page and then records it as
 * currentIndex.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class ShopDialog : MonoBehaviour
{
    public delegate void ChangeCurrentIndex(int index);
    public ButtonsListNavigation Navigation;
    /// <summary>
    /// Stays -1 until a page is opened; OpenPageAt turns it into 0, so OpenCurrentPage before any
    /// selection opens the first page.
    /// </summary>
    protected int currentIndex = -1;
    public TableView tableView;
    public ShopListItemEx itemTemplate;
    public TableViewItemMore LeaderBoardListItemMoreTemplate;

    public event ChangeCurrentIndex changeCurrentIndex;

	public UICheckbox AllCheckBox;
	public UICheckbox OwnedCheckBox;
	public UILabel AllLabel;
	public UILabel OwenLabel;

    public UILabel emptyTxt;

	public delegate void ShowAllHandler(bool showAll);

	public ShowAllHandler showAllHandler;

    void Awake()
    {
        // Skips the setup when the game is not running, such as in the editor outside play mode.
        if (Application.isPlaying)
        {
            Navigation.ButtonSelected += OnNavigationButtonSelected;

            List<string> titles = new List<string>();
            Navigation.Width = 612f;

            titles.Add(DI18n.T("dialogs.tab.featured"));
            titles.Add(DI18n.T("dialogs.tab.resources"));
            titles.Add(DI18n.T("dialogs.items.speedup"));
            titles.Add(DI18n.T("dialogs.tab.general"));
            titles.Add(DI18n.T("dialogs.tab.chests"));
            // Adds five tabs, one per title, each using its index as a string id.
            for (int index = 0; index < 5; index++)
            {
                Navigation.AddPageAt(index, index.ToString(), titles[index], null);
            }
            var lables = Navigation.GetComponentsInChildren<UILabel>();
            for(int i = 0 ; i < lables.Length; i ++)
            {
                lables[i].gameObject.transform.localScale = new Vector3(25, 25, 1);
            }
			tableView.onTableViewDragFinished = LoadAllIcon;
			tableView.onTableViewDragBegin = StopLoadAllIcon;
			if(AllLabel)
			{
				AllLabel.text = DI18n.T("itemlist.show_all");
				OwenLabel.text = DI18n.T("itemlist.show_owned");
			}
        }
    }
	public void LoadAllIcon()
	{
		// Schedules LoadIcon on each visible item after a one-second delay, casting every item to
		// ShopListItem.
		tableView.VisibleItems.ForEach(delegate(IListItem i)
		{
            (i as ShopListItem).Invoke("LoadIcon", 1);
		});
	}

	public void StopLoadAllIcon()
	{
		tableView.VisibleItems.ForEach(delegate(IListItem i)
		{
			(i as ShopListItem).CancelInvoke("LoadIcon");
		});
		tableView.VisibleItems.ForEach(delegate(IListItem i)
		{
            (i as ShopListItem).InitFlag = false;
		});
	}

    public void OpenCurrentPage(object data = null)
    {
        OpenPageAt(currentIndex, data);
    }
    public void OpenCurrentPage(int currentInt)
    {
        OpenPageAt(currentInt, null);
    }

    protected void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
    {
        OpenPageAt(args.SelectedButtonIndex, null);
    }

    public void OpenPageAt(int index, object data = null)
    {
        index = index < 0 ? 0 : index;
        if (changeCurrentIndex != null)
        {
            changeCurrentIndex(index);
        }
        Navigation.OpenPageAt(index, data);
        // Stored last, so listeners called above still see the previous page in currentIndex.
        currentIndex = index;
    }
	
	public void OnSelectAll()
	{
		showAllHandler(AllCheckBox.isChecked);
	}
}
