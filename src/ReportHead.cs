/*
 * Fills the header of a report with a title, the time, a report id with realm line, and optional
 * coordinate link buttons. Each SetData overload handles one report type. It first hides the rank
 * icon and title link, then sets the text. It calls ShowPosText to centre each label alone or
 * beside its link, and SetLinkButtonData to point each button at map coordinates. Every overload
 * ends with SetReportID.
 */
using UnityEngine;

using System.Collections.Generic;
using PrivetorUtilities;

public class ReportHead : MonoBehaviour
{
    public UILabel lblTitle;
    public UILabel lblTime;
    public UILabel lblMsgID;

    public UIButton btnLink;
    public UILabel lblLink;

    public UIButton btnLinkTitle;
    public UILabel lblLinkTitle;

    public UISprite rankIco;

    /// <summary>
    /// Lays out one label, with an optional link button, around a centre line at x 320. Widths are
    /// relativeSize.x times the local x scale. The parameters hide the fields of the same names, so
    /// each call works only on the pieces passed in. Setting front places the link before the label
    /// instead of after it.
    /// </summary>
    private void ShowPosText(bool pos,
        UIButton btnLink, UILabel link, UILabel text, bool front = false)
    {
        float wordsWidth = text.relativeSize.x * text.transform.localScale.x;
        float linkWidth = link.relativeSize.x * link.transform.localScale.x;
        if (!pos)
        {
            btnLink.gameObject.SetActive(false);
            Vector3 newWordsPos = text.transform.localPosition;
            // A label on its own is centred by width, so a width of 200 puts x at 220.
            newWordsPos.x = 320 - wordsWidth / 2;
            text.transform.localPosition = newWordsPos;
        }
        else
        {
            btnLink.gameObject.SetActive(true);

            Transform tFront;
            Transform tLast;
            float wFront;
            float wLast;
            if (front)
            {
                tFront = btnLink.transform;
                tLast = text.transform;
                wFront = linkWidth;
                wLast = wordsWidth;
            }
            else
            {
                tFront = text.transform;
                tLast = btnLink.transform;
                wFront = wordsWidth;
                wLast = linkWidth;
            }

            Vector3 newFrontPos = tFront.localPosition;
            // The pair is centred on its combined width, and the last piece starts 10 past the end
            // of the first. With front set, a link 80 wide and text 200 wide, the link goes to 180
            // and the text to 270.
            newFrontPos.x = 320 - (wFront + wLast) / 2;
            tFront.localPosition = newFrontPos;

            Vector3 newLastPos = tLast.localPosition;
            newLastPos.x = newFrontPos.x + wFront + 10;
            tLast.localPosition = newLastPos;
        }
    }

    public void SetData(BattleReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        var d = new Dictionary<string, object>();

        // A defender with a player id above 0 on no terrain, Bog or Plain uses the location's own
        // title. Other terrain uses its translated map name, so terrain "Forest" reads
        // "map.forest.name". A location without terrain falls back to its title.
        if (report.defender.player_id > 0 && (report.defender.location.terrain == null || report.defender.location.terrain == "Bog" || report.defender.location.terrain == "Plain"))
        {
             d["title"] = " " + report.defender.location.title;
        }
        else
        {
            if (report.defender.location.terrain != null )
                d["title"] = " " + DI18n.T("map." + report.defender.location.terrain.ToLower() + ".name");
            else
                d["title"] = " " + report.defender.location.title;
        }


        // The level in brackets is the defender's player level.
        lblTitle.text = string.Format("{0} ({1} {2})", DI18n.T("dialogs.report.battleof", d), 
            DI18n.T("common.level-abbreviation"),
            report.defender.player_level);

        ShowPosText(false, btnLinkTitle, lblLinkTitle, lblTitle);

        // Month names follow the current culture.
        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        lblLink.text = string.Format("[{0}, {1}] ", report.defender.location.x, report.defender.location.y);
        // NPC defenders get no coordinate link, and their button is cleared with 0, 0. Other
        // defenders get the link placed in front of the time.
        if (report.defender.IsNpc)
        {
            ShowPosText(false, btnLink, lblLink, lblTime);
            ReportView.SetLinkButtonData(false, btnLink, 0, 0);
        }
        else
        {
            ShowPosText(true, btnLink, lblLink, lblTime, true);
            ReportView.SetLinkButtonData(true, btnLink,
                report.defender.location.x,
                report.defender.location.y);
        }

        SetReportID(report);
    }

    public void SetData_AvA(BattleReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        var d = new Dictionary<string, object>();
        // Alliance-held targets use the location name. Otherwise the terrain must be non-null,
        // because its lower-cased name builds the translation key.
        if (report.defender.ava_alliance_id != 0)
        {
            d["title"] = " " + report.defender.location.name;
        }
        else
        {
            d["title"] = " " + DI18n.T("ava.map." + report.defender.location.terrain.ToLower() + ".name");
        }

        lblTitle.text = string.Format("{0} ({1} {2})", DI18n.T("dialogs.report.battleof", d),
            DI18n.T("common.level-abbreviation"),
            report.defender.player_level);

        ShowPosText(false, btnLinkTitle, lblLinkTitle, lblTitle);

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        lblLink.text = string.Format("[{0}, {1}] ", report.defender.location.x, report.defender.location.y);
        // Only alliance-held targets get a coordinate link, set through the AvA view's helper.
        if (report.defender.ava_alliance_id == 0)
        {
            ShowPosText(false, btnLink, lblLink, lblTime);
            AvAReportView.SetLinkButtonData(false, btnLink, 0, 0);
        }
        else
        {
            ShowPosText(true, btnLink, lblLink, lblTime, true);
            AvAReportView.SetLinkButtonData(true, btnLink,
                report.defender.location.x,
                report.defender.location.y);
        }

        SetReportID(report);
    }

    public void SetData(SpyReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);

        // On the viewer's own spy reports the title is left empty. A report on being spied shows
        // the spy's title with its coordinates as a link after it.
        if (report.IsAttacker)
        {
            lblTitle.text = string.Empty;
        }
        else
        {
            lblTitle.text = ReportSpy.SpyTargetTitle(report.attacker);
            lblLinkTitle.text = string.Format(" [{0}, {1}]",
                report.attacker.location.x, report.attacker.location.y);

            ShowPosText(true, btnLinkTitle, lblLinkTitle, lblTitle);
            ReportView.SetLinkButtonData(true, btnLinkTitle,
                report.attacker.location.x,
                report.attacker.location.y);
        }

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");
        // For NPC defenders the link text is left unchanged and only the button is hidden.
        if (report.defender.IsNpc)
        {
            ShowPosText(false, btnLink, lblLink, lblTime);
        }
        else
        {
            lblLink.text = string.Format("[{0}, {1}] ", report.defender.location.x, report.defender.location.y);
            ShowPosText(true, btnLink, lblLink, lblTime, true);

            ReportView.SetLinkButtonData(true, btnLink,
                report.defender.location.x,
                report.defender.location.y);

            // The rank icon appears only when the viewer was spied on and the defender is not an
            // NPC. It is placed left of the title by its own x scale, then SetRank uses the
            // defender's arena title and the title position.
            if (!report.IsAttacker)
            {
                rankIco.gameObject.SetActive(true);
                Vector3 localPosition = rankIco.transform.localPosition;
                Vector3 titlePosition = lblTitle.transform.localPosition;
                localPosition.x = titlePosition.x - rankIco.transform.localScale.x;
                rankIco.transform.localPosition = localPosition;
                ArenaConstants.SetRank(rankIco, report.defender.arena_title,
                    lblTitle, titlePosition);
            }
        }

        SetReportID(report);
    }

    public void SetData_AvA(SpyReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        // Attacker status comes from comparing the attacker's player id with the current AvA
        // player rather than from the report. The rest matches the non-AvA spy header, including
        // the ReportView link helper.
        var playerId = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
        var isAttacker = report.attacker.player_id == playerId;
        if (isAttacker)
        {
            lblTitle.text = string.Empty;
        }
        else
        {
            lblTitle.text = ReportSpy.SpyTargetTitle(report.attacker);
            lblLinkTitle.text = string.Format(" [{0}, {1}]",
                report.attacker.location.x, report.attacker.location.y);

            ShowPosText(true, btnLinkTitle, lblLinkTitle, lblTitle);
            ReportView.SetLinkButtonData(true, btnLinkTitle,
                report.attacker.location.x,
                report.attacker.location.y);
        }

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");
        if (report.defender.IsNpc)
        {
            ShowPosText(false, btnLink, lblLink, lblTime);
        }
        else
        {
            lblLink.text = string.Format("[{0}, {1}] ", report.defender.location.x, report.defender.location.y);
            ShowPosText(true, btnLink, lblLink, lblTime, true);

            ReportView.SetLinkButtonData(true, btnLink,
                report.defender.location.x,
                report.defender.location.y);

            if (!isAttacker)
            {
                rankIco.gameObject.SetActive(true);
                Vector3 localPosition = rankIco.transform.localPosition;
                Vector3 titlePosition = lblTitle.transform.localPosition;
                localPosition.x = titlePosition.x - rankIco.transform.localScale.x;
                rankIco.transform.localPosition = localPosition;
                ArenaConstants.SetRank(rankIco, report.defender.arena_title,
                    lblTitle, titlePosition);
            }
        }

        SetReportID(report);
    }

    public void SetData(ReinforcementsReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        // Reinforcement headers always show the other party's coordinates; there is no NPC case.
        lblTitle.text =
            (report.IsAttacker ? DI18n.T("common.to") : DI18n.T("dialogs.report.transfer-from")) +
            " " + report.Enemy.name +
            " (" + DI18n.T("common.level-abbreviation") +
            " " + report.Enemy.player_level + ")";

        ShowPosText(false, btnLinkTitle, lblLinkTitle, lblTitle);

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        var enemy = report.Enemy;
        lblLink.text = string.Format("[{0}, {1}] ", enemy.location.x, enemy.location.y);
        ShowPosText(true, btnLink, lblLink, lblTime, true);

        ReportView.SetLinkButtonData(true, btnLink,
            enemy.location.x,
            enemy.location.y);

        SetReportID(report);
    }

    public void SetData_AvA(ReinforcementsReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        var playerId = AvAProxy.Instance.BattleDelegate.PlayerPlayer.id;
        var isAttacker = report.attacker.player_id == playerId;
        // The other party is the attacker, unless the current AvA player is the attacker, in which
        // case it is the defender.
        var enemy = report.attacker.player_id != playerId ? report.attacker : report.defender;
        lblTitle.text =
            (isAttacker ? DI18n.T("common.to") : DI18n.T("dialogs.report.transfer-from")) +
            " " + enemy.name +
            " (" + DI18n.T("common.level-abbreviation") +
            " " + enemy.player_level + ")";

        ShowPosText(false, btnLinkTitle, lblLinkTitle, lblTitle);

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        lblLink.text = string.Format("[{0}, {1}] ", enemy.location.x, enemy.location.y);
        ShowPosText(true, btnLink, lblLink, lblTime, true);

        ReportView.SetLinkButtonData(true, btnLink,
            enemy.location.x,
            enemy.location.y);

        SetReportID(report);
    }

    public void SetData(TransportReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);
        // Same layout as the reinforcements header, built from the report's Enemy.
        lblTitle.text =
            (report.IsAttacker ? DI18n.T("common.to") : DI18n.T("dialogs.report.transfer-from")) +
            " " + report.Enemy.name +
            " (" + DI18n.T("common.level-abbreviation") +
            " " + report.Enemy.player_level + ")";

        ShowPosText(false, btnLinkTitle, lblLinkTitle, lblTitle);

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        var enemy = report.Enemy;
        lblLink.text = string.Format("[{0}, {1}] ", enemy.location.x, enemy.location.y);
        ShowPosText(true, btnLink, lblLink, lblTime, true);

        ReportView.SetLinkButtonData(true, btnLink,
            enemy.location.x,
            enemy.location.y);

        SetReportID(report);
    }

    public void SetData(AvASummaryReportVO report)
    {
        rankIco.gameObject.SetActive(false);
        btnLinkTitle.gameObject.SetActive(false);

        // Summary reports have a fixed title and empty link text. ShowPosText is not called here,
        // so the link button keeps whatever visibility it had.
        lblTitle.text = DI18n.T("ava.mail.assign-report");
        lblLink.text = string.Empty;
        lblLink.text = string.Empty;

        lblTime.text = report.created_at.ToString("MMM d, HH:mm");

        SetReportID(report);
    }

    /// <summary>
    /// Puts the report id into the translated id text, then appends the realm of the current player
    /// rather than one stored in the report.
    /// </summary>
    private void SetReportID(BaseReportVO report)
    {
        var d = new Dictionary<string, object>
        {
            {"id", report.id.ToString()}
        };

        lblMsgID.text = DI18n.T("dialogs.report.battleid", d)
                        + " " + DI18n.T("common.realm")
                            + ": " + PlayerProxy.Instance.PlayerVO.realm_id;
    }
}
