/*
 * Drives the AvA overview dialog with three pages: alliance list, tile list with filters, and
 * player score ranking. Navigation buttons call OpenPageAt, which tells changeCurrentIndex
 * listeners and then shows one table and its header. Changing either filter popup asks AvAProxy
 * for tile info and forces the tile page. Start fills the popups and the static option strings
 * with localized text.
 */
using System;
using System.Collections;
using UnityEngine;

using PureMVC.Interfaces;

public class AvAOverviewDialog : MonoBehaviour
{
	public ButtonsListNavigation Navigation;
	public TableView tableView = null;
	public TableView tableView2 = null;
    public TableView tableView3 = null;
    public AvAOverviewListItemAlliance itemTemplate = null;
    public AvAOverviewListItemTile itemTemplate2 = null;
    public AvAOverviewListItemPlayerRank itemTemplate3 = null;

	public TableViewItemMore LeaderBoardListItemMoreTemplate;

    public GameObject tileFilters = null;

    public GameObject playerRankHeader = null;

    public UIPopupList cbxTile = null;
    public UIPopupList cbxAlliance = null;

	public UILabel PlayerRank = null;
    public UILabel PlayerScore = null;

    public UILabel ListNumber = null;
    public UILabel ListName = null;
    public UILabel ListScore = null;
    public UILabel ListBanner = null;
    public UILabel TitleTile = null;
    public UILabel TitleAlliance = null;

    /// <summary>
    /// Static option labels shared by all instances. Start replaces them with localized text, so
    /// these English values last only until then.
    /// </summary>
    public static string TILE_OPT_ALL = "All";
    public static string TILE_OPT_WONDER = "Wonder";
    public static string TILE_OPT_ATTACK = "Attack";
    public static string TILE_OPT_DEFENSE = "Defense";
    public static string TILE_OPT_LIFE = "Life";
    public static string TILE_OPT_SPEED = "Speed";

    public static string ALLIANCE_OPT_ALL = "all";
    public static string ALLIANCE_OPT_MY_ALLIANCE = "My Alliance";
    public static string ALLIANCE_OPT_ENEMY_ALLIANCE = "Enemy Alliance";
    public static string ALLIANCE_OPT_MY_OWN = "My Own";
    public static string ALLIANCE_OPT_NONE = "None";
    /// <summary>
    /// Listeners receive the page index and whether to update even when it hasn't changed.
    /// OpenPageAt passes false and forceUpdateTileView passes true.
    /// </summary>
    public delegate void ChangeCurrentIndex(int index, bool updateAnyway);
    public event ChangeCurrentIndex changeCurrentIndex;// provided to the PageNavigation component.

    /// <summary>
    /// Stays -1 until a page opens. OpenCurrentPage passes it to OpenPageAt, which turns it into
    /// page 0.
    /// </summary>
    private int currentIndex = -1;
    

    public void OnTileOptChange()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // Requests tile info for both current popup selections, then switches to the tile page.
        proxy.GetOverviewTileInfo(this.cbxTile.selection,this.cbxAlliance.selection);

        forceUpdateTileView();
    }

    public void OnAllianceOptChange()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        proxy.GetOverviewTileInfo(this.cbxTile.selection, this.cbxAlliance.selection);

        forceUpdateTileView();
    }

    void Awake()
    {
		// Navigation is set up only in play mode, but the header labels below are set either way.
		if (Application.isPlaying) {
			this.Navigation.ButtonSelected += new EventHandler<ButtonsListNavigation.EventArgs> (OnNavigationButtonSelected);

			ArrayList arrayList = new ArrayList ();

			this.Navigation.Width = 612;
			arrayList.Add (PrivetorUtilities.DI18n.T("common.alliance"));
			arrayList.Add (PrivetorUtilities.DI18n.T("common.tile"));
			arrayList.Add(PrivetorUtilities.DI18n.T("common.score"));

			for (int i = 0; i < arrayList.Count; i++) {
				// Page ids are the index as a string, in the order alliance, tile, score.
				this.Navigation.AddPageAt (i, i.ToString (), arrayList [i].ToString (), null);
			}

			UILabel[] label = this.Navigation.GetComponentsInChildren<UILabel> ();

			for (int i = 0; i < label.Length; i++) {

				// Every label under the navigation is scaled to 25.
				label [i].gameObject.transform.localScale = new Vector3 (25, 25, 1);
			}
		}

        ListNumber.text = PrivetorUtilities.DI18n.T("common.ranking");
        ListName.text = PrivetorUtilities.DI18n.T("common.name");
        ListScore.text =PrivetorUtilities.DI18n.T("common.score");
        ListBanner.text = PrivetorUtilities.DI18n.T("common.banner");
        TitleTile.text = PrivetorUtilities.DI18n.T("common.tile");
        TitleAlliance.text = PrivetorUtilities.DI18n.T("common.alliance");
    }

    //初始化,因为阿拉伯语取值，必须在遇到相关语言，在重新初始化

    void Start()
    {
        // The popup items are rebuilt from localized text. Their order (attack, life, defense)
        // differs from the field order below, but each field gets its matching key.
        cbxTile.items.Clear();
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("common.all"));
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("ava.map.wonder.name"));
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("ava.map.attacktile.name"));
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("ava.map.lifetile.name"));
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("ava.map.defensetile.name"));
        cbxTile.items.Add(PrivetorUtilities.DI18n.T("ava.map.speedtile.name"));
        

        cbxAlliance.items.Clear();
        cbxAlliance.items.Add(PrivetorUtilities.DI18n.T("common.all"));
        cbxAlliance.items.Add(PrivetorUtilities.DI18n.T("common.enemy"));
        cbxAlliance.items.Add(PrivetorUtilities.DI18n.T("common.alliance"));
        cbxAlliance.items.Add(PrivetorUtilities.DI18n.T("common.mine"));
        cbxAlliance.items.Add(PrivetorUtilities.DI18n.T("common.none"));


        // The static fields now hold the same localized strings as the popup items, so a selection
        // can be compared with them.
        TILE_OPT_ALL = PrivetorUtilities.DI18n.T("common.all");
        TILE_OPT_WONDER = PrivetorUtilities.DI18n.T("ava.map.wonder.name");
        TILE_OPT_ATTACK = PrivetorUtilities.DI18n.T("ava.map.attacktile.name");
        TILE_OPT_DEFENSE = PrivetorUtilities.DI18n.T("ava.map.defensetile.name");
        TILE_OPT_LIFE = PrivetorUtilities.DI18n.T("ava.map.lifetile.name");
        TILE_OPT_SPEED = PrivetorUtilities.DI18n.T("ava.map.speedtile.name");

        ALLIANCE_OPT_ALL = PrivetorUtilities.DI18n.T("common.all");
        ALLIANCE_OPT_MY_ALLIANCE = PrivetorUtilities.DI18n.T("common.alliance");
        ALLIANCE_OPT_ENEMY_ALLIANCE = PrivetorUtilities.DI18n.T("common.enemy");
        ALLIANCE_OPT_MY_OWN = PrivetorUtilities.DI18n.T("common.mine");
        ALLIANCE_OPT_NONE = PrivetorUtilities.DI18n.T("common.none");
    }

	public void OpenCurrentPage()
	{
		this.OpenPageAt(currentIndex, null);
	}
	
	private void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
	{ 
		this.OpenPageAt(args.SelectedButtonIndex, null); 
	}
	
    private void forceUpdateTileView()
    {
        // Makes listeners refresh page 1 even if it is current, then shows the tile table and
        // filters. currentIndex and Navigation are left unchanged.
        this.changeCurrentIndex.Invoke(1, true);
        tableView.gameObject.SetActive(false);
        tableView2.gameObject.SetActive(true);
        tableView3.gameObject.SetActive(false);

        this.tileFilters.SetActive(true);
        this.playerRankHeader.SetActive(false);
    }

	public void OpenPageAt( int index, object data = null )
	{
        // Negative indexes, including the initial -1, become page 0.
        index = index < 0 ? 0 : index;

		if( this.changeCurrentIndex != null )
		{
			// Listeners are told before Navigation opens the page.
			this.changeCurrentIndex( index, false );
		}

		this.Navigation.OpenPageAt( index, data );

		currentIndex = index;

        // Page 0 is alliances, 1 is tiles with filters, and 2 is player ranking with its header.
        // Any other index changes no visibility.
        if (index == 0)
        { 
			this.tableView.gameObject.SetActive(true);
			tableView2.gameObject.SetActive(false);
            tableView3.gameObject.SetActive(false);

            this.tileFilters.SetActive(false);
            this.playerRankHeader.SetActive(false);
        }
        else if (index == 1)
        { 
			this.tableView.gameObject.SetActive(false);
            tableView2.gameObject.SetActive(true);
            tableView3.gameObject.SetActive(false);

            this.tileFilters.SetActive(true);
            this.playerRankHeader.SetActive(false);
        }
        else if (index == 2)
        {
			this.tableView.gameObject.SetActive(false);
            tableView2.gameObject.SetActive(false);
            tableView3.gameObject.SetActive(true);

            this.tileFilters.SetActive(false);
            this.playerRankHeader.SetActive(true);
        }
	}


    public void UpdatePlayerRankScoreTexts()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // The texts stay as they are until the proxy has a player rank.
        if (proxy.PlayerRank != null)
        {
            this.PlayerRank.text = PrivetorUtilities.DI18n.T("common.ranking")+ ": " + proxy.PlayerRank.m_rank;
            this.PlayerScore.text = PrivetorUtilities.DI18n.T("common.score") + ": " + proxy.PlayerRank.m_score;
        }
    }
}
