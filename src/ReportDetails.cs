/*
 * Builds the rows of a transport or reinforcements report panel from row templates, using the
 * table behaviour inherited from ReportTable. Each SetData overload switches the templates on,
 * creates one row per resource or unit, and switches the templates off again. It then calls
 * Refresh followed by RefreshBgSize, which sets the background's vertical scale from TotalHeight.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Globalization;

public class ReportDetails : ReportTable
{
    public GameObject TroopTemplate;

    public GameObject ResourceTemplate;

    public UISprite Background;

    public void SetData(TransportReportVO report)
    {
        // The templates are active only while rows are created from them and are hidden again
        // before Refresh runs.
        TroopTemplate.SetActive(true);
        ResourceTemplate.SetActive(true);

        // One row per resource entry: the key picks the translated label and the icon, and the
        // value is the amount shown.
        foreach (var res in report.resources)
        {
            var obj = Create(ResourceTemplate);

            var restrans = obj.transform.Find("name");
            restrans.GetComponent<UILabel>().text = DI18n.T("common." + res.Key);

            var count = obj.transform.Find("count");
            count.GetComponent<UILabel>().text = Utils.FormattedNumber(res.Value);

            var icon = obj.transform.Find("icon");
            var iconsprite = icon.GetComponent<UISprite>();
            // The icon name comes from the key title-cased with the current culture's rules, so a
            // key of "gold" gives "resource_Gold_icon".
            iconsprite.spriteName = "resource_" +
                CultureInfo.CurrentCulture.TextInfo
                    .ToTitleCase(res.Key) + "_icon";
        }

        TroopTemplate.SetActive(false);
        ResourceTemplate.SetActive(false);

        Refresh();
        RefreshBgSize();
    }

    public void SetData(ReinforcementsReportVO report)
    {
        TroopTemplate.SetActive(true);
        ResourceTemplate.SetActive(true);

        // One row per unit type; the count shown is the first element of each value array.
        foreach (var pair in report.attacker.units)
        {
            var obj = Create(TroopTemplate);

            var name = obj.transform.Find("name");
            name.GetComponent<UILabel>().text = DI18n.T("troops." + pair.Key + ".name");

            var count = obj.transform.Find("count");

            count.GetComponent<UILabel>().text = Utils.FormattedNumber(pair.Value[0]);

            // 缩放名称
            Utils.Trunk(name.GetComponent<UILabel>(), 120f);

            // set troop level for training base troops
            if (report.attacker.unit_levels != null && report.attacker.unit_levels.ContainsKey(pair.Key))
            {
                // A known level turns the level label on and colours it by level, so level 3 shows
                // the translated abbreviation followed by 3. A level of zero or less leaves the
                // label active but blank.
                var level = report.attacker.unit_levels[pair.Key];
                obj.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
                obj.transform.Find("level").GetComponent<UILabel>().text = level <= 0 ? string.Empty : DI18n.T("common.level-abbreviation") + level.ToString();
                obj.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(level), 0);
            }
            else
            {
                // Rows with no level entry, or with no level table at all, hide the label on that
                // row.
                obj.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
            }
        }

        TroopTemplate.SetActive(false);
        ResourceTemplate.SetActive(false);

        Refresh();
        RefreshBgSize();
    }

    private void RefreshBgSize()
    {
        // Only the y scale changes; x and z keep their current values.
        Vector3 newScale = Background.transform.localScale;
        newScale.y = TotalHeight();
        Background.transform.localScale = newScale;
    }
}
