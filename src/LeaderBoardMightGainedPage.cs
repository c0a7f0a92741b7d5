/*
 * Leaderboard page for might gained or lost, with tabs for this week, last week and all time and a
 * player/alliance filter combo box. Each tab or filter change updates the static selectTime and
 * selectFilter and calls changeTimeOrFilterHandler, so that handler must be assigned before any
 * change. UpdateList refreshes the empty tip and a pinned row for the local player. isOpened gates
 * filter handling, and justInitComboxLabel stops the callback while code sets the combo box.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

/// <summary>
/// LeaderBoard might gained page.
/// </summary>
public class LeaderBoardMightGainedPage : BasicUIPage
{

	public delegate void ChangeTimeOrFilter(string time, string filter);

	public ChangeTimeOrFilter changeTimeOrFilterHandler;

	public UIPopupList combox;

	public LeaderBoardListItem selfItem;
		
	public ButtonsListNavigation Navigation;
	
	public UILabel tip;

	public UILabel numberLabel;

	public UILabel gainLabel;
	
	/**Declares lastSelect for week**/
	public static string selectTime;
	
	/**Declares lastSelect filter**/
	public static string selectFilter;

	/**Declares isOpened page**/
	public bool isOpened;

	/**Declares isDisplayed**/
	public bool isDisplayed;

	/**Declares justInitComboxLabel**/
	public bool justInitComboxLabel;

	public UISprite bg;

	public LeaderBoardListItem LeaderBoardListItemTemplate;

	public TableViewItemMore LeaderBoardListItemMoreTemplate;

	public TableView tableView;

	public UISprite arrow;

	public UISlicedSprite selectBg;

	/**Method called by system to intialize**/
	void Awake () {
		base.Awake ();
		// These static fields are reset to this week and player on every Awake.
		selectTime = LeaderBoardResponse.THIS_WEEK;
		selectFilter = LeaderBoardResponse.FILTER_PLAYER;
		tip.gameObject.SetActive (false);
		if (Application.isPlaying) {
			Navigation.ButtonSelected += OnNavigationButtonSelected;
			Navigation.Width = 500;
			// Button IDs are the fixed English strings that OnNavigationButtonSelected compares
			// against, and only the labels are translated.
			Navigation.AddPageAt (0, "This Week", DI18n.T("dialogs.tab.this-week"));
			Navigation.AddPageAt (1, "Last Week", DI18n.T("dialogs.tab.last-week"));
			Navigation.AddPageAt (2, "All Time", DI18n.T("dialogs.tab.all-time"));
			Navigation.OpenPageAt (0);
		}

		// The items are translated strings, and SelectFilter maps the selection back by comparing
		// it with the same translations.
		combox.items.Clear();
		combox.items.Add(DI18n.T("common.player"));
		combox.items.Add(DI18n.T("common.alliance"));

		numberLabel.text = DI18n.T("common.number-abbreviation");
		gainLabel.text = DI18n.T("common.gain-loss");
		tip.text = DI18n.T("common.no-data");
	}

	/**
	 * method called by system to start
	 */
	void Start () {
		// The local player's row is built from the list template and parented to the page, not the
		// table, so RemoveAll on the table leaves it in place.
		selfItem = Instantiate (LeaderBoardListItemTemplate) as LeaderBoardListItem;
		Vector3 scale = selfItem.transform.localScale;

		selfItem.line.gameObject.SetActive(false);
		selfItem.transform.parent = this.transform;
		selfItem.transform.localScale = scale;
		// Places the row below the table. For example, a table y of 200 and a background scale y
		// of 400 give 200 - 400 + 25 = -175.
		selfItem.transform.localPosition = new Vector3 (19f, tableView.transform.localPosition.y - bg.transform.localScale.y + 25, 0f);
		selfItem.nameLabel.color = Color.black;
		selfItem.allianceLabel.color = new Color (0.314f, 0.188f, 0.094f);
		selfItem.numberLabel.color = Color.black;
		selfItem.gainLabel.color = Color.black;
	}
	
	public void UpdateList(List<LeaderBoardPlayerVO> list, LeaderBoardResponse vo)
	{
		// Only page 1 clears the existing rows, and later pages keep them.
		if(vo.leaderboard.leaderboard_params.page == 1) {
			tableView.RemoveAll (true);
		}
		if (vo.leaderboard.self != null)
		{
			selfItem.SetData(vo.leaderboard.self);
			selfItem.arrow.SetActive(false);
		}
		if(list.Count == 0) { 
			tip.gameObject.SetActive(true);
		} else {
			tip.gameObject.SetActive(false);
		}
		
		// The pinned self row is hidden for all time and shown with its line, arrow and image
		// hidden for the weekly views.
		if (selectTime == LeaderBoardResponse.ALL_TIME)
		{
			selfItem.gameObject.SetActive(false);
		} else {
			selfItem.gameObject.SetActive(true);
			selfItem.line.gameObject.SetActive(false);
			selfItem.arrow.SetActive(false);
			selfItem.image.gameObject.SetActive(false);
		}
	}
	
	public void SelectFilter()
	{
		if (isOpened) {
			// A selection matching neither translated label leaves selectFilter unchanged, but the
			// handler still runs.
			if (combox.selection == DI18n.T("common.player")) {
				selectFilter = LeaderBoardResponse.FILTER_PLAYER;
			} else if (combox.selection == DI18n.T("common.alliance")) {
				selectFilter = LeaderBoardResponse.FILTER_ALLIANCE;
			} 
			
			if(!justInitComboxLabel) {
				changeTimeOrFilterHandler(selectTime, selectFilter);
			}
		}
	}
	
	public void AllTimeSelectHandler()
	{
		SetFilterEnable(false);
		selectTime = LeaderBoardResponse.ALL_TIME;
		
		// If setting the selection triggers SelectFilter, the flag keeps it from calling the
		// handler before the filter is forced to player just below.
		justInitComboxLabel = true;
		combox.selection = DI18n.T("common.player");
		justInitComboxLabel = false;
		
		selectFilter = LeaderBoardResponse.FILTER_PLAYER;
		changeTimeOrFilterHandler(selectTime, selectFilter);
		
		selfItem.gameObject.SetActive (false);
		
		
	}
	
	public void ThisWeekSelectHandler()
	{
		SetFilterEnable(true);
		selectTime = LeaderBoardResponse.THIS_WEEK;
		changeTimeOrFilterHandler(selectTime, selectFilter);
		
	}
	
	public void PastWeekSelectHandler()
	{
		SetFilterEnable(true);
		selectTime = LeaderBoardResponse.LAST_WEEK;
		changeTimeOrFilterHandler(selectTime, selectFilter);
	}

	private void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
	{
		Navigation.OpenPageAt(args.SelectedButtonIndex, null, true);
		// Rows are cleared on every tab switch, before the tab handler requests new data.
		tableView.RemoveAll (true);
		if (args.SelectedButtonID == "This Week") {
			ThisWeekSelectHandler ();
		} else if (args.SelectedButtonID == "Last Week") {
			PastWeekSelectHandler ();
		} else if (args.SelectedButtonID == "All Time") {
			AllTimeSelectHandler ();
		}
	}

	public void Init() {
		Navigation.OpenPageAt(0, null, true);
		justInitComboxLabel = true;
		combox.selection = DI18n.T("common.player");
		justInitComboxLabel = false;

		selectTime = LeaderBoardResponse.THIS_WEEK;
		SetFilterEnable(true);
	}
	
	public override void Open()
    {
        // isOpened becomes true only if isDisplayed is already set, and until then SelectFilter
        // ignores combo changes.
        if (isDisplayed)
        {
            isOpened = true;
        }
    }

    public override void Close()
    {
        isOpened = false;
    }
	
	private void SetFilterEnable (bool enable)
	{
		// Disabling the collider blocks clicks on the combo box, which is used for all time, where
		// the filter is fixed to player.
		combox.collider.enabled = enable;
		arrow.enabled = enable;
		selectBg.enabled = enable;
	}
}
