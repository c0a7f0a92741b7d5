/*
 * Caches received challenges. The constructor starts with an empty list so result is not null
 * before the first UpdateData, which replaces the list and sends update_challenge.
 */
using System.Collections.Generic;
using PureMVC.Interfaces; 
using PureMVC.Patterns;

	public class ChallengeProxy : Proxy {

		public new const string NAME = "ChallengeProxy";

		public ChallengeProxy():base(NAME) {
			cachedList = new List<ChallengeVO>();
		}

		public List<ChallengeVO> result {
			get {
				return cachedList;
			}
		}

		public List<ChallengeVO> cachedList;
		public LeaderBoardResponse latestVO;
		public int tempPage;

		public void UpdateData(List<ChallengeVO> vos) {
			cachedList = vos;
			Send();
		}

		public void Send() {
			SendNotification("update_challenge");
		}
	}
