/*
 * Connects the game to native challenge functions through __Internal imports and turns their
 * pipe-delimited replies into ChallengeVO values. The public static methods call native code only
 * on IPhonePlayer. The private string handlers parse replies and pass the results to the friends,
 * challenge, notify, complete and remote-complete proxies, which open dialogs or send
 * notifications. Portrait textures live in a static dictionary filled by LoadPhotoImage, which is
 * cleared every ten seconds while none of five dialogs is open. Every method except GetPortrait
 * and the empty OnGUI returns at once when IsIOSSeven is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

public class GameCenterChallengeManager : MonoBehaviour 
{
	private const string defaultPhotoPath = "UITextures/challenge/challenge_photo_default";
	private const int defaultPhotoSize = 77;
	/// <summary>
	/// Set by remotePlayerDidCompleteChallenge. The next received challenge with three fields is
	/// then declined instead of shown, and the flag is reset.
	/// </summary>
	private bool isPassBack;
	/// <summary>
	/// Loaded from Resources on the first GetPortrait miss and then reused. It is not in
	/// challengePortraits, so ClearPhotos never destroys it.
	/// </summary>
	private static Texture2D defaultPhoto;
	
	[DllImport("__Internal")]
	private static extern bool _IsGameCenterChallengesAvailable();
	[DllImport("__Internal")]
	private static extern void _GameCenterChallengeHook();
	[DllImport("__Internal")]
	private static extern void _LoadFriendsWithLowerScore();
	[DllImport("__Internal")]
	private static extern void _SendChallengeFriends(string message, string friends, long score);
	[DllImport("__Internal")]
	private static extern void _LoadReceivedChallenges();
	[DllImport("__Internal")]
	private static extern void _DeclineChallenge(string playerId);
	
	public static string localPlayerDisplayName = String.Empty;
	/// <summary>
	/// Portraits keyed by the id field of LoadPhotoImage replies. ClearPhotos destroys every
	/// texture here except the local player's entry.
	/// </summary>
	private static Dictionary<string, Texture2D> challengePortraits = new Dictionary<string, Texture2D>();
	 
	private void LoadFriendsWithLowerScoreReceived(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		
		try {
			Debug.Log("LoadFriendsWithLowerScoreReceived: "+json);
			
			List<ChallengeVO> vos = new List<ChallengeVO>();
			if(!String.IsNullOrEmpty(json)) {
				// Fields come as triples of name, score and id. RemoveEmptyEntries drops empty
				// fields. When the count is not a multiple of three, the proxy receives an empty
				// list.
				string[] strings = json.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);

				if (strings.Length % 3 == 0) {
					for(int i=0; i<strings.Length; i+=3) {
						long score = 0L;
						long.TryParse(strings[i+1], out score);
						// Only scores below the local might are kept. With might 500, scores 499
						// and 0 stay and 500 is dropped. An unparsable score becomes 0 and is kept
						// unless might is 0 or less.
						if(score >= PlayerProxy.Instance.PlayerVO.might) {
							continue;
						}
						ChallengeVO vo = new ChallengeVO(strings[i],score, String.Empty, strings[i+2]);
						vos.Add(vo);
					}
					// Highest score first; playerPower holds the parsed score.
					vos.Sort((ChallengeVO a, ChallengeVO b) => { return b.playerPower.CompareTo(a.playerPower); });
				}
			}
			
			ChallengeFriendsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("challengeFriendsProxy") as ChallengeFriendsProxy;
			proxy.UpdateData(vos);
		} catch {
			Debug.LogWarning("LoadFriendsWithLowerScoreReceived string illegal: "+json);
		}
	}
	
	private void LoadReceivedChallenges(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		
		try {
			Debug.Log("LoadReceivedChallenges: "+json);
			
			List<ChallengeVO> vos = new List<ChallengeVO>();
			// A reply with no pipe, or whose field count is not a multiple of five, gives the
			// proxy an empty list.
			if(!String.IsNullOrEmpty(json) && json.Contains("|")) {
				string[] strings = json.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
				
				if (strings.Length % 5 == 0) {
					// Each record is name, score, id, message and issue time. Records whose name
					// contains (null) are skipped, and unparsable numbers become 0.
					for(int i=0; i<strings.Length; i+=5) {
						if (strings[i].Contains("(null)")) {
							continue;
						}
						
						long score = 0L;
						long.TryParse(strings[i+1], out score);
						double time = 0;
						double.TryParse(strings[i+4], out time);
						ChallengeVO vo = new ChallengeVO(strings[i],score, String.Empty, strings[i+2], strings[i+3], time);
						vos.Add(vo);
					}
				}
			}
			
			ChallengeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("ChallengeProxy") as ChallengeProxy;
			proxy.UpdateData(vos);
		} catch {
			Debug.LogWarning("LoadReceivedChallenges string illegal: "+json);
		}
	}
	
	private void localPlayerDidReceiveChallenge(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		try {
			Debug.Log("localPlayerDidReceiveChallenge: "+json);
			
			// Empty entries are not removed here, so exactly three fields (name, score, id) are
			// required, empty ones included; any other count is ignored.
			string[] strings = json.Split(new char[] {'|'});
			
			if(strings.Length != 3) {
				return;
			}
			
			if(isPassBack) {
				isPassBack = false;
				_DeclineChallenge(strings[2]);
				return;
			}
						
			long score = 0L;
			long.TryParse(strings[1], out score);
			// This filter is the reverse of the friends list: challenges below the local might are
			// dropped, while equal or higher ones open the notify dialog.
			if(score < PlayerProxy.Instance.PlayerVO.might) {
				return;
			}
			ChallengeVO vo = new ChallengeVO(strings[0],score, String.Empty, strings[2]);
			ChallengeNotifyProxy proxy = ApplicationFacade.Instance.RetrieveProxy("challengeNotifyProxy") as ChallengeNotifyProxy;
			proxy.UpdateData(vo);
		} catch {
			Debug.LogWarning("localPlayerDidReceiveChallenge string illegal: "+json);
		}
	}
	
	private void localPlayerDidCompleteChallenge(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		try {
			Debug.Log("localPlayerDidCompleteChallenge: "+json);
			
			string[] strings = json.Split(new char[] {'|'});
			
			// Unlike a received challenge, a completed one opens its dialog whatever its score.
			if(strings.Length != 3) {
				return;
			}
			
			long score = 0L;
			long.TryParse(strings[1], out score);
			ChallengeVO vo = new ChallengeVO(strings[0],score, String.Empty, strings[2]);
			ChallengeCompleteProxy proxy = ApplicationFacade.Instance.RetrieveProxy("challengeCompleteProxy") as ChallengeCompleteProxy;
			proxy.UpdateData(vo);
		} catch {
			Debug.LogWarning("localPlayerDidCompleteChallenge string illegal: "+json);
		}
	}
	
	private void remotePlayerDidCompleteChallenge(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		try {
			Debug.Log("remotePlayerDidCompleteChallenge: "+json);
			
			string[] strings = json.Split(new char[] {'|'});
			
			if(strings.Length != 3) {
				return;
			}
						
			// The flag is armed as soon as the reply has three fields, before the proxy call, so a
			// failure in that call still declines the next received challenge.
			isPassBack = true;
			long score = 0L;
			long.TryParse(strings[1], out score);
			ChallengeVO vo = new ChallengeVO(strings[0],score, String.Empty, strings[2]);
			ChallengeRemoteCompleteProxy proxy = ApplicationFacade.Instance.RetrieveProxy("challengeRemoteCompleteProxy") as ChallengeRemoteCompleteProxy;
			proxy.UpdateData(vo);
		} catch {
			Debug.LogWarning("remotePlayerDidCompleteChallenge string illegal: "+json);
		}
	}
	
	private void RetrieveLocalPlayerName(string displayName) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		localPlayerDisplayName = displayName;
	}
	        
    public static bool IsGameCenterChallengesAvailable()
    {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return false;
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
        	return _IsGameCenterChallengesAvailable();        	
        }
        	
		return false;
    }
    
    public static void GameCenterChallengeHook()
    {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
        	_GameCenterChallengeHook();
        }
    }
    
   public static void LoadFriendsWithLowerScore()
    {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
        	_LoadFriendsWithLowerScore();
        }
    }
    
    public static void SendChallengeFriends(string message, string[] friends, long score)
    {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		Debug.Log("SendChallengeFriends: " + message + friends + score);
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
        	// Friend ids are joined with commas into one string for the native call, so {"a","b"}
        	// becomes "a,b".
        	string f = String.Join(",", friends);
        	_SendChallengeFriends(message, f, score);
        }
    }
    
   public static void SendReceivedChallenges()
    {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
        	_LoadReceivedChallenges();
        }
    }
    
	private void OnGUI() {
	}
	
	private void LoadPhotoImage(string json) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		try {
			// A reply is a player id, then a file path. A reply without a second field throws, and
			// the exception is only logged.
			string[] strings = json.Split(new char[] {'|'});
			string path = strings[1];
			Debug.Log("LoadPhotoImage: "+json);

			if(!System.IO.File.Exists(path)) {
				return;
			}

			byte[] bytes = System.IO.File.ReadAllBytes(path); 
			Debug.Log("LoadPhotoImage Exist: "+json);
			// One texture is created per player id and then reloaded in place, so anyone holding
			// it from GetPortrait sees the new image.
			if(!challengePortraits.ContainsKey(strings[0])) {
				challengePortraits.Add(strings[0], new Texture2D(defaultPhotoSize,defaultPhotoSize));
			}
			challengePortraits[strings[0]].LoadImage(bytes);
			
			// Lets the complete dialog's mediator redraw with the new portrait.
			ApplicationFacade.Instance.SendNotification("update_challenge_photo");
		} catch {
			Debug.LogWarning("LoadPhotoImage string illegal: "+json);
		}
	}
	
	public static Texture2D GetPortrait(string playerId) {
		// Unknown or empty ids get the shared default texture. It is null if the resource fails to
		// load.
		if(!String.IsNullOrEmpty(playerId) && challengePortraits.ContainsKey(playerId)) {
			return challengePortraits[playerId];
		}
		if (defaultPhoto == null) {
			defaultPhoto = Resources.Load(defaultPhotoPath, typeof(Texture2D)) as Texture2D;
		}
		
		return defaultPhoto;
	}
	
	public static void ClearPhotos() {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		// The local player's portrait, kept under G: plus its Social id, survives. Textures are
		// destroyed inside the loop, but the dictionary itself changes only afterwards, so the
		// enumeration stays valid.
		string p = "G:"+Social.localUser.id;
		Texture2D t = null;
		foreach(KeyValuePair<string, Texture2D> kp in challengePortraits) {
			if(kp.Key == p ) {
				t = kp.Value;
			} else if(kp.Value != null) {
				UnityEngine.Object.Destroy(kp.Value);
			}
		}
		challengePortraits.Clear();
		if(t != null) {
			challengePortraits.Add(p, t);
		}
	}
	
	public static void DeclineChallenge(string playerId) {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			_DeclineChallenge(playerId);
		}
	}
	
	private void Start() {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		// Runs ClearPhotosRepeat at once and then every 10 seconds for the life of this component.
		InvokeRepeating("ClearPhotosRepeat", 0.0f, 10.0f);
	}
	
	private void ClearPhotosRepeat() {
		if (PrivetorUtilities.GameCenter.IsIOSSeven()) {
			return;
		}
		DialogsProxy dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		bool isAnyDialogOpen = false;
		if(dialogs.IsDialogOpened ("challenge_friends_dialog")) {
			isAnyDialogOpen = true;
		}
		if(dialogs.IsDialogOpened ("challenge_notify_dialog")) {
			isAnyDialogOpen = true;
		}
		if(dialogs.IsDialogOpened ("challenge_complete_dialog")) {
			isAnyDialogOpen = true;
		}
		if(dialogs.IsDialogOpened ("challenge_remote_complete_dialog")) {
			isAnyDialogOpen = true;
		}
		if(dialogs.IsDialogOpened ("playerInfo")) {
			isAnyDialogOpen = true;
		}
		// Photos are cleared only when some exist and none of the five dialogs checked above is
		// open.
		if(challengePortraits.Count != 0 && !isAnyDialogOpen) {
			ClearPhotos();
		}
	}
}
