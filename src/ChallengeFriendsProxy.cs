/*
 * Holds the friends that can be challenged. UpdateData replaces the whole list and then sends
 * update_challenge_friends; Send raises the same notification without changing the list.
 */
using System.Collections.Generic;
using PureMVC.Interfaces; 
using PureMVC.Patterns;

	public class ChallengeFriendsProxy : Proxy {

		public new const string NAME = "challengeFriendsProxy";

		public ChallengeFriendsProxy():base(NAME) {}
		
		private List<ChallengeVO> _friends = new List<ChallengeVO>();
		public List<ChallengeVO> friends {
			get { return _friends; }
		}
		
		public void UpdateData(List<ChallengeVO> vos) {
			_friends = vos;
			
			Send();
		}

		public void Send() {
			SendNotification("update_challenge_friends");
		}
	}
