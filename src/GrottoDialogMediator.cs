/*
 * Connects the alliance grotto dialog's three pages (explore, help, exchange) to GrottoProxy and
 * to other dialogs. OnDialogCreated wires each panel's callback fields to handlers here and opens
 * the page the request names. The handlers start proxy requests whose replies either redraw panels
 * or send notifications. HandleNotification turns those notifications, the heartbeat and app
 * reactivation into panel updates, so some flows pass through the facade and come back into this
 * mediator. Panel state is read from GrottoProxy.Instance rather than held here.
 */
using UnityEngine;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class GrottoDialogMediator : DialogMediator<GrottoDialog> {
    public const string NAME = "grottodialog";

    public GrottoDialogMediator()
        : base(NAME, "allianceGrotto")
    {}

    /// <summary>
    /// CurrentPage numbers these pages 1 explore, 2 help and 3 exchange, and the heartbeat and
    /// applicationActive cases depend on that mapping.
    /// </summary>
    GrottoExplorePanel ExplorePanel
    {
        get
        {
            return this.DialogContentComponent.explorePanel;
        }
    }

    GrottoHelpPanel HelpPanel
    {
        get
        {
            return this.DialogContentComponent.helpPanel;
        }
    }

    GrottoExchangePanel ExchangePanel
    {
        get
        {
            return this.DialogContentComponent.exchangePanel;
        }
    }



    /// <summary>
    /// All three pages share OnDisplayInstruction. request.Data must be a GrottoVO.GrottoRequestVO,
    /// and its index picks the page that opens first.
    /// </summary>
    protected override void OnDialogCreated(DialogOpeningRequestVO request) {
        base.OnDialogCreated(request);

        this.ExplorePanel.onExploreRelic = this.OnExploreRelic;
        this.ExplorePanel.onDisplayInstruction = this.OnDisplayInstruction;
        this.ExplorePanel.onShare = this.OnShare;
        this.ExplorePanel.onGift = this.OnGift;
        this.ExplorePanel.onManuRefresh = this.OnManuRefresh;

        this.HelpPanel.onDisplayInstruction = this.OnDisplayInstruction;
        this.HelpPanel.onClickAllHelp = this.OnClickAllHelp;
        this.HelpPanel.onClickOneAllyHelp = this.OnClickOneAllyHelp;

        this.ExchangePanel.onDisplayInstruction = this.OnDisplayInstruction;
        this.ExchangePanel.onExchange = this.OnExchange;

        GrottoVO.GrottoRequestVO view = (GrottoVO.GrottoRequestVO)request.Data;
        this.DialogContentComponent.OpenAt(view.index);
    }

    /// <summary>
    /// Exploring goes ahead only while the used count is below the configured maximum. For example,
    /// with max_explor_times 3 and ExploredTimes 3, the localized no-time message is shown through
    /// showConfirmation. Otherwise the relic id is passed to the reminder panel.
    /// </summary>
    void OnExploreRelic(uint relic)
    {
        if (GrottoProxy.Instance.ExploredTimes >= GrottoDataTables.Config.max_explor_times)
        { 
            string result = PrivetorUtilities.DI18n.T("alliancerelic.search.errormessage_notime");
            ConfirmationVO vo = new ConfirmationVO(result, string.Empty, true, 2U, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
        }
        else
        {
            this.DialogsProxy.OpenDialog("allianceGrottoReminderPanel", relic, false);
        }
    }

    /// <summary>
    /// Fills the introduction text from config, with hours taken as minutes_of_daily_explor divided
    /// by 60, so 180 minutes shows as 3.
    /// </summary>
    void OnDisplayInstruction()
    {
        HelpContentMediator.DescParam param = new HelpContentMediator.DescParam();
        param.key = "alliancerelic.introduce";
        param.param = new Dictionary<string, object>();
        param.param.Add("hours", GrottoDataTables.Config.minutes_of_daily_explor / 60);
        param.param.Add("refresh", GrottoDataTables.Config.refresh_times_for_free);
        param.param.Add("times", GrottoDataTables.Config.max_reward_times_of_ally_help);
        this.DialogsProxy.OpenDialog("helpContentDialog", param, false);
    }

    /// <summary>
    /// The reply carries the total award as an int. The help list, remaining help count, help-all
    /// button and soul piece count are then redrawn from proxy state.
    /// </summary>
    void OnClickAllHelp()
    {
        GrottoProxy.Instance.HelpAll((obj)=>{
            int totalAward = (int)obj;

            // The help-all reply comes back later and can arrive after the dialog is gone, so the
            // dialog is checked before the panel is touched.
            if (!DialogOpened) {
                return;
            }

            this.HelpPanel.RefreshAllGrottoHelpItems(totalAward);
            this.HelpPanel.UpdateHelpedTimes(GrottoProxy.Instance.LeftHelpCount);
            this.HelpPanel.UpdateHelpAllBtnState(GrottoProxy.Instance.AllyExploreList);
            this.HelpPanel.UpdateOwnSoulPieceNum(GrottoProxy.Instance.SoulPieceQuantity);
        }, true, true);
    }

    /// <summary>
    /// Uses the same redraw as OnClickAllHelp, but for a single ally. The reply is a bool saying
    /// whether that help earned an award, and it is passed to the matching list item.
    /// </summary>
    void OnClickOneAllyHelp(long allyId)
    {
        GrottoProxy.Instance.HelpOne(allyId, (obj) =>
        {
            bool getAward = (bool)obj;

            if (!DialogOpened) {
                return;
            }

            this.HelpPanel.RefreshGrottoHelpItemByAllyId(allyId, getAward);
            this.HelpPanel.UpdateHelpedTimes(GrottoProxy.Instance.LeftHelpCount);
            this.HelpPanel.UpdateHelpAllBtnState(GrottoProxy.Instance.AllyExploreList);
            this.HelpPanel.UpdateOwnSoulPieceNum(GrottoProxy.Instance.SoulPieceQuantity);
        }, true, true);
    }

    /// <summary>
    /// type arrives as an int from the panel and is cast back to soul.SoulType. On reply the
    /// exchange page is reopened so its list and owned count are drawn again.
    /// </summary>
    void OnExchange(int type, int quantity) {
        GrottoProxy.Instance.Exchange((soul.SoulType)type, (uint)quantity, (obj)=>{
            this.ExchangePanel.Open();
        }, true, true);
    }

    /// <summary>
    /// Adds the grotto notifications, the heartbeat and application reactivation to the base list,
    /// and each of these has a case below.
    /// </summary>
    public override IList<string> ListNotificationInterests() {
        var result = base.ListNotificationInterests();
        result.Add("grotto_shared_state");
        result.Add("grotto_refresh_reclylist");
        result.Add("grotto_status_changed");
        result.Add("heartBeatCmd");
        result.Add("applicationActive");
        return result;
    }

    public override void HandleNotification(INotification notification) {
        base.HandleNotification(notification);

        #region switch notification
        switch (notification.Name)
        {

            case "grotto_shared_state":

                this.ExplorePanel.exploringFinish.UpdateUIByStatus(GrottoProxy.Instance.Status);
                break;
            // Only the page being shown is updated: page 1 ticks a running exploration and page 2
            // refreshes help timers. When UpdateFollowHeart returns false, the proxy is set to
            // finished and the view is redrawn.
            case "heartBeatCmd":
                int curPage = DialogContentComponent.CurrentPage;
                if (curPage == 1)
                {
                    if (GrottoProxy.Instance.Status == GrottoVO.Status.RUNNING)
                    {
                        bool isFinish = ExplorePanel.exploringFinish.UpdateFollowHeart(); 
                        if (!isFinish)
                        {
                            GrottoProxy.Instance.UpdateStatusToFinish();
                            ExplorePanel.exploringFinish.UpdateUIByStatus(GrottoProxy.Instance.Status);
                        }
                    }

                }
                else if (curPage == 2)
                {
                    this.HelpPanel.RefreshGrottoHelpTime();
                }

                break;
            // RequestFresh's reply sends this notification. It redraws the ready page with true as
            // the last argument, while the READY status case below passes false.
            case "grotto_refresh_reclylist":
                ExplorePanel.SetReadyUI(GrottoProxy.Instance.RelicList, GrottoProxy.Instance.SoulPieceQuantity, true);
                break;
            case "grotto_status_changed":
                // The body is unboxed as an int and then cast to the status enum. READY shows the
                // relic list, and every other status shows the current exploration.
                GrottoVO.Status state = (GrottoVO.Status)(int)notification.Body;
                if (state == GrottoVO.Status.READY)
                {
                    ExplorePanel.SetReadyUI(GrottoProxy.Instance.RelicList, GrottoProxy.Instance.SoulPieceQuantity, false);
                }
                else
                { 
                    ExplorePanel.SetRunningAndFinishUI(state, GrottoProxy.Instance.CurExplore, GrottoProxy.Instance.SoulPieceQuantity);
                }
                break;

            // The proxy's cached data is cleared and the page being shown is reopened so it
            // reloads. A page number outside 1 to 3 leaves the panels as they are.
            case "applicationActive":
                int page = DialogContentComponent.CurrentPage;
                GrottoProxy.Instance.ClearData();
                switch (page)
                {
                    case 1:
                        this.ExplorePanel.Open();
 
                        break;
                    case 2:
                        this.HelpPanel.Open();
                        break;
                    case 3:
                        this.ExchangePanel.Open();
                        break;
                }
                break;
        }
        #endregion
    }

    /// <summary>
    /// The reply broadcasts grotto_shared_state, which this mediator handles itself to redraw the
    /// finished-explore view.
    /// </summary>
    void OnShare()
    {
        GrottoProxy.Instance.ShareExplor(
            (obj) => { 
            ApplicationFacade.Instance.SendNotification("grotto_shared_state");
        }, true, true);
    }

    /// <summary>
    /// The reply is a GrottoVO.ClaimReward. The reward panel opens only from the finish animation's
    /// completion callback.
    /// </summary>
    void OnGift()
    {
        GrottoProxy.Instance.ClaimExploreRes(
            (obj) => {
            GrottoVO.ClaimReward reward = (GrottoVO.ClaimReward)obj;
            this.ExplorePanel.exploringFinish.OpenAnimation(() => { 
                this.DialogsProxy.OpenDialog("allianceGrottoRewardPanel", reward, false);
            });
            
        }, true, true); 
    }

    /// <summary>
    /// When the proxy reports a high unexplored relic, a localized confirmation with cancel and
    /// confirm buttons is shown, and RequestFresh runs only from its confirm callback. Otherwise
    /// RequestFresh runs at once.
    /// </summary>
    void OnManuRefresh() {
        bool isHaveHighRelic = GrottoProxy.Instance.IsHaveHighUnExploredRelic();
        if (isHaveHighRelic)
        {
            ConfirmationVO vo = new ConfirmationVO(
                PrivetorUtilities.DI18n.T("alliancerelic.refresh.tips"),
                string.Empty, true,
                ConfirmationVO.CANCEL_BIT | ConfirmationVO.CONFIRM_BIT,
                PrivetorUtilities.DI18n.T("common.ok"),
                () =>
                {
                    RequestFresh();
                    return;
                }, (ConfirmationVO.CancelCallback)null, false, false,
                string.Empty, null, string.Empty);

            SendNotification("showConfirmation", vo);
        }
        else
        {
            RequestFresh();
        }

    }

    /// <summary>
    /// Picks the refresh method in the order free, ticket, then rubies. For example, freeTimes 0
    /// and RelicTicket 2 give ITEM even when rubies would suffice. If none of the three applies,
    /// requestPaymentList is sent and no refresh is requested.
    /// </summary>
    void RequestFresh() {
        bool isFreeBuy = GrottoProxy.Instance.RelicList.freeTimes != 0;
        bool isHasTicket = GrottoProxy.Instance.RelicTicket > 0;
        bool isEnoughRuby = PlayerProxy.Instance.PlayerVO.rubies >= GrottoDataTables.Config.refresh_rubies;

        relic.RefreshMethod rmethod = relic.RefreshMethod.FREE;
        if (isFreeBuy) {
            rmethod = relic.RefreshMethod.FREE;
        }
        else if (isHasTicket) {
            rmethod = relic.RefreshMethod.ITEM;
        }
        else if (isEnoughRuby) {
            rmethod = relic.RefreshMethod.RUBY;
        }
        if (isFreeBuy || isHasTicket || isEnoughRuby)
        {
            GrottoProxy.Instance.RefreshExploreList(rmethod, (obj) =>
            {
                ApplicationFacade.Instance.SendNotification("grotto_refresh_reclylist");
            }, true, true);
        }
        else
        {
            ApplicationFacade.Instance.SendNotification("requestPaymentList");
        }
    }

}
