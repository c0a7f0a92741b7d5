/*
 * Builds a three-tab alliance dialog. When Awake runs in play mode, it instantiates the info,
 * members and reports panels from their prefabs. It registers each panel with tabPanel under a
 * fixed key and a localized title, then lays out the chat bar to the main chrome size. Data only
 * stores whatever object is assigned to it, and Open and Close do nothing.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvAAllianceDialog : BasicUIPage
{
    /// <summary>
    /// These are the keys under which the three panels are added to tabPanel. The visible tab
    /// titles come from DI18n separately.
    /// </summary>
    public const string ALLIANCEINFO_TAB_NAME = "AllianceInfo";
    public const string ALLIANCEMEMBER_TAB_NAME = "AllianceMember";
    public const string ALLIANCEREPORTS_TAB_NAME = "AllianceReports";
    
    public TabPanel tabPanel;
    public AvAAllianceInfoSwapPanel infoSwapPanelPrefab, infoSwapPanel;
    public AvAAllianceReportsSwapPanel reportSwapPanelPrefab, reportswapPanel;
    public AvAAllianceMembersPanel allianceMemberPrefab, allianceMember;
    public ChatBar ChatBar;

    object data;

    void Awake ()
    {
        if (Application.isPlaying)
        {
            infoSwapPanel = Instantiate (infoSwapPanelPrefab) as AvAAllianceInfoSwapPanel;
            reportswapPanel = Instantiate (reportSwapPanelPrefab) as AvAAllianceReportsSwapPanel;
            allianceMember = Instantiate (allianceMemberPrefab) as AvAAllianceMembersPanel;

            tabPanel.AddPage (ALLIANCEINFO_TAB_NAME, DI18n.T ("dialogs.tab.info"), infoSwapPanel.gameObject);
            tabPanel.AddPage (ALLIANCEMEMBER_TAB_NAME, DI18n.T ("dialogs.tab.members"), allianceMember.gameObject);
            tabPanel.AddPage (ALLIANCEREPORTS_TAB_NAME, DI18n.T ("dialogs.tab.reports"), reportswapPanel.gameObject);

            ChatBar.Layout (Mainchrome.Size().x, Mainchrome.Size().y, false);
        }
    }

    public override object Data {
        get	{ return data; }
        set {data = value; }
    }

    public override void Open ()
    {
    }

    public override void Close ()
    {
    }
}
