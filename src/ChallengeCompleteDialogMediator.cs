/*
 * Fills the completed-challenge dialog. show_challenge_complete stores its ChallengeVO body and
 * shows it. update_challenge_photo redraws from that stored value so that a portrait loaded later
 * appears, and it is ignored until a challenge has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class ChallengeCompleteDialogMediator : DialogMediator<ChallengeCompleteDialog> 
{
	public new const string NAME = "challengeCompleteDialogMediator";
	
	private ChallengeVO completedChallenge;
	
	public ChallengeCompleteDialogMediator() : base(NAME, "challenge_complete_dialog") {
	}

	public override void OnRegister() {
		base.OnRegister();
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);
		
		Dialog.Title = PrivetorUtilities.DI18n.T("dialogs.title.complete-challenge");
	}

	public override IList<string> ListNotificationInterests() {
		IList<string> retVal = base.ListNotificationInterests();
		retVal.Add("show_challenge_complete");
		retVal.Add("update_challenge_photo");
		return retVal;
	}

	public override void HandleDialogNotification(INotification notification) {
		base.HandleDialogNotification(notification);
		
		switch(notification.Name)
		{
			case "show_challenge_complete":
				// The body is cast with as, so a body that is not a ChallengeVO is stored as null
				// and later photo updates are skipped.
				completedChallenge = notification.Body as ChallengeVO;
				
				DialogContentComponent.UpdateContent(completedChallenge);
				break;
			case "update_challenge_photo":
				if(completedChallenge!=null) {
					DialogContentComponent.UpdateContent(completedChallenge);
				}
				break;
		}
	}
}
