/*
 * Mediates the incoming-challenge dialog. A "show_challenge_notify" notification stores its
 * ChallengeVO body and fills the view with it and the player's current might.
 * "update_challenge_photo" redraws the same challenge so portraits that arrive later appear. The
 * view's confirm callback declines through GameCenterChallengeManager only on a refusal, then
 * closes the dialog in either case.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class ChallengeNotifyDialogMediator : DialogMediator<ChallengeNotifyDialog> {
	public new const string NAME = "challengeNotifyDialogMediator";
	public const int MAXCHAR_DESC = 90;
	public const int MAXCHAR_MSG = 180;
	
	private DialogsProxy dialogProxy;
	/// <summary>
	/// Last challenge shown. It is null until the first show notification, so photo updates draw
	/// nothing before then.
	/// </summary>
	private ChallengeVO challenge = null;
	
	public ChallengeNotifyDialogMediator() : base(NAME, "challenge_notify_dialog")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		Dialog.Title = DI18n.T("dialogs.title.challenge-notify");
		DialogContentComponent.confirmHandler = HanderConfirm;
	}
	

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		notificationInterests.Add("show_challenge_notify");
		notificationInterests.Add("update_challenge_photo");
		return notificationInterests;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "show_challenge_notify":
			challenge = notification.Body as ChallengeVO;
            // Might is read at display time, so the shown power is the current value.
            long myScore = PlayerProxy.Instance.PlayerVO.might;
			DialogContentComponent.UpdateContent(challenge, myScore);
			break;
		case "update_challenge_photo":
			if(challenge != null)
			{
                 long myScore2 = PlayerProxy.Instance.PlayerVO.might;
				 DialogContentComponent.UpdateContent(challenge, myScore2);
			}
			break;
		}
	}

	
	private void HanderConfirm(bool accept)
	{
		// Accepting sends nothing here; it only closes the dialog.
		if (accept == false && challenge != null)
		{
			GameCenterChallengeManager.DeclineChallenge(challenge.playerId);
		}
		
		dialogProxy.CloseDialogByID("challenge_notify_dialog");
	}
}
