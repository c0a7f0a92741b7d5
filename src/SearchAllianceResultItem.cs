/*
 * Fills one alliance search result row with the name, colored by open enrollment, the member
 * count, the simplified might and a rounded-up match percentage.
 */
using PrivetorUtilities;
using System;
using UnityEngine;

public class SearchAllianceResultItem : DListItem
{
    public UILabel lblDistance;
    public UILabel lblMatch;
    public UILabel lblMembers;
    public UILabel lblName;
    public UILabel lblPower;
    private AllianceVO allianceVO;

    /// <summary>
    /// Fills one search result row from the AllianceVO held in rowData.
    /// </summary>
    public override void UpdateContent()
    {
        // rowData must hold an AllianceVO; otherwise the as-cast yields null and the next line
        // throws.
        this.allianceVO = this.rowData as AllianceVO;
        if (allianceVO.open_enrollment)
        {
            // Open-enrollment alliances get a blue name, all others black.
            this.lblName.color = new Color(0.019607844f, 0.4392157f, 0.7058824f, 1f);
        }
        else
        {
            this.lblName.color = Color.black;
        }
        this.lblName.text = allianceVO.name;
        // The [ff6400] tag inside the text colors the might value that follows it.
        this.lblMembers.text = string.Concat(new object[] { allianceVO.member_count, " ", DI18n.T("dialogs.alliance.members"), " / [ff6400]", Utils.NumSimlify2(allianceVO.might), " ", DI18n.T("common.power") });
        this.lblPower.text = string.Empty;
        this.lblDistance.text = DI18n.T("dialogs.alliance.recommended-match");
        // The score is rounded up, so 72.1 shows as 73%.
        this.lblMatch.text = Mathf.CeilToInt(allianceVO.matching_score).ToString() + "%";
    }

    public void OpenApplyForJoin()
    {
    }

    public static string TypeName = "SearchAllianceResultItem";
    public override string Type
    {
        get { return TypeName; }
    }
}
