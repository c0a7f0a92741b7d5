/*
 * View for choosing friends to challenge. It sets its fixed texts in Start and raises
 * challengePressed when the button calls OnChallenge. A mediator drives the empty notice through
 * SetEmpty and the player's power label through UpdatePower.
 */
using UnityEngine;
using PrivetorUtilities;
using System.Collections.Generic;
using System;

public class ChallengeFriendsDialog : MonoBehaviour
{
	public	UIImageButton  challengeFriends;
	public 	UILabel		lblChallenge;
	public	UILabel 	lblPlayerPower;
	public	UILabel 	lblNoLowerFriends;
	public TableView tableView;
	public ChallengeFriendsListItem itemTemplate;
	
	public EventHandler	challengePressed;
	
	void Start()
	{
		lblChallenge.text = DI18n.T("common.challenge");
		lblNoLowerFriends.text =  DI18n.T("gamecenter.challenge.no-lower-friends");
	}
	
	void OnChallenge()
	{
		// Nothing happens when no handler is subscribed.
		if (challengePressed != null)
		{
			challengePressed(this, EventArgs.Empty);
		}
	}
	
	public void SetEmpty(bool  empty)
	{
		// The "no lower friends" notice is visible only when empty is true.
		lblNoLowerFriends.gameObject.SetActive(empty);
	}
	
	public void	UpdatePower(long power)
	{
		Dictionary<string, object> powerDict = new Dictionary<string, object>();
		powerDict["power"] = Utils.FormattedNumber(power);
		lblPlayerPower.text = DI18n.T("gamecenter.challenge.power", powerDict);
	}

}
