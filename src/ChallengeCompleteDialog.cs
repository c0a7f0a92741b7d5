/*
 * Fills the dialog for a finished challenge. Awake sets a fixed localized description, and
 * UpdateContent places the local player's name and portrait beside the challenger's, with the
 * challenger's formatted power passed into the beat-score text.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;


public class ChallengeCompleteDialog : MonoBehaviour
{
	public UILabel	desc;
	
	public UILabel 	playerName;
	public UITexture 	playerPhoto;

	public UILabel 	challengerName;
	public UITexture 	challengerPhoto;
	public UILabel beat;
	
	private void Awake()
	{
		desc.text = DI18n.T("gamecenter.challenge.complete-desc");
	}
	
	public void UpdateContent(ChallengeVO vo)
	{
		playerName.text = GameCenterChallengeManager.localPlayerDisplayName;
		// The local portrait is looked up with "G:" plus the platform user id, while the
		// challenger's portrait uses vo.playerId unchanged.
		playerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait("G:" + Social.localUser.id);
		
		challengerName.text = vo.playerName;
		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);

		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(vo.playerPower);
		beat.text = DI18n.T("gamecenter.challenge.complete-beat-score", powerDict);
	}
}
