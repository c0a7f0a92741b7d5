/*
 * Renders one row of the arena battle history. SetData builds view models for the self and enemy
 * sides of a report, then fills the result, the self rank and its change arrow, the enemy's
 * military icon, name and alliance, the time, and a "be attacked" tag. Awake stores the original
 * label positions first, so SetData can center the name when there is no alliance and restore the
 * layout when the row is reused. A click goes to ClickedHandler when it is set.
 */
using UnityEngine;
using PrivetorUtilities;

public class ArenaHistoryItem : ListItem
{
    public UISprite sprResult;
    public UILabel lblResult;

    public UILabel lblRank;
    public UILabel lblRankFlag;
    public UISprite sprRankArrow;
    public UISprite sprMilitary;
    public UILabel lblPlayerName;
    public UILabel lblAllianceName;
    public UILabel lblTime;
    public UILabel lblBeAttacked;

    public System.Action ClickedHandler;
    /// <summary>
    /// Reference positions taken once in Awake; SetData moves the labels, so every reuse of the row
    /// starts from these values.
    /// </summary>
    Vector3 vecOriName, vecOriAlliance; 
    void Awake()
    {
        vecOriName = lblPlayerName.transform.localPosition;
        vecOriAlliance = lblAllianceName.transform.localPosition;
    }

    public override string Type
    {
        get{
            return "ArenaHistoryPage";
        }
    }

    public void SetData(ArenaProxy.ArenaReportVO report)
    {
        ArenaReportArmyVM armySelf = ArenaReportArmyVM.GetSelfArmyVM(report, true);
        ArenaReportArmyVM armyEnemy = ArenaReportArmyVM.GetSelfArmyVM(report, false);

        // The arrow only shows when the rank changed; when it is hidden its sprite is not updated.
        sprRankArrow.gameObject.SetActive(armySelf.curRank != armySelf.preRank);

        // Rank 0 means unranked: moving from 0 to any rank counts as up, and dropping to 0 counts
        // as down. Example: pre 5, cur 3 gives rank_up; pre 3, cur 0 fails the first test because
        // cur is 0 and gives rank_down.
        if ((armySelf.curRank < armySelf.preRank && armySelf.curRank != 0) || armySelf.preRank == 0)
        {
            sprRankArrow.spriteName = "rank_up";
        }
        else if ((armySelf.curRank > armySelf.preRank && armySelf.preRank != 0) || armySelf.curRank == 0)
        {
            sprRankArrow.spriteName = "rank_down";
        }

        sprRankArrow.MakePixelPerfect();

        sprResult.spriteName = report.win ? "report_win_icon" : "report_lose_icon";
        lblResult.text = report.win ? DI18n.T("common.win").ToUpper() : DI18n.T("common.loss").ToUpper();
        lblRank.text = armySelf.curRank + string.Empty;
        lblRankFlag.text = DI18n.T("common.ranking");
        ArenaConstants.SetRank(sprMilitary, armyEnemy.military, null, Vector3.zero);
        lblPlayerName.text = armyEnemy.name;
        
        if (string.IsNullOrEmpty(armyEnemy.alliance_name))
        {
            // With no alliance, the name sits at the midpoint of the two original label positions,
            // centered in the space both labels share.
            lblPlayerName.transform.localPosition = (vecOriName + vecOriAlliance) / 2;
            lblAllianceName.text = string.Empty;
        }
        else
        {
            lblAllianceName.text = "(" + armyEnemy.alliance_name + ")";
            lblPlayerName.transform.localPosition = vecOriName;
            lblAllianceName.transform.localPosition = vecOriAlliance;
        }

        lblTime.text = Utils.FromUnixTime(report.created_at).ToString();
        lblBeAttacked.text = DI18n.T("dialogs.arena.history.beattacked");
        // The tag only shows when the self side was not the attacker.
        lblBeAttacked.gameObject.SetActive(!armySelf.isAttacker);
    }

    public void OnClicked()
    {
        if (ClickedHandler != null)
        {
            ClickedHandler();
        }
    }
}
