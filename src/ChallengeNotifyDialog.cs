/*
 * View for an incoming challenge. Awake fills the fixed button and description texts, and
 * UpdateContent shows the player's own power beside the challenger's name, power and portrait. The
 * accept and decline handlers report the choice through confirmHandler as true or false.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;
using System;

public class ChallengeNotifyDialog : MonoBehaviour
{
	public	UIImageButton  accept;
	public 	UILabel		acceptDesc;
	
	public	UIImageButton  decline;
	public 	UILabel		declineDesc;
	
	public	UILabel 	desc;
	public	UILabel 	playerPower;
	
	public	UILabel		challengerName;
	public	UILabel 	challengerPower;
	
	public	UITexture 	challengerPhoto;
	
	/// <summary>
	/// Must be assigned before either button is pressed; the mediator sets it when the dialog is
	/// created.
	/// </summary>
	public System.Action<bool>	confirmHandler;
	
	void Awake()
	{
		acceptDesc.text =  DI18n.T("gamecenter.challenge.accept");
		declineDesc.text = DI18n.T("gamecenter.challenge.decline");
		desc.text = DI18n.T("gamecenter.challenge.receive-challenge");
	}
	
	public void UpdateContent(ChallengeVO vo , long	 power)
	{
		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(power);
		playerPower.text = DI18n.T("gamecenter.challenge.your-power", powerDict);
		
		challengerName.text = vo.playerName;
		
		// A second dictionary keeps the challenger's value separate from the player's own.
		Dictionary<string, object> powerDict2 = new Dictionary<string, object>();
		powerDict2["power"] = Utils.FormattedNumber(vo.playerPower);
		challengerPower.text = DI18n.T("gamecenter.challenge.power", powerDict2);;
		
		challengerPhoto.mainTexture = GameCenterChallengeManager.GetPortrait(vo.playerId);
	}
	
	void OnAccept()
	{
		confirmHandler(true);
	}
	
	void OnDecline()
	{
		confirmHandler(false);
	}
}
