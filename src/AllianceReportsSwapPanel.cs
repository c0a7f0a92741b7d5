/*
 * Hosts the alliance reports window as a tabbed panel. Awake creates the wall and report tabs from
 * prefabs, and ShowRequestTab adds or removes a third request tab on demand. The edit button
 * switches only the wall tab's table between edit and normal mode. The current mode is read back
 * from the button's label text.
 */
using UnityEngine;

public class AllianceReportsSwapPanel : SliderSwapPanel
{
    public const string ALLIANCE_REPORTS_WALL_TAB = "allianceWall";
    public const string ALLIANCE_REPORTS_REPORT_TAB = "allianceReport";
    public const string ALLIANCE_REPORTS_REQUEST_TAB = "allianceRequest";

    public TabPanel tabPanel;

    public UIImageButton EditButton;
    public UILabel lblTime;

    public AllianceReportsTabPanel allianceReportsTabPrefb;
    [HideInInspector] public AllianceReportsTabPanel allianceReportsTab;

    public AllianceWallTabPanel allianceWallTabPrefab;
    [HideInInspector] public AllianceWallTabPanel allianceWallTab;

    public AllianceRequestTabPanel allianceRequestTabPrefab;
    [HideInInspector] public AllianceRequestTabPanel allianceRequestTab;
    [HideInInspector] public int currentIndex = 0;

    public override void Awake()
    {
        base.Awake();
        
        // Instances and pages are created only in play mode, so Awake running outside play adds
        // nothing. The wall page is added first and the report page second.
        if (Application.isPlaying)
        {
            tabPanel.Width = 340;
            allianceReportsTab = Instantiate(allianceReportsTabPrefb) as AllianceReportsTabPanel;
            allianceWallTab = Instantiate(allianceWallTabPrefab) as AllianceWallTabPanel;
            
            tabPanel.AddPage(ALLIANCE_REPORTS_WALL_TAB, PrivetorUtilities.DI18n.T("dialogs.tab.wall"), allianceWallTab.gameObject);
            tabPanel.AddPage(ALLIANCE_REPORTS_REPORT_TAB, PrivetorUtilities.DI18n.T("dialogs.tab.report"), allianceReportsTab.gameObject);
        }
    }

    public void ShowRequestTab(bool isShow)
    {
        // The ContainsPage checks make repeated calls harmless: repeated true calls add the page
        // once, and repeated false calls remove nothing further. After a removal, the next true
        // call instantiates a new request tab and overwrites allianceRequestTab.
        if (isShow && !tabPanel.ContainsPage(ALLIANCE_REPORTS_REQUEST_TAB))
        {
            allianceRequestTab = Instantiate(allianceRequestTabPrefab) as AllianceRequestTabPanel;
            tabPanel.AddPage(ALLIANCE_REPORTS_REQUEST_TAB, PrivetorUtilities.DI18n.T("dialogs.tab.alliancerequest"), allianceRequestTab.gameObject);
        }
        if (!isShow && tabPanel.ContainsPage(ALLIANCE_REPORTS_REQUEST_TAB))
        {
            tabPanel.RemovePage(ALLIANCE_REPORTS_REQUEST_TAB);
        }
    }

    public void Start()
    {
        // Start writes the label found by GetComponentInChildren, while Edit reads the child named
        // Label. Both must be the same UILabel, or the first press will not enter edit mode.
        EditButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.edit");
    }

    private void Edit()
    {
        // The label text holds the mode. When it shows the edit text, the wall table enters edit
        // mode and the label switches to cancel; any other text returns the table to normal mode.
        string s = EditButton.transform.Find("Label").GetComponent<UILabel>().text;
        if (s == PrivetorUtilities.DI18n.T("common.edit"))
        {
            EditButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.cancel");
            this.allianceWallTab.tableView.EnterEditMod();
        }
        else
        {
            EditButton.transform.Find("Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.edit");
            this.allianceWallTab.tableView.QuitEditMod();
        }
    }
}
