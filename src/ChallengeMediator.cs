/*
 * Links the challenge tab of the player info dialog to challenge data. When the dialog is created,
 * it finds the swap panel and its detail component and hooks up the tab, selection and troops
 * events. Opening a tab asks native code for received challenges, and the later "update_challenge"
 * notification pushes the proxy's result into the panel. The selected challenge is kept so the
 * detail view can be redrawn when a portrait loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

using UnityEngine;

public class ChallengeMediator : DialogMediator<PlayerInfoDialog> 
{
	public new const string NAME = "ChallengeMediator";
	private ChallengeProxy challengeProxy;
	private string currentTab;
	private List<ChallengeVO> challengeList;
	private ChallengeDetail challengeDetail;
	private ChallengeSwapPanel challengeSwapPanel;
	/// <summary>
	/// Stays null until a list item is selected, and OnDialogCreated does not reset it, so a
	/// previous selection carries over.
	/// </summary>
	private ChallengeVO selectedChallenge = null;

	public ChallengeMediator() : base(NAME, "playerInfo") {
	}

	public override void OnRegister() {
		base.OnRegister();
		// The proxy is looked up once at registration, not per dialog, so it has to be registered
		// before this mediator.
		challengeProxy = Facade.RetrieveProxy("ChallengeProxy") as ChallengeProxy;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);
		
		challengeSwapPanel = DialogContentComponent.goChallengeSwapPanel.GetComponent<ChallengeSwapPanel>();
		challengeDetail = challengeSwapPanel.challengeDetail.GetComponent<ChallengeDetail>();
		// Opening a tab asks native code for received challenges, whose reply later arrives as
		// "update_challenge".
		challengeSwapPanel.tabOpened += HandlerTabOpend;
		challengeSwapPanel.OnSelectedHandler += HandlerItemSelected;
		challengeSwapPanel.OnOpenTroopsDialog += HandleMainchromeOnTroopsClicked;
	}

	public override IList<string> ListNotificationInterests() {
		IList<string> retVal = base.ListNotificationInterests();
		retVal.Add("update_challenge");
		retVal.Add("update_challenge_photo");
		return retVal;
	}

	public override void HandleDialogNotification(INotification notification) {
		base.HandleDialogNotification(notification);
		switch(notification.Name) {
			
		case "update_challenge":
			// Hands the proxy's current result to the panel as a whole rather than merging it with
			// what is shown.
			challengeSwapPanel.SetData(challengeProxy.result);
			break;
		// Runs when a challenger portrait finishes loading: "update_challenge_photo" is one of
		// this mediator's interests.
		case "update_challenge_photo":		
			UpdateSelectedDetail ();
			break;
		}
	}
	
	void HandleMainchromeOnTroopsClicked(object sender, System.EventArgs e) {
		DialogsProxy dialogs = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		// Without a garrison the troop dialog cannot open, so a warning is shown instead.
		BuildingVO vo = CityProxy.GetInstance().City.GetBuildingByType("Garrison");
		if(vo!=null) {
			// The flag goes with the garrison building that is passed as the troop dialog's
			// opening argument.
			vo.jumpTab = true;
			dialogs.OpenDialog("troopDialog", vo);
		} else {
			SendNotification("showConfirmation", new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.have-no-garrison.description"), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationDialog.CLOSE_ONLY));
		}
	}

	private void HandlerTabOpend(object obj, System.EventArgs eventArgs) {
		GameCenterChallengeManager.SendReceivedChallenges();
	}

	private void HandlerItemSelected(object obj, ListItem.ItemEventArgs eventArgs) {
		// A body that is not a ChallengeVO becomes null, which UpdateSelectedDetail then ignores.
		selectedChallenge = eventArgs.body as ChallengeVO;
		UpdateSelectedDetail();
	}
	
	/// <summary>
	/// Does nothing until a challenge is selected.
	/// </summary>
	private void UpdateSelectedDetail() {
		if(selectedChallenge != null) {
			challengeDetail.UpdateContent(selectedChallenge);
		}
	}
}
