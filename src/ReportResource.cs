/*
 * Shows the five resource changes from a battle report, each as a signed short number.
 */
using UnityEngine;

public class ReportResource : MonoBehaviour
{
    public UILabel FoodLabel;
    public UILabel GoldLabel;
    public UILabel OreLabel;
    public UILabel StoneLabel;
    public UILabel WoodLabel;

    /// <summary>
    /// The simplified number gets '+' prepended when positive and '-' when negative; zero gets no
    /// sign. Only negative values are coloured red, and all others are black.
    /// </summary>
    private void SetResourceLabel(UILabel l, long v)
    {
        l.text = DOAMath.NumSimlify(v);
        if (v > 0)
        {
            l.text = '+' + l.text;
        }
        else if (v < 0)
        {
            l.text = '-' + l.text;
        }
        l.color = v >= 0 ? Color.black : Color.red;
    }

    public void SetData(BattleReportVO report)
    {
        SetResourceLabel(GoldLabel, report.ResourceValue("gold"));
        SetResourceLabel(WoodLabel, report.ResourceValue("wood"));
        SetResourceLabel(FoodLabel, report.ResourceValue("food"));
        SetResourceLabel(OreLabel, report.ResourceValue("ore"));
        SetResourceLabel(StoneLabel, report.ResourceValue("stone"));
    }
}
