/*
 * Table row for one challengeable friend. UpdateContent shows the name, formatted power, portrait
 * and a checkbox set from playerSelected. OnClick copies the checkbox state back into that flag
 * before passing it to OnCheck.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;

public class ChallengeFriendsListItem : DListItem
{
	public static string TypeName = "ChallengeFriendsListItem";
	public override string Type { get { return TypeName; } }
	
	public UILabel challengerName;
	public UILabel challengerPower;
	public UITexture challengerPhoto;
	public UICheckbox challengerCheckBox;

	/// <summary>
	/// Null when the row's data is not a ChallengeVO.
	/// </summary>
	private ChallengeVO 	  vo { get {return data as ChallengeVO;} }

	public override void UpdateContent ()
	{
		challengerName.text = vo.playerName;

		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(vo.playerPower);
		challengerPower.text = DI18n.T("gamecenter.challenge.power", powerDict);;

		challengerCheckBox.isChecked = vo.playerSelected;
		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);
	}

	private void OnClick () 
	{
		// Storing the state on the data object means a later UpdateContent for this friend shows
		// the same tick.
		vo.playerSelected = challengerCheckBox.isChecked;
		OnCheck (challengerCheckBox.isChecked);
		Debug.Log ("---------------clicked" + challengerCheckBox.isChecked);
	}
}
