/*
 * Shows the round-by-round detail of a battle. On creation it hooks the go-to-top and
 * drag-finished events and fetches DragonSkillProxy. SetReport then works out which side is the
 * local player and fills both info headers with win flags. It builds one context per non-null
 * round and wires the table's row count, item and height callbacks to that list. On close it
 * unhooks the events and sends MOREDETAIL_CLOSED. Rows are reused from the table's pool, and
 * folding any row reloads the whole table.
 */
using System;
using System.Collections.Generic;

public class ReportRoundDetailsDialogMediator : DialogMediator<ReportRoundDetailsDialog>
{
    public const string NAME = "reportRoundDetailesDialog";

    MoreDetailReportVO detail_report;
    DragonSkillProxy dragon_skill_proxy;
    List<ReportRound.Context> rounds;
    public ReportRoundDetailsDialogMediator() : base(NAME, "battlereportrounddetailsDialog") {


    }
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        DialogContentComponent.gotoTopHandler += HandleGotoTopHandler;
        DialogContentComponent.tableView.onTableViewDragFinished += HandleDragFinished;
        // The proxy must be set before SetReport runs, because each round context captures it.
        dragon_skill_proxy = ApplicationFacade.Instance.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
        var report = request.Data as MoreDetailReportVO;
        SetReport(report);
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        DialogContentComponent.gotoTopHandler -= HandleGotoTopHandler;
        DialogContentComponent.tableView.onTableViewDragFinished -= HandleDragFinished;
        SendNotification("MOREDETAIL_CLOSED", null);
    }

    public void SetReport(MoreDetailReportVO report)
    {
        detail_report = report;
        // The empty placeholder is shown by default and hidden only when real rounds exist.
        DialogContentComponent.emptyBattle.gameObject.SetActive(true);

        string role = "unknown";
        MoreDetailReportVO.InfoVO selfInfo, enemyInfo;

        // If the attacker is not the local player, the local player is treated as the defender.
        // For example, with attacker.player_id 5 and a local id of 7, role is "defender" and
        // selfInfo is report.defender.
        if(report.attacker.player_id == PlayerProxy.Instance.PlayerVO.id){
            role = "attacker";
            selfInfo = report.attacker;
            enemyInfo = report.defender;
        }else{
            role = "defender";
            selfInfo = report.defender;
            enemyInfo = report.attacker;
        }

        // For example, with winner "attacker" and role "defender", the self header gets false and
        // the enemy header gets true.
        bool winByMyself = report.winner == role;
        DialogContentComponent.selfInfo.SetData(winByMyself, selfInfo.name, selfInfo.x, selfInfo.y, true);
        DialogContentComponent.enemyInfo.SetData(!winByMyself, enemyInfo.name, enemyInfo.x, enemyInfo.y, false);

        if (report.rounds != null)
        {
            var count = report.rounds.Count;
            // A single round numbered 0 counts as empty, just like no rounds at all. In that case
            // the placeholder stays and the table callbacks are not set.
            bool emptyRound = count == 0 ||
                              (count == 1 && report.rounds[0].round == 0);
            if (!emptyRound)
            {
                DialogContentComponent.emptyBattle.gameObject.SetActive(false);
                rounds = new List<ReportRound.Context>();
                for (int i = 0; i < report.rounds.Count; i++)
                {
                    // SetRound skips null rounds, so rounds.Count can be smaller than
                    // report.rounds.Count.
                    SetRound(report.rounds[i], role);
                }

                DialogContentComponent.tableView.numOfRows = GetNumOfRounds;
                DialogContentComponent.tableView.itemForRowAtIndexPath = GetRound;
                DialogContentComponent.tableView.heightForRowAtIndexPath = GetRoundContentHeight;
                DialogContentComponent.tableView.ReloadData();
            }
        }
    }

    /// <summary>
    /// Requires the rounds list that SetReport creates just before its loop.
    /// </summary>
    public ReportRound.Context SetRound(MoreDetailReportVO.RoundVO round,string role)
    {
        if (round != null)
        {
            var context = new ReportRound.Context
            {
                report = detail_report,
                round = round,
                role = role,
                skill_proxy = dragon_skill_proxy
            };

            rounds.Add(context);
            return context;
        }

        return null;
    }

    ListItem GetRound(TableView tableView, int index)
    {
        // A pooled item is reused when one is available. FoldHandler is attached only to newly
        // created items, so reused items do not get it twice.
        var round = tableView.DequeueReusableItem(ReportRound.TypeName) as ReportRound;
        if (round == null)
        {
            round = tableView.CreatNewItem(DialogContentComponent.RoundItem_T) as ReportRound;
            round.FoldHandler += HandleItemFoldHandler;
        }

        // An index out of range returns the item without giving it new round data.
        if (index >= 0 && index < rounds.Count)
        {
            round.SetRound(rounds[index]);
        }

        return round;
    }

    int GetNumOfRounds(TableView tableView)
    {
        return rounds != null ? rounds.Count : 0;
    }

    float GetRoundContentHeight(TableView tableView, int index)
    {
        if (index >= 0 && index < GetNumOfRounds(tableView))
        {
            // Each row gets 12 units of padding on top of the context size; a size of 100 gives
            // 112.
            return rounds[index].size + 12f;
        }

        return 0f;
    }

    void HandleGotoTopHandler(object sender, EventArgs e) {
        // The jump happens only when the vertical momentum is not positive. The spring is disabled
        // before focusing index 0.
        if (DialogContentComponent.tableView.dragPanel.currentMomentum.y <= 0)
        {
            DialogContentComponent.tableView.dragPanel.DisableSpring();
            DialogContentComponent.tableView.Focus(0, 0.2f, false);
        }
    }

    void HandleItemFoldHandler(object sender, EventArgs e)
    {
        // Reloading asks the callbacks again for the row count, items and heights.
        DialogContentComponent.tableView.ReloadData();
    }

    void HandleDragFinished()
    {
        // The go-to-top button is hidden at a scroll y of 0 or less and shown otherwise.
        if (DialogContentComponent.tableView.ScrollPosition().y <= 0)
        {
            DialogContentComponent.gotoTop.gameObject.SetActive(false);
        }
        else {
            DialogContentComponent.gotoTop.gameObject.SetActive(true);
        }
    }

}
