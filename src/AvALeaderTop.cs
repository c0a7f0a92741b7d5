/*
 * Sets up the AvA leaderboard header: two navigation tabs with localized titles and tab sprites,
 * plus localized column labels. Selecting a tab, or calling OpenPageAt or OpenCurrentPage, clamps
 * the index and raises changeCurrentIndex before the navigation switches. It then opens the page
 * and records it as current.
 */
using System;
using System.Collections;
using PrivetorUtilities;
using UnityEngine;

public class AvALeaderTop : DialogContent
{
    public ButtonsListNavigation Navigation;
    public TableView tableView;

	public AvALeaderboardListItem itemTemplate;
	
	public UILabel LABEL_LEADERBOARD_TITLE;
	
	
	public TableViewItemMore LeaderBoardListItemMoreTemplate;

	
	public UILabel LABEL_LEADERBOARD_RANK;
	public UILabel LABEL_LEADERBOARD_FLAG;
	public UILabel LABEL_LEADERBOARD_ALLIANCE_NAME;
	public UILabel LABEL_LEADERBOARD_SCORE;
	public UILabel LABEL_LEADERBOARD_TIMES;
	public LoadTexture themeBg;
	/// <summary>
	/// -1 until a page is opened. OpenCurrentPage then opens page 0, because OpenPageAt raises
	/// negative indices to 0.
	/// </summary>
	private int currentIndex = -1;

    /// <summary>
    /// Listeners get the clamped index and whether a loading screen should show.
    /// </summary>
    public delegate void ChangeCurrentIndex(int index, bool showLoadingScreen);

    public event ChangeCurrentIndex changeCurrentIndex;
	
    public override void Awake()
    {
        // Setup runs only in play mode, so Awake calls outside play mode add no tabs and hook no
        // handler.
        if (Application.isPlaying)
        {
            base.Awake();
			themeBg.spriteName = "ava_reward";

			LABEL_LEADERBOARD_TITLE.text = DI18n.T("ava.leaderboard.title");

            Navigation.ButtonSelected += OnNavigationButtonSelected;
			ArrayList definedListTitles = new ArrayList();
			Navigation.Width = 500;
			Navigation.BG_OFFSET = 80;

			definedListTitles.Add(DI18n.T("ava.leaderboard.record.name"));
			definedListTitles.Add(DI18n.T("ava.leaderboard.count.name"));


			// One page per title, named by its index as text.
			for (int pageIdx = 0; pageIdx < 2; pageIdx++)
			{
				Navigation.AddPageAt(pageIdx, pageIdx.ToString(), definedListTitles[pageIdx].ToString(), null);
			}
			var labels = Navigation.GetComponentsInChildren<UILabel>();
			for (int i = 0; i < labels.Length; i++)
			{
				// Applies to every label under the navigation, including the tab titles just
				// added.
				labels [i].gameObject.transform.localScale = new Vector3 (25, 25, 1);
			}
			Navigation.transform.localPosition = new Vector3 (-8, Navigation.transform.localPosition.y, Navigation.transform.localPosition.z);

			Navigation.GetButtonAt(1).transform.Find("Checkmark").rotation = Quaternion.identity;
			Navigation.GetButtonAt(0).transform.Find("Checkmark").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_touch";
			Navigation.GetButtonAt(1).transform.Find("Checkmark").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_touch";

			Navigation.GetButtonAt(0).transform.Find("InactiveBG").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_normal";
			Navigation.GetButtonAt(1).transform.Find("InactiveBG").GetComponent<UISlicedSprite>().spriteName = "avaflag_fenye_normal";
		}
    }
   
    void Start()
    {
        base.Start();
		LABEL_LEADERBOARD_RANK.text = DI18n.T("common.ranking");
		LABEL_LEADERBOARD_FLAG.text = DI18n.T("common.banner");
		LABEL_LEADERBOARD_ALLIANCE_NAME.text = DI18n.T("common.alliancename");
		LABEL_LEADERBOARD_SCORE.text =  DI18n.T("dialogs.tab.realms");
		LABEL_LEADERBOARD_TIMES.text = DI18n.T("ava.leaderboard.times");
    }

    void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
    {
        OpenPageAt(args.SelectedButtonIndex);
    }

    public void OpenCurrentPage()
    {
        OpenPageAt(currentIndex);
    }

    /// <summary>
    /// A negative index becomes 0; no upper bound is checked here. The event fires before the
    /// navigation opens the page, and currentIndex is updated last.
    /// </summary>
    public void OpenPageAt(int index, object data=null, bool showLoadingScreen = true)
    {
        index = index < 0 ? 0 : index;

        // Null when nobody has subscribed, so the event is raised only when it has listeners.
        if (changeCurrentIndex != null)
        {
            changeCurrentIndex(index, showLoadingScreen);
        }

        Navigation.OpenPageAt(index, data);

        currentIndex = index;
    }
}
