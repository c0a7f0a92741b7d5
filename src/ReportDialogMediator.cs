/*
 * Mediates the battle report dialog. On creation it wires the report view's events, hides the
 * footer and makes the back button close the current dialog. It then chooses what to show from the
 * type of the request data. A Hashtable is passed to SetData and marks an unread message as read.
 * A BattleReportVO or an ArenaReportVO is handed to the view directly. Link buttons in the report
 * and its sub-views send a map notification with coordinates and close every dialog. The
 * more-detail notifications either open the round-detail dialog, show a confirmation, or reset the
 * view's download and detail-button state.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class ReportDialogMediator : DialogMediator<ReportDialog>
{
    public const string NAME = "reportDialog";
    public ReportDialogMediator() : base(NAME, "battlereportDialog")
    {
    }
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        InitListeners();
        DialogContentComponent.reportView.FootBar.gameObject.SetActive(false);
        var dialog = Dialog as MainDialog;
        dialog.HasGoBackButton = true;
        // Existing go-back handlers are cleared first, so only the lambda added below runs when
        // back is pressed.
        dialog.ClearGoBackHandlers();
        dialog.GoBack += (object sender, EventArgs e) =>
        {
            var dialog_proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            dialog_proxy.CloseCurrentDialog();
        };


        // The Hashtable form is tried first; the two report types are checked only when the data
        // is not a Hashtable.
        var data = request.Data as System.Collections.Hashtable;
        if (data != null)
        {
            DialogContentComponent.SetData(data);

            DialogContentComponent.reportView.CheckDropItem(false);
            if (data.ContainsKey("currentMessageVo"))
            {
                var messageVO = data["currentMessageVo"] as MessageVO;
                // A read_at of 0 counts as unread. It is stamped with the current server time and
                // sent as a one-element array, so a message that is already read is not sent
                // again.
                if (messageVO != null && messageVO.read_at == 0)
                {
                    messageVO.read_at = ApplicationVO.CurrentServerTime;
                    MessageProxy.instance.BulkUpdateMessages(new MessageVO[] { messageVO });
                }
            }
        }
        else
        {
            var battleReport = request.Data as BattleReportVO;
            if (battleReport != null)
            {
                DialogContentComponent.reportView.SetBattleReport(request.Data as BattleReportVO);
            }
            else {
                // If the data matches none of the three types, nothing is passed to the view.
                var arenaReport = request.Data as ArenaProxy.ArenaReportVO;
                if(arenaReport != null){
                    DialogContentComponent.reportView.SetArenaReport(arenaReport);
                }
            }
        }
    }

    void InitListeners()
    {
        // The spy and army handlers attach link and general-detail handlers to sub-views only when
        // the report view raises these events, and only to sub-views that are not null.
        DialogContentComponent.reportView.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
        DialogContentComponent.reportView.ReportSpyrHandler += HandleReportSpy;
        DialogContentComponent.reportView.ReportArmyHandler += HandleReportArmy;
        // This delegate is assigned with = rather than +=, so it replaces any earlier one; it
        // forwards the report id and stamp to MessageProxy.
        DialogContentComponent.reportView.MoreDetaiClickHandler = (int id, int stamp) =>
        {
            var messageProxy = MessageProxy.GetInstance();
            messageProxy.LoadMoreDetailReport(id, stamp);
        };
    }

    void HandleJumpMessageButtonClickedHandler(object sender, ListItem.ItemEventArgs e) {
        var temE = e;
        // The event body must be a UIButtonLink; its x and y are sent under the keys "x" and "y"
        // with the mapcommand notification.
        var body = temE.body as UIButtonLink;
        Dictionary<string, int> data = new Dictionary<string, int>();
        data.Add("x", body.x);
        data.Add("y", body.y);
        SendNotification("mapcommand", data);
        // Every dialog is closed, not just this one, after the notification is sent.
        DialogsProxy.CloseAllDialogs();
    }

    void HandleReportSpy(object sender, EventArgs e)
    {
        if (DialogContentComponent.reportView.reportSpy != null)
        {
            DialogContentComponent.reportView.reportSpy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
        }
    }

    void HandleReportArmy(object sender, EventArgs e)
    {
        if (DialogContentComponent.reportView.attackerArmy != null)
        {
            DialogContentComponent.reportView.attackerArmy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
            DialogContentComponent.reportView.attackerArmy.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
        }
        if (DialogContentComponent.reportView.defenderArmy != null)
        {
            DialogContentComponent.reportView.defenderArmy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
            DialogContentComponent.reportView.defenderArmy.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
        }

        // The world boss army gets only the general-detail handler, with no link handler.
        if (DialogContentComponent.reportView.worldBossArmy != null)
        {
            DialogContentComponent.reportView.worldBossArmy.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
        }
    }

    void HandleGeneralDetailClickHandler(object sender, ListItem.ItemEventArgs e)
    {
        var dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        // The clicked item's body is cast to GeneralVO, so a body of any other type opens the
        // dialog with a null general.
        dialogProxy.OpenDialog("GNEERAL_DETAIL",
                                new GeneralDetail.OpenRequest { general = e.body as GeneralVO },
                                false);
    }

    public override IList<string> ListNotificationInterests()
    {
        // The base list is extended rather than replaced, so the base class's notifications still
        // arrive.
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("MESSAGE_MOREDETAIL_DOWNLOAD");
        notificationList.Add("MOREDETAIL_CLOSED");
        notificationList.Add("MOREDETAIL_FAILED");
        return notificationList;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        // The base class handles each notification first; the cases below add this dialog's own
        // handling.
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "MESSAGE_MOREDETAIL_DOWNLOAD":
                {
                    // Any body that is not a MoreDetailReportVO, null included, is treated as
                    // having no detail and shows a localized confirmation instead.
                    var detail_report = notification.Body as MoreDetailReportVO;
                    if (detail_report != null)
                    {
                        var dialog_proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                        dialog_proxy.OpenDialog("battlereportrounddetailsDialog",
                                            detail_report,
                                            false);
                    }
                    else
                    {
                        var tips = new ConfirmationVO( PrivetorUtilities.DI18n.T("battlereport.nodetail"),
                                                       string.Empty,
                                                       true,
                                                       (uint)TableConst.CONSTStringTable.GoHome.ShortDescription.CONFIRM_BUTTON_TEXT,
                                                       string.Empty,
                                                       null,
                                                       null);

                        SendNotification("showConfirmation", tips);
                    }

                    break;
                }

            case "MOREDETAIL_FAILED":
                {
                    // A failed download resets the view's download field to 0.
                    DialogContentComponent.reportView.download = 0;
                    break;
                }

            case "MOREDETAIL_CLOSED":
                {
                    // ReportRoundDetailsDialogMediator sends MOREDETAIL_CLOSED when it closes, and
                    // that re-enables the detail button here.
                    DialogContentComponent.reportView.battleHead.btnDetail.isEnabled = true;
                    break;
                }

            default:
                {
                    break;
                }
        }
    }
}
