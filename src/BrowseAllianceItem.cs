/*
 * One row of the alliance list, showing the rank and the name, which is coloured blue for open
 * enrollment and black otherwise. A value column is chosen by the shared static searchState, and
 * which values it can show depends on whether the player is in an alliance. Setting Data stores
 * the alliance and redraws the row at once. The info and click methods raise events carrying this
 * row, and the click event also carries its alliance.
 */
using PrivetorUtilities;
using System;
using UnityEngine;

public class BrowseAllianceItem : ListItem {

    public static string TypeName = "BrowseAllianceItem";
    public UILabel lblNo;
    public UILabel lblName;
    public UILabel lblMembers;
    public UILabel lblPower;
    public UISprite arrow;
    public AllianceVO allianceVO;

    /// <summary>
    /// Static, so one change switches the value column for every row redrawn afterwards.
    /// </summary>
    public static string searchState;

    public event EventHandler OnAllianceInfoHandler;
    public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;

    public override string Type {
        get { return TypeName; }
    }

    void Awake() {
        if (arrow != null) {
            arrow.gameObject.SetActive(false);
        }
    }

    public override object Data {
        get { return vo; }
        set {
            vo = value;
            UpdateContent();
        }
    }

    public override void UpdateContent() {
        allianceVO = vo as AllianceVO;
        lblNo.text = allianceVO.rank + string.Empty;
        lblName.text = allianceVO.name;
        if (allianceVO.open_enrollment) {
            // Blue from 5, 112, 180 on a 0–255 scale.
            lblName.color = new Color(5.0f / 255, 112.0f / 255, 180.0f / 255, 1);
        } else {
            lblName.color = Color.black;
        }
        if (lblMembers.gameObject != null) {
            lblMembers.gameObject.SetActive(false);
        }
        // In an alliance, might is the default; member count, diplomacy, overlord name and
        // distance level replace it, so "open_enrollment" still shows might.
        if (PlayerProxy.Instance.PlayerVO.alliance != null) {
            string power = Utils.FormattedNumber(allianceVO.might);
            if (searchState == "member_count") {
                power = Utils.FormattedNumber(allianceVO.member_count);
            } else if (searchState == "friend") {
                // "1" reads friendly, null neutral, "0" hostile; any other value keeps the might
                // text.
                if (allianceVO.friend == "1") {
                    power = DI18n.T("dialogs.alliance.diplomacy-friendly");
                } else if (allianceVO.friend == null) {
                    power = DI18n.T("dialogs.alliance.diplomacy-neutral");
                } else if (allianceVO.friend == "0") {
                    power = DI18n.T("dialogs.alliance.diplomacy-hostile");
                }
            } else if (searchState == "overlord_name") {
                power = allianceVO.overlord != null ? allianceVO.overlord.name : string.Empty;
            } else if (searchState == "distance_level") {
                power = AllianceVO.GetDistanceByLevel(allianceVO.distance_level);
            } else if (searchState == null) {
                power = Utils.FormattedNumber(allianceVO.might);
            }
            lblPower.text = power;
        } else {
            // Outside an alliance only might, member count and open enrollment set the column; any
            // other state leaves the previous text.
            if (searchState == "might") {
                lblPower.text = Utils.FormattedNumber(allianceVO.might);
            } else if (searchState == "member_count") {
                lblPower.text = Utils.FormattedNumber(allianceVO.member_count);
            } else if (searchState == "open_enrollment") {
                if (allianceVO.open_enrollment) {
                    lblPower.text = DI18n.T("common.open");
                } else {
                    lblPower.text = DI18n.T("common.close");
                }
            }
        }
    }

    public void OpenAllianceInfo() {
        // Neither event is checked for null, so the owner must subscribe before the buttons work.
        OnAllianceInfoHandler(this, new ListItem.ItemEventArgs(null, 1));
    }

    public void ClickItem() {
        clickItemHandler(this, new ItemEventArgs(vo, 1));
    }
}
