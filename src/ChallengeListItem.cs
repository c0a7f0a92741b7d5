/*
 * Table row showing one challenger's name, portrait and power. All values are read from the row's
 * data as a ChallengeVO, and the formatted power is passed to the localized power text.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class ChallengeListItem : DListItem
{
	public static string TypeName = "ChallengeListItem";
	public override string Type { get { return TypeName; } }
	
	public UILabel challengerName;
	public UILabel challengerPower;
	public UITexture challengerPhoto;

	/// <summary>
	/// Null when the data is not a ChallengeVO.
	/// </summary>
	private ChallengeVO 	  vo { get {return data as ChallengeVO;} }

	public override void UpdateContent ()
	{
		challengerName.text = vo.playerName;

		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(vo.playerPower);
		challengerPower.text = DI18n.T("gamecenter.challenge.power", powerDict);;

		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);
	}
}
