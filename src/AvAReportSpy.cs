/*
 * Shows an AvA spy report. SetData fills the top head with the attacker's spy counts, then checks
 * whether the attacker's player_id is the local player. If it is, ShowSpy fills the target header
 * and the detected troop table and resizes the layout and background. Otherwise ShowBeSpy fills
 * the defender head with the defender's spy counts. Start hides the row templates, so only the
 * created clones show.
 */
using UnityEngine;
using PrivetorUtilities;
using System;

public class AvAReportSpy : MonoBehaviour
{
    public UILabel lblTargetTitle;
    public LoadTexture icoTarget; // Icon of target city
    public UILabel lblTargetName;
    public UISprite rankIco;
    public UILabel lblTargetCoord; // Coord of target city
    public UIButton btnTargetCoord;
    public UILabel lblLastLogin;
    public ReportTable detectedTable;
    public UISprite sprBackground;

    // Template
    public GameObject DetectedTitle;
    public GameObject DetectedDetail;
    public GameObject DetectedDetailWithIcon;
    public GameObject dragonDetailTemplate;

    public ReportSpyHead SpyHead;
    public ReportSpyHead SpyDefenderHead;
    public GameObject SpyTableGroup;

    public event EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;

    private void Start()
    {
        DetectedTitle.SetActive(false);
        DetectedDetail.SetActive(false);
        DetectedDetailWithIcon.SetActive(false);
        dragonDetailTemplate.SetActive(false);
    }

    /// <summary>
    /// The sprite name is "ava_" plus the lowercased location name.
    /// </summary>
    private string SpyTargetIcon(BaseReportVO.BattleArmy army)
    {
        return "ava_" + army.location.name.ToLower();
    }

    /// <summary>
    /// A positive player_id shows the army's own name; any other value localizes a key built from
    /// the name as given, without lowercasing.
    /// </summary>
    public static string SpyTargetTitle(BaseReportVO.BattleArmy army)
    {
        if(army.player_id>0)
        {
            return army.name;
        }

        return PrivetorUtilities.DI18n.T("ava.map." + army.name + ".name");
    }

    /// <summary>
    /// Adds one title row, then one row per defender, but only when there are defenders. Levels and
    /// advancement follow the same rules as battle rows. For example, unit_adv 12 gives quality 3
    /// and the label "13".
    /// </summary>
    private void ShowTroopTable(SpyReportVO report)
    {
        if (report.intel.defenders != null && report.intel.defenders.Count > 0)
        {
            var tra = detectedTable.Create(DetectedTitle).transform.Find("title");
            tra.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("dialogs.report.troopsdetected");
			
			GameObject go;
            foreach (var kvp in report.intel.defenders)
            {
                go = detectedTable.Create(DetectedDetail);

                string key = kvp.Key.ToLower();
                go.transform.Find("name").GetComponent<UILabel>().text =
                    PrivetorUtilities.DI18n.T("troops." + key + ".name");
                go.transform.Find("count").GetComponent<UILabel>().text =
                    kvp.Value >= 0 ? Utils.FormattedNumber(kvp.Value) : PrivetorUtilities.DI18n.T("common.unknown");

                if (report.intel.unit_levels!=null && report.intel.unit_levels.ContainsKey(kvp.Key.ToString()))
                {
                    int lv = report.intel.unit_levels[kvp.Key.ToString()];
					go.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
					go.transform.Find("level").GetComponent<UILabel>().text = lv <= 0 ? String.Empty : PrivetorUtilities.DI18n.T("common.level-abbreviation") + lv;
					go.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(lv), 0);                    
                }
                else
                {
                    go.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
                }
                if (report.intel.unit_adv_levels!=null && report.intel.unit_adv_levels.ContainsKey(kvp.Key.ToString()))
                {
                    int unit_adv = report.intel.unit_adv_levels[kvp.Key.ToString()];
                    var tran = go.transform.Find("adv");
                    tran.gameObject.SetActive(true);
                    int quanlityLv = unit_adv / 5 + 1;
                    tran.Find("troop_adv").GetComponent<UISprite>().spriteName = "troop_quanlity_" + quanlityLv;
                    tran.Find("troop_adv_lv").GetComponent<UILabel>().text = (unit_adv + 1).ToString();
                }
            }
        }
    }

    /// <summary>
    /// Shows the "black_hole" entry as a health slider out of 100. For example, 40 gives 0.4, and 0
    /// or less gives 0.
    /// </summary>
    private void ShowBossTable(SpyReportVO report)
    {
        if (report.intel.defenders != null && report.intel.defenders.ContainsKey("black_hole"))
        {
            var row = detectedTable.Create(DetectedTitle);
            var tra = row.transform.Find("title");
            tra.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("dialogs.report.troopsdetected");

            var row2 = detectedTable.Create(dragonDetailTemplate);
            row2.transform.Find("name").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("troops." + BaseReportVO.BattleArmy.BOSS_NAME + ".name");
            float health = report.intel.defenders["black_hole"];
            row2.transform.Find("slider").GetComponent<UISlider>().sliderValue = health > 0 ? health / 100 : 0;
        }
    }

    /// <summary>
    /// The layout height is the table's offset plus its content. For example, a table at y -150
    /// with 500 of content gives 650, and the background is that minus its own offset.
    /// </summary>
    private void ShowSpy(SpyReportVO report)
    {
        lblTargetTitle.text = PrivetorUtilities.DI18n.T("common.target");
        icoTarget.spriteName = SpyTargetIcon(report.defender);
        lblTargetName.text = SpyTargetTitle(report.defender);
        lblTargetCoord.text = string.Format("[{0},{1}]", report.defender.location.x, report.defender.location.y);
        ReportView.SetLinkButtonData(true, btnTargetCoord, report.defender.location.x, report.defender.location.y);

        lblLastLogin.text = string.Empty;

        ShowTroopTable(report);

        float height = Mathf.Abs(detectedTable.transform.localPosition.y) + detectedTable.TotalHeight();
        gameObject.GetComponent<ReportLayout>().height = height;

        Vector3 scale = sprBackground.transform.localScale;
        scale.y = height - Mathf.Abs(sprBackground.transform.localPosition.y);
        sprBackground.transform.localScale = scale;

        rankIco.gameObject.SetActive(false);
    }
    /// <summary>
    /// Reads the spy entry from the defender's SelfUnits. A two-element array is padded with a 0,
    /// and a missing entry becomes three zeros. The second flag is true when the attacker is not
    /// the local player.
    /// </summary>
    private void ShowBeSpy(SpyReportVO report)
    {
        int self_player_id = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
        bool defender_is_self = report.attacker.player_id == self_player_id;
        var units = report.defender.SelfUnits;
        int[] spies = null;
        if (units != null && units.ContainsKey(TroopConstants.SPY))
        {
            //defender spy
            spies = units[TroopConstants.SPY];
            if (spies.Length == 2)
            {
                spies = new int[] { spies[0], spies[1], 0 };
            }
        }
        if (spies == null)
        {
            spies = new int[3];
        }
        SpyDefenderHead.UpdateUI(false,!defender_is_self, spies[0], spies[1],spies[2]);
    }
    /// <summary>
    /// The attacker's spy counts are padded the same way, e.g. [5, 3] becomes [5, 3, 0]. The troop
    /// table group is shown only for the local attacker, and the defender head is shown otherwise.
    /// </summary>
    public void SetData(SpyReportVO report)
    {
        SpyHead.gameObject.SetActive(true);
        int self_player_id = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
        bool attaker_is_self = report.attacker.player_id == self_player_id;
        int[] spies = null;
        if (report.attacker.units != null && report.attacker.units.ContainsKey(TroopConstants.SPY))
        {
            //attacker spy
            spies = report.attacker.units[TroopConstants.SPY];
            if (spies.Length == 2)
            {
                spies = new int[] { spies[0], spies[1], 0 };
            }
        }
        if (spies == null)
        {
            spies = new int[3];
        }
        SpyHead.UpdateUI(true, attaker_is_self, spies[0], spies[1],spies[2]);
        SpyTableGroup.gameObject.SetActive(attaker_is_self);
        SpyDefenderHead.gameObject.SetActive(!attaker_is_self);
        if (attaker_is_self)
        {
            ShowSpy(report);
        }
        else
        {
            ShowBeSpy(report);
        }
    }    

    /// <summary>
    /// Raises the event only when there are listeners and the target button has a UIButtonLink.
    /// </summary>
    public void OnLinkButtonClicked()
    {
        if (LinkButtonCLicked != null)
        {
            UIButtonLink lb = btnTargetCoord.GetComponent<UIButtonLink>();
            if (lb != null)
            {
                LinkButtonCLicked(this, new ListItem.ItemEventArgs(lb, 1));
            }
        }
    }
}
