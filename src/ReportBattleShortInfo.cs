/*
 * Fills a one-line battle summary: a win or loss icon and text, a side name, a mine-or-enemy
 * title, and coordinates that are also written into the link's x and y. SetData and SetData_AvA
 * differ only in how the name is chosen and when the link shows.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class ReportBattleShortInfo : MonoBehaviour
{
    public UISprite icon;
    public UILabel lblName;
    public UILabel lblPos;
    public UILabel lblResult;
    public UILabel lblTitle;
    public UIButtonLink link;
    
    /// <summary>
    /// The name argument is used only when army is null; otherwise the army's own data decides the
    /// name and the link.
    /// </summary>
    public void SetData(bool win, string name, int x, int y, bool myself, BaseReportVO.BattleArmy army = null)
    {
        gameObject.SetActive(true);
        if (win )
        {
            icon.spriteName = "report_win_icon";
            lblResult.text = DI18n.T("common.win");
        }
        else
        {
            icon.spriteName = "report_lose_icon";
            lblResult.text = DI18n.T("common.loss");
        }

        // An NPC with a terrain shows its localized map name and hides the link; any other army
        // shows army.name and shows the link. With no army, the link's visibility is left as it
        // was.
        if (army != null)
        {
            //lord’s name for a player city, the [specific name of the City type] for NPC
            if (army.IsNpc && army.location.terrain != null)
            {
                lblName.text = DI18n.T("map." + army.location.terrain.ToLower() + ".name");
                link.gameObject.SetActive(false);
            }
            else
            {
                lblName.text = army.name;
                link.gameObject.SetActive(true);
            }
        }
        else
        {
            lblName.text = name;
        }

        if (myself)
        {
            this.lblTitle.text = DI18n.T("dialog.battlereport.mytroop");
        }
        else
        {
            this.lblTitle.text = DI18n.T("dialog.battlereport.enemytroop");
        }

        // The position text has no space after the comma, and the same coordinates become the link
        // target.
        this.lblPos.text = "[" + x + "," + y + "]";
        link.x = x;
        link.y = y;
    }
    
    /// <summary>
    /// Unlike SetData, the link is shown for both NPC and alliance armies. NPC names use the
    /// ava.map key built from the location name.
    /// </summary>
    public void SetData_AvA(bool win, string name, int x, int y, bool myself, BaseReportVO.BattleArmy army = null)
    {
        gameObject.SetActive(true);
        if (win)
        {
            icon.spriteName = "report_win_icon";
            lblResult.text = DI18n.T("common.win");
        }
        else
        {
            icon.spriteName = "report_lose_icon";
            lblResult.text = DI18n.T("common.loss");
        }

        if (army != null)
        {
            if (army.ava_alliance_id == 0)//NPC
            {
                lblName.text = DI18n.T("ava.map." + army.location.name.ToLower() + ".name");
                link.gameObject.SetActive(true);
            }
            else
            {
                lblName.text = army.name;
                link.gameObject.SetActive(true);
            }
        }
        else
        {
            lblName.text = name;
        }

        if (myself)
        {
            lblTitle.text = DI18n.T("dialog.battlereport.mytroop");
        }
        else
        {
            lblTitle.text = DI18n.T("dialog.battlereport.enemytroop");
        }

        lblPos.text = "[" + x + "," + y + "]";
        link.x = x;
        link.y = y;
    }
}
