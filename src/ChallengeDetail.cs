/*
 * Page form of the challenge view: UpdateContent shows the local player's name and portrait,
 * writes the challenger's name into two labels, passes the challenger's formatted power under the
 * key power to the localized text, and loads the challenger's portrait.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using PrivetorUtilities;

public class ChallengeDetail : BasicUIPage
{
	public UILabel	playerName;
	public UITexture 	playerPhoto;
	
	public UILabel 	challengerName;
	public UILabel 	challengerName2;
	public UILabel challengerPower;
	
	public UITexture 	challengerPhoto;
	
	public void UpdateContent(ChallengeVO vo)
	{
		playerName.text = GameCenterChallengeManager.localPlayerDisplayName;
		// Uses the same "G:"-prefixed lookup key for the local player as the other challenge
		// views.
		playerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait("G:" + Social.localUser.id);

		challengerName.text = vo.playerName;
		challengerName2.text = vo.playerName;
		
		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(vo.playerPower);
		challengerPower.text = DI18n.T("gamecenter.challenge.power", powerDict);

		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);
	}
}
