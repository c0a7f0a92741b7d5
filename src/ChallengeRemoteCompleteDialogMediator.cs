/*
 * Mediates the dialog announcing a completed challenge. It sets the localized title on creation
 * and passes the ChallengeVO carried by "show_remote_challenge_complete" to the view. On
 * "update_challenge_photo" it redraws the stored challenge so portraits that load late appear.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class ChallengeRemoteCompleteDialogMediator : DialogMediator<ChallengeRemoteCompleteDialog> {
	public new const string NAME = "challengeRemoteCompleteDialogMediator";
	
	/// <summary>
	/// Null until the first show notification, so photo updates are ignored until then.
	/// </summary>
	private ChallengeVO completedChallenge = null;
	
	public ChallengeRemoteCompleteDialogMediator() : base(NAME, "challenge_remote_complete_dialog")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		Dialog.Title = DI18n.T("dialogs.title.complete-challenge");
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		notificationInterests.Add("show_remote_challenge_complete");
		notificationInterests.Add("update_challenge_photo");
		return notificationInterests;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
			case "show_remote_challenge_complete":
				completedChallenge = notification.Body as ChallengeVO;
				DialogContentComponent.UpdateContent(completedChallenge);
				break;
			case "update_challenge_photo":
				if(completedChallenge != null)
				{
					DialogContentComponent.UpdateContent(completedChallenge);
				}
				break;
		}
	}
}
