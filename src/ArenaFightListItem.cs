/*
 * Shows one arena opponent row with rank, name, optional alliance, level, team power and rank
 * icon. UpdateContent keeps the shown competitor in vo, and the battle click handler later sends
 * that competitor's rank through clickBattleHandler.
 */
using PrivetorUtilities;
using UnityEngine;

public class ArenaFightListItem : DListItem
{
    public ClickBattleHandler clickBattleHandler;
    public UILabel rankDescription;
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel allianceLabel;
    public UILabel levelLabel;
    public UILabel powerLabel;
    public UISprite rankIcon;
    public UIImageButton battleButton;
    public ArenaProxy.ArenaCompetitor vo;

    protected override void Awake()
    {
        this.rankDescription.text = DI18n.T("common.ranking");
    }

    public void UpdateContent(ArenaProxy.ArenaCompetitor data)
    {
        this.vo = data;
        // Concatenating string.Empty turns the numeric rank into text.
        this.rankLabel.text = data.rank + string.Empty;
        this.nameLabel.text = data.player_name;
        // With an alliance, the name moves up to y -27.19 to make room for the alliance label.
        // Without one, it sits lower at -46.45 and the alliance label is hidden.
        if (data.alliance_name != null)
        {
            this.nameLabel.transform.localPosition = new Vector3(this.nameLabel.transform.localPosition.x, -27.19f, this.nameLabel.transform.localPosition.z);
            this.allianceLabel.text = "(" + data.alliance_name + ")";
            this.allianceLabel.gameObject.SetActive(true);
        }
        else
        {
            this.allianceLabel.gameObject.SetActive(false);
            this.nameLabel.transform.localPosition = new Vector3(this.nameLabel.transform.localPosition.x, -46.45f, this.nameLabel.transform.localPosition.z);
        }
        this.levelLabel.text = DI18n.T("common.level-abbreviation") + data.level + string.Empty;
        this.powerLabel.text = DI18n.T("dialogs.arena.rank.teampower") + ": " + data.power + string.Empty;
        ArenaConstants.SetRank(this.rankIcon, data.arena_title, null, default(Vector3));
    }

    private void ClickBattleButtonHandler()
    {
        // Uses the rank from the last UpdateContent call; ArenaFightList assigns
        // clickBattleHandler right after UpdateContent.
        this.clickBattleHandler(this.vo.rank);
    }

    public static string TypeName = "ArenaFightListItem";
    public override string Type
    {
        get { return TypeName; }
    }
    public delegate void ClickBattleHandler(int rank);
}
