/*
 * Hosts the AvA alliance reports tabs inside a slider swap panel. At runtime Awake sets the tab
 * strip width and adds the reports tab from its prefab. ShowRequestTab adds or removes the request
 * tab on demand, and Edit toggles the wall tab's table edit mode.
 */
using PrivetorUtilities;
using UnityEngine;

public class AvAAllianceReportsSwapPanel : SliderSwapPanel 
{
	/// <summary>
	/// Page keys for the TabPanel; ShowRequestTab looks pages up by these keys.
	/// </summary>
	public const string ALLIANCE_REPORTS_WALL_TAB = "allianceWall";
	public const string ALLIANCE_REPORTS_REPORT_TAB = "allianceReport";
	public const string ALLIANCE_REPORTS_REQUEST_TAB = "allianceRequest";
	
	public UIImageButton EditButton;
	public UILabel lblTime;
	
	public AvAAllianceReportsTabPanel allianceReportsTabPrefb;
	[HideInInspector]
	public AvAAllianceReportsTabPanel allianceReportsTab;
	
	public AllianceWallTabPanel allianceWallTabPrefab;
	[HideInInspector]
	public AllianceWallTabPanel allianceWallTab;
	
	public AllianceRequestTabPanel allianceRequestTabPrefab;
	[HideInInspector]
	public AllianceRequestTabPanel allianceRequestTab;
	
	public TabPanel tabPanel;
	public int currentIndex=0;
	
	public override void Awake()
	{
		base.Awake();	
		// Skipped in the editor so that prefabs are instantiated only in play mode.
		if(Application.isPlaying)
		{
			this.tabPanel.Width = 340;
            this.allianceReportsTab = Instantiate(this.allianceReportsTabPrefb) as AvAAllianceReportsTabPanel;
			this.tabPanel.AddPage(ALLIANCE_REPORTS_REPORT_TAB,DI18n.T("dialogs.tab.report"),this.allianceReportsTab.gameObject);
		}
	}
	
	/// <summary>
	/// show alliance request tab
	/// </summary>
	public void ShowRequestTab(bool isShow)
	{
		// The ContainsPage checks make repeated calls harmless: showing twice adds one page, and
		// hiding an absent page does nothing.
		if(isShow && !this.tabPanel.ContainsPage(ALLIANCE_REPORTS_REQUEST_TAB))
		{
			this.allianceRequestTab = Instantiate(this.allianceRequestTabPrefab) as AllianceRequestTabPanel;
			this.tabPanel.AddPage(ALLIANCE_REPORTS_REQUEST_TAB,DI18n.T("dialogs.tab.alliancerequest"),this.allianceRequestTab.gameObject);
		}
			
		if(!isShow && this.tabPanel.ContainsPage(ALLIANCE_REPORTS_REQUEST_TAB))
		{
			this.tabPanel.RemovePage(ALLIANCE_REPORTS_REQUEST_TAB);
		}
	}
	
	public void Start()
	{
		
	}
	
	private void Edit()
	{
		// The button's own label holds the mode: if it shows the edit text, edit mode is off, so a
		// click enters edit mode and relabels the button to cancel.
		string lbl = this.EditButton.transform.Find("Label").GetComponent<UILabel>().text;
		if(lbl == DI18n.T("common.edit"))
		{
			this.EditButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.cancel");
			this.allianceWallTab.tableView.EnterEditMod();
		}
		else
		{			
			this.EditButton.transform.Find("Label").GetComponent<UILabel>().text = DI18n.T("common.edit");
			this.allianceWallTab.tableView.QuitEditMod();
		}
	}
}
