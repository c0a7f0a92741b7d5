/*
 * An AvA dialog with a single Deployment tab built from a DeploymentSwapPanel prefab. Awake hides
 * the march and function buttons, leaves only the recall button and moves it into the send-home
 * slot. Recall and send-home events both close every dialog and ask the AvA battle delegate to
 * recall that march.
 */
using UnityEngine;
using System;

public class AvAViewTroopsDialog : MonoBehaviour, IUIPage {

	public TabPanel tabPanel;
	public DeploymentSwapPanel deploymentSwapPanelPrefab;
	private DialogsProxy dialogProxy;
	public DeploymentSwapPanel deploymentSwapPanel;

	#region IUIPage interface
	private object data;
	public object Data 
	{
		set {this.data=value;}
		get { return this.data;}
	}
	
	public void Open() {}
	public void Close(){}
	
	public event EventHandler OpeningComplete;  
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	#endregion

	private void  Awake() {
		dialogProxy = ApplicationFacade.Instance.RetrieveProxy ("dialogs")
			as DialogsProxy;

		deploymentSwapPanel = Instantiate (deploymentSwapPanelPrefab) 
			as DeploymentSwapPanel;

		deploymentSwapPanel.marchTroopsButton.gameObject.SetActive (false);
		deploymentSwapPanel.disableFunctionButtons = true;
		deploymentSwapPanel.deploymentDetail.recallButton.gameObject.SetActive (true);
		deploymentSwapPanel.deploymentDetail.reinforceButton.gameObject.SetActive (false);
		deploymentSwapPanel.deploymentDetail.sendHomeButton.gameObject.SetActive (false);
		deploymentSwapPanel.deploymentDetail.disableFunctionButtons = true;
		// Recall takes over the screen position of the hidden send-home button.
		deploymentSwapPanel.deploymentDetail.recallButton.transform.localPosition =
			deploymentSwapPanel.deploymentDetail.sendHomeButton.transform.localPosition;

		deploymentSwapPanel.deploymentDetail.recallHandler += RecallHandler;
		// Send-home is routed to the same recall handler as recall.
		deploymentSwapPanel.deploymentDetail.sendHomeHandler += RecallHandler;

		tabPanel.AddPage ("Deployment", PrivetorUtilities.DI18n.T ("dialogs.tab.deployment"),
		                  deploymentSwapPanel.gameObject);

		tabPanel.Navigation.gameObject.SetActive (true);
	}

	/// <summary>
	/// Closes all dialogs first, then recalls the march using its id narrowed to int.
	/// </summary>
	private void RecallHandler(object sender, DeploymentDetail.DetailEventArgs e) {
		dialogProxy.CloseAllDialogs();
		var avaProxy = ApplicationFacade.Instance.RetrieveProxy ("AvAProxy") as AvAProxy;
		avaProxy.BattleDelegate.Recall ((int)e.march.id);
	}

}
