/*
 * Fills a tournament ranking panel with the player's own rank, name and gain or loss, plus the
 * alliance's name, rank and gain or loss when the response includes an alliance.
 */
using UnityEngine;
using PrivetorUtilities;

public class TournamentAlliancePower : MonoBehaviour {

    public UILabel rank;
    public UILabel gain;
    public UILabel numberLabel;
    public UILabel contributorsLabel;
    public UILabel gainLabel;
    public UILabel allianceName;
    public TableView tableView;

    public TournamentAlliancePowerListItem self;
    public TournamentAlliancePowerListItem tournamentAlliancePowerListItemTemplate;
    public TableViewItemMore tournamentAlliancePowerListItemMoreTemplate;

    #region UI

    /// <summary>
    /// Marks every child panel as nested in a scroll view and sets the localized column headers
    /// once, before any content arrives.
    /// </summary>
    private void Awake() {
        UIPanel[] panels = this.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < panels.Length; i++) {
            panels[i].NestScrollView = true;
        }

        this.numberLabel.text = DI18n.T("common.number-abbreviation");
        this.gainLabel.text = DI18n.T("common.gain-loss");
        this.contributorsLabel.text = DI18n.T("common.name");
    }

    public void UpdateContent(TournamentResponseVO vo) {
        self.number.text = vo.self.rank;
        self.contributors.text = vo.self.name;
        self.gain.text = vo.self.might_change.ToString();

        // With no alliance in the response, the alliance labels keep whatever text they already
        // held.
        if(vo.self_alliance != null) {
            this.allianceName.text = vo.self_alliance.alliance_name;
            this.rank.text = DI18n.T("common.ranking")+": "+vo.self_alliance.rank;
            this.gain.text = DI18n.T("common.gain-loss") +": "+ vo.self_alliance.might_change;
        }
    }            

    #endregion

}
