/*
 * Runs the bookmark dialog: a top tab panel, a custom-bookmark page with a tag-filtered list and a
 * detail editor, and a preset page with fixed categories. OnDialogCreated wires both table views
 * to the customBookmarks and presetBookmarks lists, subscribes to the content's events and asks
 * BookmarkProxy to load. BOOKMARKS_UPDATED notifications rebuild the custom list for the last
 * chosen tag. The Edit, Done and QuitEdit buttons form a small state machine driven by OnEdit,
 * OnQuitEdit, OnSubmitBookmark and OnChangePage, depending on the current top tab and custom tab
 * pages. Tapping a bookmark sends a "mapcommand" notification with its coordinates and closes the
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class BookmarksMediator : DialogMediator<BookmarkContent>
{
	public const string NAME = "bookmarksMediator";

    /// <summary>
    /// Current filter for the custom list: 0 all, 1 star, 2 sword, 3 pigeon, as mapped in
    /// SetContentByTag.
    /// </summary>
    private int customTag;

    private List<BookmarksVO.CustomBookmarkVO> customBookmarks;

    private List<BookmarksVO.SimpleBookmarkVO> presetBookmarks;

    /// <summary>
    /// Derived from the Edit button alone, so it is also true on pages where all three buttons are
    /// hidden.
    /// </summary>
    private bool IsEditMode { get { return !BookmarkContent.btnEdit.gameObject.activeInHierarchy; } }

    public BookmarksMediator() : base(NAME, "bookmark") { }
	
	public override void OnRegister()
	{
		base.OnRegister();
	}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // Every new dialog starts on the unfiltered custom list.
        customTag = 0;

        BookmarkContent.customizeList.itemForRowAtIndexPath = CellOfCustomizeList;
        BookmarkContent.customizeList.numOfRows = delegate(TableView tableView)
        {
            return customBookmarks == null ? 0 : customBookmarks.Count;
        };

        BookmarkContent.presetList.itemForRowAtIndexPath = CellOfPresetList;
        BookmarkContent.presetList.numOfRows = delegate(TableView tableView)
        {
            return presetBookmarks == null ? 0 : presetBookmarks.Count;
        };

        BookmarkContent.OnPresetList += OpenPresetList;

        BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;

        BookmarkContent.OnEdit += OnEdit;
        BookmarkContent.OnQuitEdit += OnQuitEdit;
        BookmarkContent.OnSubmit += OnSubmitBookmark;
        BookmarkContent.customizeListPage.OnTag += OnCustomizeTag;

        BookmarkContent.bookmarkDetail.OnSubmit += OnSubmitBookmark;


        BookmarkContent.bookmarkDetail.OpeningComplete += OnChangePage;
        BookmarkContent.customizeListPage.OpeningComplete += OnChangePage;
        BookmarkContent.presetTypes.OpeningComplete += OnChangePage;
        BookmarkContent.presetListPage.OpeningComplete += OnChangePage;

        // Loads after all handlers are wired; the custom list is only filled later through
        // SetContentByTag.
        proxy.Load();

        // All three buttons start hidden; OnChangePage decides which to show once a page opens.
        BookmarkContent.btnEdit.gameObject.SetActive(false);
        BookmarkContent.btnDone.gameObject.SetActive(false);
        BookmarkContent.btnQuitEdit.gameObject.SetActive(false);

        // The buy-rubies button is visible only while the first top tab page is shown.
        BookmarkContent.TopTabPanel.PageOpened += delegate(object sender, UIPageDataContainer.PageOpenedEventArgs e)
        {
        (Dialog as MainDialog).BuyRubiesButton.gameObject.SetActive(e.PageIndex == 0);
        };

        // Switching top tabs always leaves list edit mode through OpenPanel.
        BookmarkContent.TopTabPanel.PageOpened += OpenPanel;
    }

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		notificationInterests.Add("BOOKMARKS_UPDATED");
		return notificationInterests;
	}

	public override void HandleDialogNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification (notification);
		switch (notification.Name)
		{
		case "BOOKMARKS_UPDATED":
            // The notification can arrive when the dialog content no longer exists.
            if (BookmarkContent != null)
            {
                SetContentByTag(customTag);
            }
			break;
		}
	}

    private void OpenPresetList(object target, EventArgs args)
    {
        BookmarkContent.presetTab.OpenPageAt(1);
        BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
        // With no data loaded, the method returns without reloading, so the list keeps its
        // previous contents.
        if (proxy.Bookmarks == null)
        {
            BookmarkContent.emptyPresetListMark.SetActive(false);
            return;
        }
        // Category 0 leaves presetBookmarks unchanged; 1 to 3 pick wilds, defenders or attackers.
        switch ((int)(args as ListItem.ItemEventArgs).body)
        {
            case 0:
                break;
            case 1:
                if (proxy.Bookmarks.presets.wilds != null)
                {
                    if (proxy.Bookmarks.presets.wilds.Count > 10)
                    {
                        // Trims the proxy's own list in place to its first 10 entries. Example: 14
                        // entries remove 4 starting at index 10.
                        proxy.Bookmarks.presets.wilds.RemoveRange(10, proxy.Bookmarks.presets.wilds.Count - 10);
                    }
                    presetBookmarks = proxy.Bookmarks.presets.wilds;
                    BookmarkContent.lblSubTitle.text = PrivetorUtilities.DI18n.T("dialogs.bookmark.owned-wilds");
                }
                else
                {
                    presetBookmarks = null;
                }
                break;
            case 2:
                if (proxy.Bookmarks.presets.defenders != null)
                {
                    if (proxy.Bookmarks.presets.defenders.Count > 10)
                    {
                        proxy.Bookmarks.presets.defenders.RemoveRange(10, proxy.Bookmarks.presets.defenders.Count - 10);
                    }
                    presetBookmarks = proxy.Bookmarks.presets.defenders;
                    BookmarkContent.lblSubTitle.text = PrivetorUtilities.DI18n.T("dialogs.bookmark.marches-to-you");
                }
                else
                {
                    presetBookmarks = null;
                }
                break;
            case 3:
                if (proxy.Bookmarks.presets.attackers != null)
                {
                    if (proxy.Bookmarks.presets.attackers.Count > 10)
                    {
                        proxy.Bookmarks.presets.attackers.RemoveRange(10, proxy.Bookmarks.presets.attackers.Count - 10);
                    }
                    presetBookmarks = proxy.Bookmarks.presets.attackers;
                    BookmarkContent.lblSubTitle.text = PrivetorUtilities.DI18n.T("dialogs.bookmark.originmarches");
                }
                else
                {
                    presetBookmarks = null;
                }
                break;
        }

        BookmarkContent.presetList.ReloadData();

        // Checked after ReloadData so the empty mark reflects the list just shown.
        BookmarkContent.emptyPresetListMark.SetActive(BookmarkContent.presetList.IsEmpty);
    }
	
	private void SetBookMarkBtnEdit (bool flag)
	{
		BookmarkContent.btnEdit.gameObject.SetActive(flag);
	}

	private void SetBookMarkBtnDone (bool flag)
	{
        // Re-enables the Done button each time it is shown or hidden.
        BookmarkContent.btnDone.isEnabled = true;
        BookmarkContent.btnDone.gameObject.SetActive(flag);
	}

	private void SetBookMarkBtnQuitEdit (bool flag)
	{
		BookmarkContent.btnQuitEdit.gameObject.SetActive(flag);
	}

	private void OnEdit (object target, EventArgs args)
	{
		SetBookMarkBtnEdit(false);
		// Custom tab page 0 is the list, where editing toggles the list's edit mode; page 1 is the
		// detail view, where the labels are swapped for input fields.
		if (BookmarkContent.customizeTab.CurrentPageIndex == 0)
		{
			SetBookMarkBtnQuitEdit(true);
			BookmarkContent.customizeList.EnterEditMod();
		}
		else
		{
            SetBookMarkBtnDone(true);
			BookmarkContent.bookmarkDetail.lTitle.gameObject.SetActive(false);
			BookmarkContent.bookmarkDetail.lComment.gameObject.SetActive(false);
			BookmarkContent.bookmarkDetail.inputTitle.gameObject.SetActive(true);
			BookmarkContent.bookmarkDetail.inputComment.gameObject.SetActive(true);
            BookmarkContent.bookmarkDetail.IsEditMode = true;
		}
	}

	private void OnQuitEdit (object target, EventArgs args)
	{
		// Edit reappears only off the first top tab page, matching OnChangePage.
		SetBookMarkBtnEdit(BookmarkContent.TopTabPanel.CurrentPageIndex != 0);
		SetBookMarkBtnQuitEdit(false);
		BookmarkContent.customizeList.QuitEditMod();
        BookmarkContent.bookmarkDetail.IsEditMode = false;
	}

	private void OnSubmitBookmark (object target, EventArgs args)
	{
		SetBookMarkBtnEdit(true);
		SetBookMarkBtnDone(false);
		BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
        // The detail's own VO is changed in place before being sent, so the page shows the new
        // values even before the proxy answers.
        BookmarksVO.CustomBookmarkVO newVO = BookmarkContent.bookmarkDetail.Data as BookmarksVO.CustomBookmarkVO;
        newVO.name = BookmarkContent.bookmarkDetail.inputTitle.text;
        newVO.comment = BookmarkContent.bookmarkDetail.inputComment.text;
        // Empty input is stored as an empty string rather than null.
        if (newVO.comment == null)
            newVO.comment = string.Empty;
        newVO.tag_pigeon = BookmarkContent.bookmarkDetail.cbPigeon.isChecked;
        newVO.tag_star = BookmarkContent.bookmarkDetail.cbStar.isChecked;
        newVO.tag_sword = BookmarkContent.bookmarkDetail.cbSword.isChecked;

		BookmarkContent.bookmarkDetail.lTitle.gameObject.SetActive(true);
		BookmarkContent.bookmarkDetail.lComment.gameObject.SetActive(true);
		BookmarkContent.bookmarkDetail.inputTitle.gameObject.SetActive(false);
		BookmarkContent.bookmarkDetail.inputComment.gameObject.SetActive(false);

        proxy.Update(newVO, delegate(BookmarksVO updateVO)
            {
                // Once the proxy answers, the detail shows the record with the same id from the
                // updated data.
                this.BookmarkContent.bookmarkDetail.Data = updateVO.FindCustomBookmark(newVO.id);
            });

        BookmarkContent.bookmarkDetail.IsEditMode = false;
	}

	private void OnDeleteOneBookmark (object target, EventArgs args)
	{
		BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
		BookmarksVO.CustomBookmarkVO vo = (target as BookmarkItem).Data as BookmarksVO.CustomBookmarkVO;
        proxy.RemoveCustomBookmark(vo);
	}

	private void OnBookmarkDetail (object target, EventArgs args)
	{
		BookmarksVO.CustomBookmarkVO vo = (target as BookmarkItem).Data as BookmarksVO.CustomBookmarkVO;
		BookmarkContent.customizeTab.OpenPageAt(1, vo);
	}

	private void OnAddToCustomize (object target, EventArgs args)
	{
		BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
		BookmarksVO.SimpleBookmarkVO vo = (target as PresetBookmarkItem).Data as BookmarksVO.SimpleBookmarkVO;
		proxy.AddCustomBookmark(vo);
	}

	private void OnCustomizeTag (object target, EventArgs args)
	{
		// The tag page puts the tag number in the event body.
		customTag = (int)(args as ListItem.ItemEventArgs).body;
		SetContentByTag(customTag);
	}

    public delegate bool Filter<T>(T vo);

	private void SetContentByTag (int tag)
	{
		BookmarkProxy proxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;

		// Tag 0 shows the proxy's own list; tags 1 to 3 build new filtered lists; any other value
		// keeps the previous list.
		switch (tag)
		{
		case 0:
			customBookmarks = proxy.Bookmarks.customs;
			break;
		case 1:
			customBookmarks = FilterList<BookmarksVO.CustomBookmarkVO>(
                proxy.Bookmarks.customs,
                delegate(BookmarksVO.CustomBookmarkVO vo)
                {
                    return vo.tag_star;
                });
			break;
		case 2:
            customBookmarks = FilterList<BookmarksVO.CustomBookmarkVO>(
                proxy.Bookmarks.customs,
                delegate(BookmarksVO.CustomBookmarkVO vo)
                {
                    return vo.tag_sword;
                });
			break;
		case 3:
			customBookmarks = FilterList<BookmarksVO.CustomBookmarkVO>(
                proxy.Bookmarks.customs,
                delegate(BookmarksVO.CustomBookmarkVO vo)
                {
                    return vo.tag_pigeon;
                });
			break;
        }

        BookmarkContent.customizeList.ReloadData();
        BookmarkContent.emptyCustomizeListMark.SetActive(BookmarkContent.customizeList.IsEmpty);
	}

    public BookmarkContent BookmarkContent { get { return DialogContentComponent; } }

	private ListItem CellOfPresetList(TableView tableView, int index)
	{
		PresetBookmarkItem item = tableView.DequeueReusableItem(PresetBookmarkItem.TypeName) as PresetBookmarkItem;
		// Handlers are attached only to newly created items, so reused items do not collect
		// duplicate subscriptions.
		if (item == null)
		{
			item = tableView.CreatNewItem(BookmarkContent.presetBookmarkTemplate) as PresetBookmarkItem;
			item.clickAdd += OnAddToCustomize;
			item.clickHandler += OnTransfer;
		}

		item.Data = presetBookmarks[index];
		return item;
	}


	private ListItem CellOfCustomizeList(TableView tableView, int index)
	{
		BookmarkItem item = tableView.DequeueReusableItem(BookmarkItem.TypeName) as BookmarkItem;
		// Same reuse rule as the preset list: handlers only on new items.
		if (item == null)
		{
			item = tableView.CreatNewItem(BookmarkContent.bookmarkTemplate) as BookmarkItem;
			item.clickDelete += OnDeleteOneBookmark;
			item.clickHandler += OnTransfer;
			item.clickDetail += OnBookmarkDetail;
		}

		item.Data = customBookmarks[index];
		return item;
	}

	private void OnChangePage (object target, EventArgs args)
	{
		// On the first top tab page all three buttons stay hidden.
		if (BookmarkContent.TopTabPanel.CurrentPageIndex == 0)
		{
			SetBookMarkBtnEdit(false);
			SetBookMarkBtnDone(false);
			SetBookMarkBtnQuitEdit(false);
		}
		else if (BookmarkContent.customizeTab.CurrentPageIndex == 0)
		{
			// On the list page the button shown follows the list's own edit state.
			if (BookmarkContent.customizeList.IsEditMod())
			{
				SetBookMarkBtnEdit(false);
				SetBookMarkBtnQuitEdit(true);
			}
			else
			{
				SetBookMarkBtnEdit(true);
				SetBookMarkBtnQuitEdit(false);
			}
			SetBookMarkBtnDone(false);
		}
		else
		{
			// On the detail page every open resets it to read-only labels and drops unsaved edit
			// mode.
			SetBookMarkBtnEdit(true);
			SetBookMarkBtnDone(false);
			SetBookMarkBtnQuitEdit(false);
			BookmarkContent.bookmarkDetail.lTitle.gameObject.SetActive(true);
			BookmarkContent.bookmarkDetail.lComment.gameObject.SetActive(true);
			BookmarkContent.bookmarkDetail.inputTitle.gameObject.SetActive(false);
			BookmarkContent.bookmarkDetail.inputComment.gameObject.SetActive(false);
            BookmarkContent.bookmarkDetail.IsEditMode = false;
		}
	}

	private void OnTransfer (object target, EventArgs args)
	{
		Vector2 pos;
        // Custom items carry their coordinates in the VO; preset items send a Vector2 in the event
        // body.
        if (target as BookmarkItem != null)
        {
            BookmarksVO.CustomBookmarkVO vo = (target as BookmarkItem).Data as BookmarksVO.CustomBookmarkVO;
            pos = new Vector2(vo.x, vo.y);
        }
        else
        {
    		pos = (Vector2)(args as ListItem.ItemEventArgs).body;
        }
		Dictionary<string, int> body = new Dictionary<string, int>();
		// Coordinates are truncated to whole numbers for the map command.
		body.Add("x", (int)pos.x);
		body.Add("y", (int)pos.y);
		this.SendNotification("mapcommand", body);
		DialogsProxy dialogs = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogs.CloseCurrentDialog();
	}

    /// <summary>
    /// Keeps the source order and returns a new list, leaving the proxy's list untouched.
    /// </summary>
    private List<T> FilterList<T>(List<T> list, Filter<T> filter)
    {
        var results = new List<T>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (filter(list[i]))
                results.Add(list[i]);
        }
        return results;
    }

    void OpenPanel(object sender, EventArgs e)
    {
        // Passes nulls because OnQuitEdit ignores its arguments.
        OnQuitEdit(null,null);
    }
}
