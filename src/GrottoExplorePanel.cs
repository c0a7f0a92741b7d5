/*
 * Hosts the relic exploration page and switches between two child views. One is the ready view
 * listing relics to search. The other is the running or finished view of the current exploration.
 * Open reads the status from GrottoProxy. If the status is unknown, it first requests the player's
 * exploration and builds the UI once the reply updates the status. If the request fails, it closes
 * the "allianceGrotto" dialog. The action fields are copied into the child views only when a view
 * is set up, so they must be assigned before Open.
 */
using UnityEngine;
using System;

public class GrottoExplorePanel : MonoBehaviour,IUIPage
{
    public GrottoExploreReady exploreReady;

    public GrottoExploringFinish exploringFinish;

    public UILabel lblTitle;

    public Action<uint> onExploreRelic;
    public Action onDisplayInstruction;

    public Action onShare;
    public Action onGift;
    public Action onManuRefresh;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    private object data;

    /// <summary>
    /// The soul piece quantity and manuRefresh are passed through to the ready view. Passing true
    /// slows the list rebuild so items appear one by one.
    /// </summary>
    public void SetReadyUI (GrottoVO.RelicList relicList,uint quantity, bool manuRefresh = false)
    {
        exploreReady.gameObject.SetActive(true);
        // The handlers are copied by value here, so later changes to this panel's fields do not
        // reach the ready view until this method runs again.
        exploreReady.onExploreRelic = onExploreRelic;
        exploreReady.onRefresh = onManuRefresh;
        exploringFinish.gameObject.SetActive(false);

        // Runs after the view is activated, because SetData starts a coroutine and Unity cannot
        // start one on an inactive GameObject.
        exploreReady.SetData(relicList,quantity,manuRefresh);


        int maxTime = GrottoDataTables.Config.max_explor_times;

        // Shows the remaining searches in red: with max_explor_times 5 and 2 already explored, the
        // label ends in "3/5".
        lblTitle.text = PrivetorUtilities.DI18n.T("alliancerelic.search.times") + "[ff0000]" +  (maxTime - GrottoProxy.Instance.ExploredTimes) + "/" + maxTime;
       
    }

    public void SetRunningAndFinishUI (GrottoVO.Status status, GrottoVO.MyExplor myExplore,uint quantity)
    {
        exploreReady.gameObject.SetActive(false);
        exploringFinish.gameObject.SetActive(true);
        exploringFinish.SetData(status,myExplore,quantity);
        exploringFinish.onShare = onShare;
        exploringFinish.onGift = onGift;
        lblTitle.text = PrivetorUtilities.DI18n.T("alliancerelic.searching.description");
    }

    void DisplayInstruction( )
    {
        if( onDisplayInstruction != null )
        {
            onDisplayInstruction();
        }
    }

    #region IUIPage
    public object Data
    {
        get { return data; }
        set { data = value; }
    }


    /// <summary>
    /// Every status other than READY, apart from the UNKNOWN case handled in Open, uses the running
    /// and finished view.
    /// </summary>
    void InitUI(GrottoVO.Status status)
    {
        if( status == GrottoVO.Status.READY )
        {
            SetReadyUI(GrottoProxy.Instance.RelicList, GrottoProxy.Instance.SoulPieceQuantity);
        }
        else
        {
            SetRunningAndFinishUI(status, GrottoProxy.Instance.CurExplore, GrottoProxy.Instance.SoulPieceQuantity);
        }
    }

    public void Open()
    {
        GrottoVO.Status status = GrottoProxy.Instance.Status;
        if( status == GrottoVO.Status.UNKNOWN )
        {
            Debuger.LogError( ".............status is unknown");

            // The success callback rebuilds from the status the reply stored in GrottoProxy. The
            // second callback runs when the request fails.
            GrottoProxy.Instance.RequireMyExplore(( obj ) =>
            {
                InitUI(GrottoProxy.Instance.Status);
            }, () =>
            {
               
                var dialogProxy = (DialogsProxy)ApplicationFacade.Instance.RetrieveProxy("dialogs");
                dialogProxy.CloseDialogByID("allianceGrotto");
            }, true, true, false);

        }else
        {
          
           InitUI(status);
        }
    }

    public void Close()
    {
    }
    #endregion
}
