/*
 * Tabbed arena ranking page. In play mode, Awake registers a ranking tab and a reward tab, each
 * showing its own sub-page object. Open asks ArenaProxy for the rank list. A click on the rank tab
 * invokes updateSubRank when it is set; the reward click does nothing.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class ArenaRankPage : SwapPanel, IUIPage
{
    #region Events
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    #endregion
    public const string SUBRANK_PAGE_ID = "subrankpageid";
    public const string SUBREWARD_PAGE_ID = "subrewardpageid";

    #region Outlet
    //TabBar
    public TabPanel tabpanel;

    public ArenaSubRankPage subRankPage;
    public ArenaSubRewardPage subRewardPage;
    #endregion

    #region delegates and events
    public delegate void UpdateSubRank();
    public UpdateSubRank updateSubRank;
    #endregion

    /// <summary>
    /// Awake this instance.
    /// </summary>
    override public void Awake()
    {
        // In the editor outside play mode, Awake returns early, so tabs are only added while the
        // game runs.
        if (!Application.isPlaying)
        {
            return;
        }

        // The two tabs are added at indices 0 and 1 under the page id constants declared above.
        tabpanel.AddPageAt(0, SUBRANK_PAGE_ID, DI18n.T("common.ranking"), subRankPage.gameObject);
        tabpanel.AddPageAt(1, SUBREWARD_PAGE_ID, DI18n.T("dialogs.flappydragon.reward"), subRewardPage.gameObject);
    }

    void OnClickRank()
    { 
        if (updateSubRank != null)
        {
            updateSubRank();
        }
    }

    void OnClickReward()
    { 
        return;
    }

    #region IUIPage implementation
    public void Open()
    {
        ArenaProxy.Instance.RequestRankList();
    }

    public void Close()
    {

    }

    public object Data{
    get{ return m_Data; }
        set{ m_Data = value; } 
    }

    private object m_Data;
    #endregion
}
