/*
 * Shows one battle report in a dialog. On creation it wires the report view's events, hides the
 * footer bar, adds a back button that closes the current dialog, and fills the view from the
 * BattleReportVO in the request data. Link buttons in the report, in the spy section and in both
 * army sections all go to one handler, which sends the map coordinates with "AvAcommand" and
 * closes the dialogs. Clicking a general opens a general-detail dialog, and round-detail
 * notifications open a detail dialog or a notice.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class AvAReportDialogMediator : DialogMediator<AvAReportDialog>
{
	public const string NAME = "AvA_BattleReportDialog";

    public AvAReportDialogMediator()
        : base(NAME, "AVA_BattlereportDialog")
	{
	}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        InitListeners();

        //保存按钮
        DialogContentComponent.reportView.FootBar.gameObject.SetActive(false);

        //添加返回按钮
        MainDialog mainDialog = Dialog as MainDialog;
        // Existing go-back handlers are cleared before this one is added, so back runs only the
        // close added here.
        mainDialog.HasGoBackButton = true;
        mainDialog.ClearGoBackHandlers();
        mainDialog.GoBack += (sender, e) =>
        {
            DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            dialogsProxy.CloseCurrentDialog();
        };

        BattleReportVO vo = request.Data as BattleReportVO;
        if (vo != null)
        {
            // The player's side is found by comparing the attacker's AvA alliance id with the
            // player's own. The winner field names a side: for example, with the player in
            // alliance 7, attacker alliance 7 and winner "defender", isAttacker is true and
            // isWiner is false.
            int allianceid = AvAProxy.Instance.BattleDelegate.PlayerPlayer.ava_alliance_id;
            bool isAttacker = vo.attacker.ava_alliance_id == allianceid;
            bool isWiner = vo.winner == "attacker" && isAttacker || vo.winner == "defender" && !isAttacker;
            DialogContentComponent.SetData(vo, isWiner, isAttacker);
        }
    }

    private void InitListeners()
    {
        DialogContentComponent.reportView.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
        DialogContentComponent.reportView.ReportSpyrHandler += HandleReportSpy;
        DialogContentComponent.reportView.ReportArmyHandler += HandleReportArmy;
    }

    private void HandleJumpMessageButtonClickedHandler(object sender, ListItem.ItemEventArgs e)
    {
        ListItem.ItemEventArgs item = e;
        // The event body is read as a UIButtonLink. Its x and y go out under the keys "x" and "y",
        // and then all dialogs are closed.
        UIButtonLink link = item.body as UIButtonLink;
        Dictionary<string, int> posDict = new Dictionary<string, int>();
        posDict.Add("x", link.x);
        posDict.Add("y", link.y);
        SendNotification("AvAcommand", posDict);
        this.DialogsProxy.CloseAllDialogs();
    }

    private void HandleReportSpy(object sender, System.EventArgs e)
    {
        // The spy and army subviews are hooked only when the report view raises these events, and
        // only if they exist at that moment.
        if (DialogContentComponent.reportView.reportSpy != null)
        {
            DialogContentComponent.reportView.reportSpy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
        }
    }
    private void HandleReportArmy(object sender, System.EventArgs e)
    {
        if (DialogContentComponent.reportView.attackerArmy != null)
        {
            DialogContentComponent.reportView.attackerArmy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
            // Both army sections share the same link handler and the same general-detail handler.
            DialogContentComponent.reportView.attackerArmy.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
        }

        if (DialogContentComponent.reportView.defenderArmy != null)
        {
            DialogContentComponent.reportView.defenderArmy.LinkButtonCLicked += HandleJumpMessageButtonClickedHandler;
            DialogContentComponent.reportView.defenderArmy.GeneralDetailClickHandler += HandleGeneralDetailClickHandler;
        }
    }

    private void HandleGeneralDetailClickHandler(object sender, ListItem.ItemEventArgs e)
    {
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        // The clicked general comes from the event body and is passed into the detail dialog's
        // open request.
        dialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest() { general = e.body as GeneralVO });
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();

        return notifications;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case "MESSAGE_MOREDETAIL_DOWNLOAD":
            {
                // A detail body opens the round-detail dialog. A null or non-matching body shows a
                // "no detail" notice instead.
                MoreDetailReportVO moreDetailVO = notification.Body as MoreDetailReportVO;
                if (moreDetailVO != null)
                {
                    DialogsProxy dialogProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                    dialogProxy.OpenDialog("battlereportrounddetailsDialog", moreDetailVO);
                }
                else
                {
                    ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("battlereport.nodetail"),
                        string.Empty, true, 2u, string.Empty);
                    this.SendNotification("showConfirmation", confirmationVO);
                }
            }
            break;

            case "MOREDETAIL_FAILED":
            {
                //不做处理
            }
            break;

            case "MOREDETAIL_CLOSED":
            {
                // The detail button is enabled again when the round-detail dialog reports that it
                // has closed.
                DialogContentComponent.reportView.battleHead.btnDetail.isEnabled = true;
            }
            break;
        }
    }
}
