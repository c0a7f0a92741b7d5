/*
 * Builds the alliance dialog. In play mode, Awake creates one instance of each of the four panel
 * prefabs and registers each with tabPanel under its tab-name constant and a localized title. It
 * then lays out the chat bar using the main chrome size. Data only stores a value, and Open and
 * Close do nothing.
 */
using UnityEngine;
using PureMVC.Patterns;
using PrivetorUtilities;

public class AllianceDialog : BasicUIPage {

	public const string ALLIANCEINFO_TAB_NAME = "AllianceInfo";
	public const string ALLIANCEMEMBER_TAB_NAME = "AllianceMember";
	public const string ALLALLIANCES_TAB_NAME = "AllAlliances";
	public const string ALLIANCEREPORTS_TAB_NAME = "AllianceReports";

	public TabPanel tabPanel;

	public AllianceInfoSwapPanel infoSwapPanelPrefab;
	public AllianceInfoSwapPanel infoSwapPanel;

	public AllianceReportsSwapPanel reportSwapPanelPrefab;
	public AllianceReportsSwapPanel reportswapPanel;

	public AllianceSearchAllPanel searchAlliancePrefab;
	public AllianceSearchAllPanel searchAlliance;

	public AllianceMembersPanel allianceMemberPrefab;
	public AllianceMembersPanel allianceMember;

	public ChatBar ChatBar;

	void Awake()
	{
		// Prefabs are instantiated and tabs added only while the application is playing.
		if (Application.isPlaying) {
			infoSwapPanel = Instantiate(infoSwapPanelPrefab) as AllianceInfoSwapPanel;
			reportswapPanel = Instantiate(reportSwapPanelPrefab) as AllianceReportsSwapPanel;
			searchAlliance = Instantiate(searchAlliancePrefab) as AllianceSearchAllPanel;
			allianceMember = Instantiate(allianceMemberPrefab) as AllianceMembersPanel;

			tabPanel.AddPage(ALLIANCEINFO_TAB_NAME, DI18n.T("dialogs.tab.info"), infoSwapPanel.gameObject);
			tabPanel.AddPage(ALLIANCEMEMBER_TAB_NAME, DI18n.T("dialogs.tab.members"), allianceMember.gameObject);
			tabPanel.AddPage(ALLALLIANCES_TAB_NAME, DI18n.T("dialogs.tab.alliances"), searchAlliance.gameObject);
			tabPanel.AddPage(ALLIANCEREPORTS_TAB_NAME, DI18n.T("dialogs.tab.reports"), reportswapPanel.gameObject);

			// The chat bar takes the width and height returned by Mainchrome.Size().
			ChatBar.Layout(Mainchrome.Size().x, Mainchrome.Size().y, false);
		}
	}

	/// <summary>
	/// The backing field for Data; this class only sets and returns it.
	/// </summary>
	private object data;//to hold data temporarily.

	public override object Data
	{
		get { return data;}
		set { data = value; }
	}

	public override void Open()
	{
	}

	public override void Close()
	{
	}
}
