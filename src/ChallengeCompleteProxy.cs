/*
 * Opens challenge_complete_dialog if it is not already open, then sends show_challenge_complete
 * with the ChallengeVO so the dialog's mediator can fill it.
 */
using PureMVC.Interfaces; 
using PureMVC.Patterns;

	public class ChallengeCompleteProxy : Proxy {

		public new const string NAME = "challengeCompleteProxy";

		public ChallengeCompleteProxy():base(NAME) {}

		public void UpdateData(ChallengeVO vo) {
			DialogsProxy dialogs = (Facade.RetrieveProxy("dialogs") as DialogsProxy);
			if(!dialogs.IsDialogOpened ("challenge_complete_dialog")) {
				dialogs.OpenDialog("challenge_complete_dialog");
			}
			
			SendNotification("show_challenge_complete", vo);
		}
	}
