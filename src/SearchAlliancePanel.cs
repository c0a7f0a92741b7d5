/*
 * Alliance search filter page with checkboxes for five interest tags and four six-hour play-time
 * ranges, backed by the tags and availablities arrays of 0/1 flags stored in GameSettings. InitUI
 * loads the stored flags into the checkboxes and sets the texts. CheckSelectItem, run from
 * OnActivate, copies the checkbox states back and saves them. The search and view-all buttons only
 * raise events for the owner to handle.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class SearchAlliancePanel : BasicUIPage
{
    public UILabel lblInterestAlliance;
    public UILabel lblNewBie;
    public UILabel lblRaiding;
    public UILabel lblCasual;
    public UILabel lblGrowth;
    public UILabel lblRolePlaying;
    public UILabel lblEnrollement;
    public UILabel lblTimeAlliance;
    public UILabel lblTime1;
    public UILabel lblTime2;
    public UILabel lblTime3;
    public UILabel lblTime4;
    public UILabel lblSysTime;
    public UICheckbox chkNewBie;
    public UICheckbox chkRaiding;
    public UICheckbox chkCasual;
    public UICheckbox chkGrowth;
    public UICheckbox chkRolePlaying;
    public UICheckbox chkEnrollement;
    public UICheckbox chkTime1;
    public UICheckbox chkTime2;
    public UICheckbox chkTime3;
    public UICheckbox chkTime4;
    public UIImageButton btnSearch;
    public int[] tags;
    public int[] availablities;
    /// <summary>
    /// Set by InitUI; until then the arrays are not loaded, so CheckSelectItem does nothing.
    /// </summary>
    private bool isInit;

    public event EventHandler OnViewAllianceHandler;

    public event EventHandler OnSearchAllianceHandler;

    public void InitUI()
    {
        this.isInit = true;
        // tags needs at least five entries and availablities at least four, in checkbox order, or
        // the index reads below throw.
        this.tags = GameSettings.GetAllianceTags();
        this.availablities = GameSettings.GetAllianceTimes();
        this.lblInterestAlliance.text = DI18n.T("dialogs.alliance.interestsdesc");
        this.lblNewBie.text = DI18n.T("dialogs.alliance.newbie");
        this.lblRaiding.text = DI18n.T("dialogs.alliance.raiding");
        this.lblCasual.text = DI18n.T("dialogs.alliance.casual");
        this.lblGrowth.text = DI18n.T("dialogs.alliance.growth");
        this.lblRolePlaying.text = DI18n.T("dialogs.alliance.role");
        this.lblTimeAlliance.text = DI18n.T("dialogs.alliance.timetitle");
        // The time range labels are fixed text and are not translated.
        this.lblTime1.text = "00:00-6:00";
        this.lblTime2.text = "6:00-12:00";
        this.lblTime3.text = "12:00-18:00";
        this.lblTime4.text = "18:00-24:00";
        this.btnSearch.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.search");
        // A flag of 1 checks its box; any other value leaves it unchecked.
        this.chkNewBie.isChecked = this.tags[0] == 1;
        this.chkRaiding.isChecked = this.tags[1] == 1;
        this.chkCasual.isChecked = this.tags[2] == 1;
        this.chkGrowth.isChecked = this.tags[3] == 1;
        this.chkRolePlaying.isChecked = this.tags[4] == 1;
        this.chkTime1.isChecked = this.availablities[0] == 1;
        this.chkTime2.isChecked = this.availablities[1] == 1;
        this.chkTime3.isChecked = this.availablities[2] == 1;
        this.chkTime4.isChecked = this.availablities[3] == 1;
        base.GoBackButton.gameObject.SetActive(false);
    }

    public void ViewAllAlliance()
    {
        // Raised with no payload. A subscriber must exist, since raising a null event throws.
        this.OnViewAllianceHandler(this, EventArgs.Empty);
    }

    public void OnActivate()
    {
        this.CheckSelectItem();
    }

    private void CheckSelectItem()
    {
        if (isInit)
        {
            // Writes each box back as 1 or 0 into the same arrays loaded in InitUI, then saves
            // both arrays.
            this.tags[0] = this.chkNewBie.isChecked ? 1 : 0;
            this.tags[1] = this.chkRaiding.isChecked ? 1 : 0;
            this.tags[2] = this.chkCasual.isChecked ? 1 : 0;
            this.tags[3] = this.chkGrowth.isChecked ? 1 : 0;
            this.tags[4] = this.chkRolePlaying.isChecked ? 1 : 0;
            this.availablities[0] = this.chkTime1.isChecked ? 1 : 0;
            this.availablities[1] = this.chkTime2.isChecked ? 1 : 0;
            this.availablities[2] = this.chkTime3.isChecked ? 1 : 0;
            this.availablities[3] = this.chkTime4.isChecked ? 1 : 0;
            GameSettings.SetAllianceTags(this.tags);
            GameSettings.SetAllianceTimes(this.availablities);
        }
    }

    public void SearchAlliance()
    {
        // Like ViewAllAlliance, this needs a subscriber to avoid a throw.
        this.OnSearchAllianceHandler(this, EventArgs.Empty);
    }
}
