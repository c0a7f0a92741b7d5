/*
 * Lets the player choose friendly, neutral or hostile for an alliance by moving a selection icon.
 * SaveHandler is raised only when the choice differs from the loaded status. Status codes are 0
 * friendly, 1 neutral and 2 hostile.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class SetDiplomaticPanel : MonoBehaviour
{
    public UILabel lblTitle;
    public UILabel lblFriendly;
    public UILabel lblNeutral;
    public UILabel lblHottile;
    public UISprite icoSelect;
    public UILabel lblSave;
    /// <summary>
    /// currentStatus holds the status loaded by UpdateContent; diplomaticStatus holds the player's
    /// current choice.
    /// </summary>
    private int currentStatus;
    private int diplomaticStatus;

    public event EventHandler SaveHandler;

    private void Start()
    {
        this.lblTitle.text = DI18n.T("dialogs.alliance.diplomatic");
        this.lblFriendly.text = DI18n.T("dialogs.alliance.diplomacy-friendly");
        this.lblNeutral.text = DI18n.T("dialogs.alliance.diplomacy-neutral");
        this.lblHottile.text = DI18n.T("dialogs.alliance.diplomacy-hostile");
        this.lblSave.text = DI18n.T("common.save");
    }

    public void UpdateContent(AllianceVO vo)
    {
        // A friend value of "1" maps to friendly, null to neutral and "0" to hostile; any other
        // value leaves both statuses unchanged.
        if (vo.friend == "1")
        {
            this.currentStatus = 0;
            this.OnFriendly();
        }
        else if (vo.friend == null)
        {
            this.currentStatus = 1;
            this.OnNeutral();
        }
        else if (vo.friend == "0")
        {
            this.currentStatus = 2;
            this.OnHottile();
        }
    }

    public void OnFriendly()
    {
        this.diplomaticStatus = 0;
        // Icon y positions are -7 for friendly, -91 for neutral and -176 for hostile.
        this.UpdateState(-7f);
    }

    public void OnNeutral()
    {
        this.diplomaticStatus = 1;
        this.UpdateState(-91f);
    }

    public void OnHottile()
    {
        this.diplomaticStatus = 2;
        this.UpdateState(-176f);
    }

    public void OnSave()
    {
        // Example: loaded neutral (1) and chosen hostile (2) raises the event with 2; choosing
        // neutral again raises nothing.
        if (this.currentStatus != this.diplomaticStatus)
        {
            this.SaveHandler(this, new ListItem.ItemEventArgs(this.diplomaticStatus, 1));
        }
    }

    private void UpdateState(float ypos)
    {
        // Only y changes; x and z keep their values.
        Vector3 localPosition = this.icoSelect.transform.localPosition;
        localPosition.y = ypos;
        this.icoSelect.transform.localPosition = localPosition;
    }
}
