/*
 * Builds a two-tab hospital dialog. In play mode, Awake clones a building-details page and a
 * troops page from their templates and registers both with the tab panel. Any Data assigned later
 * is passed on to the details page.
 */
using UnityEngine;

public class HospitalDialog : BasicUIPage {
	/// <summary>
	/// Same key that InitPages uses to register the troops tab.
	/// </summary>
	public const string TROOPS_PAGE = "troopsPage";
	public TabPanel TabPanel;
	public BuildingDetails BuildingDetailsTemplate;
	public HospitalTroopsPage TroopsPageTemplate;	
	
	private HospitalTroopsPage troopsPage;
	private BuildingDetails buildingDetailsPage;
	
	public override void Awake ()
	{
		base.Awake();
		// Outside play mode no page clones are made.
		if(!Application.isPlaying) return;;
		InitPages();
	}
	
	private void InitPages() {
		buildingDetailsPage = Instantiate(BuildingDetailsTemplate) as BuildingDetails;
		this.TabPanel.AddPage("buildingDetails", PrivetorUtilities.DI18n.T("dialogs.tab.detail"), buildingDetailsPage.gameObject);
		
		troopsPage = Instantiate(TroopsPageTemplate) as HospitalTroopsPage;
		this.TabPanel.AddPage("troopsPage", PrivetorUtilities.DI18n.T("hospital.dialog.recover-tab"), this.troopsPage.gameObject);
	}
	
	public HospitalTroopsPage TroopsPage {
		get {
			return troopsPage;
		}
	}
	
	public override object Data {
		get {
			return base.Data;
		}
		set {
			base.Data = value;
			// Needs InitPages to have run in play mode first; before that, buildingDetailsPage is
			// null.
			buildingDetailsPage.Data = value;
		}
	}
}
