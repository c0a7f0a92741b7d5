/*
 * Fills a battle report's header with its time and a localized battle-id line, for normal and AvA
 * battles. Both SetData variants hide the detail button and rank icon, pick a title for the
 * defender's location, format the creation time and then call SetReportID. ShowPosText centers a
 * text label, or a text and link pair, within a 640-unit width.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class ReportBattleHead : MonoBehaviour
{
    public UILabel lblTime;
    public UILabel lblMsgID;
    public UISprite rankIco;
    public UIImageButton btnDetail;
    
    /// <summary>
    /// Widths are label size times scale. With pos false only the text is centered. Otherwise the
    /// front node is placed so the pair is centered, and the back node follows after a 10-unit
    /// margin, e.g. widths 100 and 60 put the front at 240 and the back at 350.
    /// </summary>
    private void ShowPosText(bool pos, UIButton btnLink, UILabel link, UILabel text, bool front = false)
    {
        float text_width = text.relativeSize.x * text.transform.localScale.x;
        float link_width = link.relativeSize.x * link.transform.localScale.x;

        const float WIDTH = 640.0f;
        const float MARGIN = 10.0f;

        if(!pos)
        {
            Vector3 vt = text.transform.localPosition;
            vt.x = WIDTH / 2 - text_width/2;
            text.transform.localPosition = vt;
        }
        else
        {
            Transform front_node;
            Transform back_node;
            float front_width;
            float back_width;
            
            // front true puts the link before the text; otherwise the text comes first.
            if(front)
            {
                front_node = btnLink.transform;
                back_node = text.transform;
                front_width = link_width;
                back_width = text_width;
            }
            else
            {
                back_node = btnLink.transform;
                front_node = text.transform;
                back_width = link_width;
                front_width = text_width;
            }
            
            Vector3 vt = front_node.localPosition;
            vt.x = WIDTH / 2 - (front_width + back_width)/2;
            front_node.localPosition = vt;
            
            Vector3 v = back_node.localPosition;
            v.x = vt.x + front_width + MARGIN;
            back_node.localPosition = v;
        }
    }
    
    public void SetData(BattleReportVO report)
    {
        btnDetail.gameObject.SetActive(false);
        rankIco.gameObject.SetActive(false);
        Dictionary<string, object> msg = new Dictionary<string, object>();
        // A player defender on no terrain, Bog or Plain uses the location title. Otherwise a known
        // terrain gives its localized map name, and a missing terrain falls back to the title.
        if(report.defender.player_id > 0 && (report.defender.location.terrain == null || report.defender.location.terrain == "Bog" || report.defender.location.terrain == "Plain"))
        {
            msg["title"] = " " + report.defender.location.title;
        }
        else
        {
            if(report.defender.location.terrain != null)
            {
                msg["title"] =" " + DI18n.T("map."+ report.defender.location.terrain.ToLower() +".name");
            }
            else
            {
                msg["title"] = " " + report.defender.location.title;
            }
        }
        // Shows the month abbreviation, day and 24-hour time, formatted with the current culture.
        lblTime.text = report.created_at.ToString("MMM d, HH:mm");
        SetReportID(report);
    }
    public void SetData_AvA(BattleReportVO report)
    {
        btnDetail.gameObject.SetActive(false);
        rankIco.gameObject.SetActive(false);
        Dictionary<string, object> msg = new Dictionary<string, object>();
        // An AvA defender with an alliance uses the raw location name; alliance id 0 uses the
        // localized map name.
        if (report.defender.ava_alliance_id != 0)
        {
            msg["title"] = " " + report.defender.location.name;
        }
        else
        {
            msg["title"] = " " + DI18n.T("map." + report.defender.location.name.ToLower() + ".name");
        }
        lblTime.text = report.created_at.ToString("MMM d, HH:mm");
        SetReportID(report);
    }
    private void SetReportID(BaseReportVO report)
    {
        // The report id is passed as the "id" parameter of the localized battle-id string.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["id"] = report.id.ToString();
        lblMsgID.text = DI18n.T("dialogs.report.battleid", param);
    }
}
