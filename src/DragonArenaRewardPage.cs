/*
 * Hosts the arena reward screen as two tabs, one for points rewards and one for rank rewards. Each
 * tab is cloned from a template when the component wakes. SeedData then passes each half of the
 * reward data, with the arena info, to its tab. Open and Close only track an opened flag, and Open
 * raises PageOpen.
 */
using System;
using PrivetorUtilities;

using UnityEngine;

public class DragonArenaRewardPage : SwapPanel, IUIPage
{
    public struct PageID
    {
        public const string POINTS = "points";
        public const string RANK = "rank";
    };

    public TabPanel tabpanel;
    private DragonArenaRewardPointsPage pointsPage;
    private DragonArenaRewardRankPage rankPage;

    public DragonArenaRewardPointsPage PointsPageTemplate;
    public DragonArenaRewardRankPage RankPageTemplate;

    object data;
    bool opened;


    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public override void Awake()
    {
        // Outside play mode no tab instances are created, so the page fields stay null.
        if (!Application.isPlaying) return;
        pointsPage = CreatePage<DragonArenaRewardPointsPage>(PointsPageTemplate, PageID.POINTS, DI18n.T("dialogs.dragonarena.score"));
        rankPage = CreatePage<DragonArenaRewardRankPage>(RankPageTemplate, PageID.RANK, DI18n.T("common.ranking"));
    }

    /// <summary>
    /// The template's whole GameObject is cloned and registered as a tab, and the T component is
    /// fetched from the clone.
    /// </summary>
    private T CreatePage<T>(T pageTemplate, string id, string title) where T : Component
    {
        GameObject pageInstance = Instantiate(pageTemplate.gameObject) as GameObject;
        tabpanel.AddPage(id, title, pageInstance);
        return pageInstance.GetComponent<T>(); ;
    }

    /// <summary>
    /// Awake must have run in play mode first, or the page fields are null.
    /// </summary>
    public void SeedData(DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRewards rewards, DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo)
    {
        pointsPage.SeedData(rewards.point, arenaInfo);
        rankPage.SeedData(rewards.rank, arenaInfo);
    }

    public object Data
    {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// The flag is set before PageOpen is raised, so handlers already see Opened as true.
    /// </summary>
    public void Open()
    {
        opened = true;
        if (PageOpen != null)
            PageOpen(this, EventArgs.Empty);
    }

    /// <summary>
    /// Closing only clears the flag and raises no event.
    /// </summary>
    public void Close()
    {
        opened = false;
    }

    public bool Opened
    {
        get { return opened; }
    }

    public virtual event EventHandler PageOpen;
}
