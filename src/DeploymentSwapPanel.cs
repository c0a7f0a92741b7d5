/*
 * Two-page slider with the deployment list on page 0 and the march detail on page 1, both
 * instantiated from prefabs in Awake. Clicking a list row fills the detail with that row's city
 * and march, hides the march button and slides to page 1. The detail's back event resets the
 * list's position and returns to page 0. The list's details event opens a general dialog only when
 * the march has a general.
 */
using System;
using UnityEngine;

public class DeploymentSwapPanel : SliderSwapPanel {

	public DeploymentList deploymentList;
	public DeploymentDetail deploymentDetail;
	public event EventHandler<EventArgs> openMarchHandler;

	public DeploymentList deploymentListPrefab;
	public DeploymentDetail deploymentDetailPrefab;
	
	public UIImageButton marchTroopsButton;
	public UILabel marchTroopsButtonLabel;
	public bool disableFunctionButtons = false;
	
	public override void Awake()
	{
		base.Awake();
		deploymentList = GameObject.Instantiate(deploymentListPrefab) as DeploymentList;
		deploymentDetail = GameObject.Instantiate(deploymentDetailPrefab) as DeploymentDetail;
		AddPageAt(0,"deploymentList",deploymentList.gameObject);
		AddPageAt(1,"deploymentDetail",deploymentDetail.gameObject);	
		// Handlers are attached right after instantiation, before the first page opens, so every
		// event from either page reaches this panel.
		deploymentList.GetComponent<DeploymentList>().clickItemHandler += new EventHandler<DeploymentListItem.ItemEventArgs>(ClickDeploymentListItemHandler);
        deploymentList.GetComponent<DeploymentList>().clickDetails += HandleclickDetails;
		deploymentDetail.GetComponent<DeploymentDetail>().backHandler += new EventHandler<EventArgs>(Back);

		marchTroopsButtonLabel.text = PrivetorUtilities.DI18n.T("common.march");
		OpenPageAt(0, null);
	}

	void HandleclickDetails (object sender, DeploymentListItem.ItemEventArgs e)
	{
            // A march without a general opens no dialog.
            if (e.march.generalVO != null) {
                DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                proxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest(){general = e.march.generalVO}, false);
            }
	}
	
	void ClickDeploymentListItemHandler(object sender, DeploymentListItem.ItemEventArgs e)
	{
		marchTroopsButton.gameObject.SetActive(false);
		deploymentDetail.UpdateContent(e.city,e.march);
		OpenPageAt(1, null);
	}
	
	void Back(object sender, EventArgs e)
	{
		// While function buttons are disabled, the march button stays hidden after returning to
		// the list.
		if(!disableFunctionButtons){
			marchTroopsButton.gameObject.SetActive(true);
		}
		deploymentList.ResetPosition();
		OpenPageAt(0, null);
	}
	
	private void OpenMarchDialog()
	{
		// The event is invoked directly, so a subscriber must exist before this runs.
		openMarchHandler(this, EventArgs.Empty);
	}
}
