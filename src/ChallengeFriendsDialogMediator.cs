/*
 * Mediates the challenge-friends dialog. An "update_challenge_friends" notification rebuilds
 * challengeFriendsList from friendsProxy.friends, keeping only friends who score below the
 * player's current might. The dialog's TableView reads that list through the CellOfList and
 * GetTotalNum delegates, and its row selection callbacks keep selectPlayerIds in step. The
 * challenge button sends one challenge to the selected ids together with myScore, then closes the
 * dialog and shows a toast.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;
using System;

public class ChallengeFriendsDialogMediator : DialogMediator<ChallengeFriendsDialog>
{
	public const string NAME = "challengeFriendsDialogMediator";
	/// <summary>
	/// Friends eligible for a challenge. The list is kept across dialog openings and replaced only
	/// by an update_challenge_friends notification.
	/// </summary>
	private readonly List<ChallengeVO> challengeFriendsList = new List<ChallengeVO>();
	
	/// <summary>
	/// Ids of the selected rows, held without duplicates. This list, not
	/// ChallengeVO.playerSelected, is what gets sent.
	/// </summary>
	private readonly List<string> selectPlayerIds = new List<string>();

	private ChallengeFriendsProxy friendsProxy;
	private DialogsProxy CurrentDialogProxy;
	/// <summary>
	/// Player's might at the last refresh. It serves both as the filter threshold and as the score
	/// sent with a challenge.
	/// </summary>
	long myScore;	
	
	public ChallengeFriendsDialogMediator():base(NAME, "challenge_friends_dialog")
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		friendsProxy = Facade.RetrieveProxy("challengeFriendsProxy") as ChallengeFriendsProxy;
		CurrentDialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);		
		// Resets the selection, both the id list and the per-row flags below, so a reopened dialog
		// starts with nothing ticked.
		selectPlayerIds.Clear();
		DialogContentComponent.challengePressed += HandleSendChallenge;
		// The table delegates must be in place before UpdateUI triggers ReloadData.
		DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
		DialogContentComponent.tableView.numOfRows = GetTotalNum;
		DialogContentComponent.tableView.selectRow = SelectRow;
		DialogContentComponent.tableView.deselectRow = DeSelectRow;

		foreach (ChallengeVO item in challengeFriendsList)
		{
			item.playerSelected = false;
		}


		UpdateUI();

		myScore = PlayerProxy.Instance.PlayerVO.might;
		DialogContentComponent.UpdatePower(myScore);
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests ();
		
		notificationInterests.Add ("update_challenge_friends");
		notificationInterests.Add ("update_challenge_photo");
		
		return notificationInterests;
	}
	
	public override void  HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);
		switch (notification.Name) 
		{
			case "update_challenge_friends":
				myScore = PlayerProxy.Instance.PlayerVO.might;
				DialogContentComponent.UpdatePower(myScore);
				challengeFriendsList.Clear();
				selectPlayerIds.Clear();
				foreach (ChallengeVO item in friendsProxy.friends)
				{
					// Only strictly lower scores qualify: with myScore 5000, a friend at 4999 is
					// listed and a friend at 5000 is not.
					if(item.playerScore < myScore)
					{
						item.playerSelected = false;
						challengeFriendsList.Add(item);
					}
				}
				UpdateUI();
				break;
			case "update_challenge_photo":
				UpdateUI();
				break;
			// Only the power label is refreshed here. The friend list keeps its earlier filter
			// until the next update_challenge_friends.
			case "PLAYER_UPDATED":
                myScore = PlayerProxy.Instance.PlayerVO.might;
				DialogContentComponent.UpdatePower(myScore);
				break;
		}
	}
	
	private void UpdateUI ()
	{
		// Skipped while there is no content component, so a notification that arrives before the
		// dialog exists only updates the stored list.
		if (CheckDialogIsOpened ()) 
		{
			if (challengeFriendsList != null) 
			{
				DialogContentComponent.SetEmpty(challengeFriendsList.Count == 0);
			}
			
			if (DialogContentComponent != null && DialogContentComponent.tableView != null) 
			{
				DialogContentComponent.tableView.ReloadData();
			}
		}
	}
	
	private void CloseDialog (object sender = null, EventArgs args = null)
	{
		CurrentDialogProxy.CloseDialogByID ("jobSpeedupDialog");
	}
	
	private bool CheckDialogIsOpened ()
	{
		return DialogContentComponent != null;
	}
	
	private void HandleSendChallenge (object sender , EventArgs e)
	{
		// With nothing selected, a confirmation asking the player to pick friends is shown instead
		// of a challenge being sent.
		if (selectPlayerIds.Count != 0)
		{
			GameCenterChallengeManager.SendChallengeFriends (
				DI18n.T("gamecenter.challenge.challenge-message"),
			    selectPlayerIds.ToArray(),
				myScore
				);
			CurrentDialogProxy.CloseDialogByID ("challenge_friends_dialog");
			
			ToasterProxy toaster = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
			toaster.ShowMessage(DI18n.T("gamecenter.challenger.challenge-sent-content"), "toaster_i");
		}
		else
		{
			ConfirmationVO confirmVO = new ConfirmationVO(
				DI18n.T("gamecenter.challenger.select-friends-content"), 
				DI18n.T("gamecenter.challenge.select-friends-title"), 
				false, 
				2, 
				string.Empty, 
				null, null);
			this.SendNotification ("showConfirmation", confirmVO);
		}
	}
	
	private ListItem CellOfList (TableView tableView, int index)
	{
		ChallengeFriendsListItem item = tableView.DequeueReusableItem(ChallengeFriendsListItem.TypeName) as ChallengeFriendsListItem;
		
		if (item == null) 
		{		
			item = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as ChallengeFriendsListItem;
		}
		
		// For an out-of-range index, the item is returned without its content being refreshed.
		if (index >= 0 && index < this.challengeFriendsList.Count)
		{
			item.ItemIndex = index;
			item.Data = challengeFriendsList[index];
			item.UpdateContent();
		}

		return item;
	}
	
	private int GetTotalNum(TableView tableView)
	{
		return challengeFriendsList != null ? challengeFriendsList.Count : 0;
	}

	private void SelectRow(TableView tableView, int index)
	{
		ChallengeVO item = challengeFriendsList[index];
		// The Contains guard stops an id from being added twice when a row is selected again.
		if(!selectPlayerIds.Contains(item.playerId))
		{
			selectPlayerIds.Add(item.playerId);
		}
		Debug.Log ("Add: "+item.playerId);
	}

	private void DeSelectRow(TableView tableView, int index)
	{
		ChallengeVO item = challengeFriendsList[index];
		// Remove does nothing when the id is not in the list.
		selectPlayerIds.Remove(item.playerId);
		Debug.Log ("Remove: "+item.playerId);
	}
}
