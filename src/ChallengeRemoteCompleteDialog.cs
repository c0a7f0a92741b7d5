/*
 * Fills a dialog for a completed remote challenge. Awake sets the fixed description once, and
 * UpdateContent shows the local player's name and portrait, the challenger's name and portrait
 * from the ChallengeVO, and a translated line that includes the challenger's formatted power.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using UnityEngine.SocialPlatforms;

public class ChallengeRemoteCompleteDialog : MonoBehaviour
{
	public UILabel desc;
	public UILabel playerName;
	public UITexture playerPhoto;
	public UILabel challengerName;
	public UITexture challengerPhoto;
	public UILabel beat;
	
	void Awake()
	{
		desc.text = DI18n.T("gamecenter.challenge.remote-complete-desc");
	}
	
	public void UpdateContent(ChallengeVO vo)
	{
		playerName.text = GameCenterChallengeManager.localPlayerDisplayName;
		// The local portrait key is the social user id prefixed with "G:", while the challenger's
		// key is vo.playerId as given.
		playerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait("G:" + Social.localUser.id);
		
		challengerName.text = vo.playerName;
		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["power"] = Utils.FormattedNumber(vo.playerPower);
		// The translated template's ${ placeholders are rewritten to the %{ form before
		// DI18n.ReplaceString substitutes the power entry from dict.
		string str = DI18n.T("gamecenter.challenge.remote-complete-beat-score").Replace("${", "%{");
		beat.text = DI18n.ReplaceString(str, dict);
	}
}
