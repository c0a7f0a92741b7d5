/*
 * Opens challenge_notify_dialog if it is not already open, then sends show_challenge_notify with
 * the received challenge as the notification body.
 */
using PureMVC.Interfaces; 
using PureMVC.Patterns;

	public class ChallengeNotifyProxy : Proxy {

		public new const string NAME = "challengeNotifyProxy";

		public ChallengeNotifyProxy():base(NAME) {}

		public void UpdateData(ChallengeVO vo) {
			DialogsProxy dialogs = (Facade.RetrieveProxy("dialogs") as DialogsProxy);
			if(!dialogs.IsDialogOpened ("challenge_notify_dialog")) {
				dialogs.OpenDialog("challenge_notify_dialog");
			}
			
			SendNotification("show_challenge_notify", vo);
		}
	}
