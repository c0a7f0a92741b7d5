/*
 * Opens challenge_remote_complete_dialog if it is not already open, then sends
 * show_remote_challenge_complete with the ChallengeVO as the notification body for listeners to
 * display.
 */
using PureMVC.Interfaces; 
using PureMVC.Patterns;

	public class ChallengeRemoteCompleteProxy : Proxy {

		public new const string NAME = "challengeRemoteCompleteProxy";

		public ChallengeRemoteCompleteProxy():base(NAME) {}

		public void UpdateData(ChallengeVO vo) {
			DialogsProxy dialogs = (Facade.RetrieveProxy("dialogs") as DialogsProxy);
			if(!dialogs.IsDialogOpened ("challenge_remote_complete_dialog")) {
				dialogs.OpenDialog("challenge_remote_complete_dialog");
			}
			
			SendNotification("show_remote_challenge_complete", vo);
		}
	}
