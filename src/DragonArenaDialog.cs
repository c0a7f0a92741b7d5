/*
 * Gates entry to a dragon arena dialog and manages its pages. The static Show method checks a
 * feature flag, the player's level and the dragons' levels, then opens either the arena dialog or
 * a requirement dialog. When awake in play mode, the dialog builds three tab pages from prefabs
 * and adds them to a tab panel. EnterArena and LeaveArena switch between the main page and the tab
 * panel and call optional handlers. Opening rescales the background to the screen's aspect ratio,
 * and ChangeBGM plays the arena music.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class DragonArenaDialog : DialogContent, IUIPage
{
    /// <summary>
    /// Built by Show and passed to OpenDialog, carrying the requested status and entry point.
    /// </summary>
    public class DragonArenaOpenPara
    {
        public Status targetStat;
        public string entryPoint;
    }

    public enum Status
    {
        ArenaList,
        BattleList
    }

    /// <summary>
    /// These IDs are used both when Awake adds the pages and when EnterArena opens the fight list
    /// page.
    /// </summary>
    public const string FIGHTLIST_PAGE_ID = "fightlistpageid";
    public const string RANK_PAGE_ID = "rankpageid";
    public const string REWARD_PAGE_ID = "rewardpageid";

    /// <summary>
    /// The player level applies only while the feature flag is on; the dragon level applies to
    /// every call that gets past the player check.
    /// </summary>
    public const int MINUM_PLAYER_LEVEL = 15;
    public const int MINUM_DRAGON_LEVEL = 8;

    /// <summary>
    /// Called by EnterArena when set; if it is null, nothing is called.
    /// </summary>
    public System.Action switchHomeToBackHandler;

    /// <summary>
    /// Called by LeaveArena when set; if it is null, nothing is called.
    /// </summary>
    public System.Action switchBackToHomeHandler;

    [HideInInspector]
    public string entryPoint = "default";

    public DragonArenaMainPage mainPage;

    [HideInInspector]
    public DragonArenaFightListPage fightlistPage;

    [HideInInspector]
    public DragonArenaRankPage rankPage;

    [HideInInspector]
    public DragonArenaRewardPage rewardPage;

    public TabPanel tabPanel;

    public DragonArenaFightListPage fightlistPrefab;

    public DragonArenaRankPage rankPrefab;

    public  DragonArenaRewardPage rewardPrefab;

    [AutoBind]
    public UITexture texBg;

    public GameObject defaultBg;

    public static string ENTRY_DRAGON_KEEP="dragonkeep";

    public static string ENTRY_BOTTOM_BUTTON = "bottom";
    
    public static string ENTRY_FLOAT_BUTTOM = "floatbutton";

    public static string ENTRY_BUILDING = "building";

    public static string ENTRY_BATTLE = "battle";

    public static string ENTRY_ARENA_END = "arenaend";

    public static string ENTRY_DAILY_ACTIVITY = "dailyactivity";

    private static readonly string BGMAssetName = "dragon_pvp_bgm";		

	public override void Open()
	{
        base.Open();
        ResizeBackgroud();
	}

	public override void Close()
	{
        base.Close();
	}

	public override void Awake()
	{
		// Outside play mode Awake returns early, so no pages are instantiated or added.
		if (!Application.isPlaying)
		{
			return;
		}
        fightlistPage = GameObject.Instantiate(fightlistPrefab) as DragonArenaFightListPage;
        rankPage = GameObject.Instantiate(rankPrefab) as DragonArenaRankPage;
        rewardPage = GameObject.Instantiate(rewardPrefab) as DragonArenaRewardPage;

        // Indexes 0 to 2 fix the tab order as fight list, ranking, then reward.
        tabPanel.AddPageAt(0, FIGHTLIST_PAGE_ID, DI18n.T("dialogs.dragonarena.tab.fightlist"), fightlistPage.gameObject);
        tabPanel.AddPageAt(1, RANK_PAGE_ID, DI18n.T("common.ranking"), rankPage.gameObject);
        tabPanel.AddPageAt(2, REWARD_PAGE_ID, DI18n.T("dialogs.dragonarena.tab.reward"), rewardPage.gameObject);

        // Any page opening on the tab panel hides the default background.
        tabPanel.PageOpened += delegate(object sender, UIPageDataContainer.PageOpenedEventArgs e)
        {
            defaultBg.gameObject.SetActive(false);
        };
	}

    public void EnterArena()
    {
        tabPanel.gameObject.SetActive(true);
        tabPanel.OpenPage(FIGHTLIST_PAGE_ID);
        defaultBg.gameObject.SetActive(false);
        mainPage.gameObject.SetActive(false);

        if (switchHomeToBackHandler != null)
        {
            switchHomeToBackHandler();
        }
    }

    public void LeaveArena()
    {
        tabPanel.gameObject.SetActive(false);
        mainPage.gameObject.SetActive(true);

        if (switchBackToHomeHandler != null)
        {
            switchBackToHomeHandler();
        }
    }

	public static void Show(string entryPoint, Status targetStatus = Status.ArenaList)
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        List<GreatDragon> dragons = CityProxy.instance.City.Dragons;

        DragonArenaOpenPara para = new DragonArenaOpenPara();
        para.entryPoint = entryPoint;
        para.targetStat = targetStatus;

        bool isLevelEnough = false;

        //if true, pop pvp levevl requirement dialog first
        //if false, go ahead
        bool needCheckPvpLevelRequirement = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.DRAGON_PVP_ARENA);

        // With the flag off, the player level is never checked and only the dragon check applies.
        if (needCheckPvpLevelRequirement)
        {
            PlayerProxy playerProxy = ApplicationFacade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy;
            if (playerProxy != null && playerProxy.PlayerVO != null && playerProxy.PlayerVO.level >= MINUM_PLAYER_LEVEL)
            {
                isLevelEnough = true;
            }
            else
            {
                // The level value fills a placeholder in the localized message.
                Dictionary<string, object> _dictionary = new Dictionary<string, object>();
                _dictionary["level"] = MINUM_PLAYER_LEVEL;

                ConfirmationVO vo = new ConfirmationVO(
                    DI18n.T("dialogs.dragonarena.levelnoenough", _dictionary),
                    DI18n.T("tos.tos-name.title"),
                    false,
                    ConfirmationVO.CONFIRM_BIT,
                    DI18n.T("common.ok"));
                ApplicationFacade.Instance.PopupConfirmDialog(vo);
                // Returning here skips the dragon check, so only the confirmation popup appears.
                return;
            }
        }
        else
        {
            isLevelEnough = true;
        }

        if (isLevelEnough)
        {
            // The first dragon at level 8 or above opens the arena. For example, with dragons at
            // levels 5 and 9, the dialog opens on the second dragon.
            for (int i = 0; i < dragons.Count; i++)
            {
                if (dragons[i].level >= MINUM_DRAGON_LEVEL)
                {
                    dialogsProxy.OpenDialog("DRAGON_ARENA_DIALOG", para);
                    return;
                }
            }
        }

        // Reached when no dragon qualifies, including when the dragon list is empty.
        dialogsProxy.OpenDialog("DRAGON_ARENA_REQUIREMENT_DIALOG");
	}

    private void ResizeBackgroud()
    {
        // For a 768x1024 screen: 640 * 1024 / 768 ≈ 853.3. The width stays 640, and the height
        // follows the screen's shape.
        float aspectRatio = 640f * (float)Screen.height / (float)Screen.width;
        float bgWidth = aspectRatio;
        texBg.transform.localScale = new Vector3(640f, bgWidth, 1);
        // Dividing by 1136 gives the fraction of the texture shown vertically. In the example
        // above, 853.3 / 1136 ≈ 0.751.
        float bgHeight = bgWidth / 1136f;
        // Rect is a struct, so the copy is changed and then assigned back.
        Rect uvRect = texBg.uvRect;
        uvRect.height = bgHeight;
        texBg.uvRect = uvRect;
    }

    public void ChangeBGM()
    {
        soundProxy.PlayMainBGM(BGMAssetName);
    }

    /// <summary>
    /// The sound proxy is looked up from the facade on every access rather than cached.
    /// </summary>
    private SoundProxy soundProxy
    {
        get
        {
            return ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
        }
    }

}
