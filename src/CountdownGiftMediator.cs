/*
 * Drives the countdown gift dialog, a table of chests built from CountdownGiftProxy.Chests. On
 * creation it wires the table's row, count and height callbacks to this mediator and loads the
 * chest list. Each heartbeat refreshes the countdown on the first row. A claim response either
 * reloads the list or, once no chests remain, closes the dialog. Chest open clicks go to the proxy
 * as claim requests, and item clicks open a reward popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CountdownGiftMediator : DialogMediator<CountdownGiftDialog> 
{
	public new const string NAME = "countdownGiftMediator";
	/// <summary>
	/// Row source for the table. GetItemCount and GetItem both read it, so it must be set before
	/// ReloadData.
	/// </summary>
	private List<CountdownGiftVO.CountDownGift> _gifts = new List<CountdownGiftVO.CountDownGift>();

	public CountdownGiftMediator()
		: base("countdownGiftMediator", "COUNT_DOWN_GIFT_DIALOG")
	{ }

	public override void OnRegister()
	{
		base.OnRegister();
	}

	private CountdownGiftProxy CountdownGiftProxy
	{
		get { return (CountdownGiftProxy)Facade.RetrieveProxy("CountdownGiftProxy"); }
	}

	public override IList<string> ListNotificationInterests()
	{
		var list = base.ListNotificationInterests();
		list.Add("dailyactivitydatachanged");
		list.Add("heartBeatCmd");
		list.Add("countDownGiftClaimResponse");
		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
			case "heartBeatCmd":
				// Only row 0 shows a countdown. The cell lookup can yield null, and then nothing
				// is updated on this beat.
				CountdownGiftChest chest = DialogContentComponent.tvChests.CellForRowAtIndexPath(0) as CountdownGiftChest;
				if (chest != null)
				{
					UpdateOpenTime(chest);
				}
				
				break;
			case "dailyactivitydatachanged":

				break;

			case "countDownGiftClaimResponse":
				_gifts = CountdownGiftProxy.Chests;
				// When no chests are left, the dialog is closed by its id and the table is not
				// reloaded.
				if (_gifts.Count == 0)
				{
					DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
					dp.CloseDialogByID("COUNT_DOWN_GIFT_DIALOG");
					return;
				}

				DialogContentComponent.tvChests.ReloadData();
				break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		// The callbacks are assigned before the first ReloadData, so the table can ask for rows
		// while it reloads.
		DialogContentComponent.tvChests.itemForRowAtIndexPath = GetItem;
		DialogContentComponent.tvChests.numOfRows = GetItemCount;
		DialogContentComponent.tvChests.heightForRowAtIndexPath = ItemHeight;

		_gifts = CountdownGiftProxy.Chests;
		DialogContentComponent.tvChests.ReloadData();
		DialogContentComponent.InitPopupFrameBounds();
	}

	private void UpdateOpenTime(CountdownGiftChest gift)
	{
		// A NextClaimTime of 0 leaves lefttime at 0, which clears the time. For example, a next
		// claim at 1000 with server time 940 shows 60 seconds. At server time 1000 or later the
		// time is cleared.
		int nextClaimTime = CountdownGiftProxy.NextClaimTime;
		int lefttime = 0;
		if (nextClaimTime != 0)
		{
			lefttime = nextClaimTime - ApplicationVO.CurrentServerTime;
		}

		if (lefttime > 0)
		{
			string timeString = StringFormatter.FormatTime6(lefttime, 4);
			gift.SetTime(timeString);
		}
		else
		{
			gift.SetTime(null);
		}
	}

	//method for tableView
	private ListItem GetItem(TableView tableView, int index)
	{
		CountdownGiftChest item = (CountdownGiftChest)tableView.DequeueReusableItem(CountdownGiftChest.TypeName);
		if (item == null)
		{
			item = (CountdownGiftChest)tableView.CreatNewItem(DialogContentComponent.chestTemplate);
		}

		// An out-of-range index still returns a reused or new cell, but without data or handlers.
		if (index >= 0 && index < GetItemCount(tableView) && index < _gifts.Count)
		{
			item.openChestHandler = OpenChest;
			item.clickItemHandler = ClickItem;
			// The second argument is true for every row after the first.
			item.SetData(_gifts[index], index != 0);
			if (index == 0)
			{
				UpdateOpenTime(item);
			}
		}

		return item;
	}

	private int GetItemCount(TableView tableView)
	{
		return _gifts.Count;
	}

	private float ItemHeight(TableView tableView, int index)
	{
		// Rows after the first are shorter by LOCKED_HEIGHT_DIF. A chest with more than four items
		// gets one extra grid row. For example, five items at index 2 give RAW_HEIGHT + cellHeight
		// + cellPaddingVertical - LOCKED_HEIGHT_DIF.
		float heightDif = index == 0? 0 : CountdownGiftChest.LOCKED_HEIGHT_DIF;
		if (index >= 0 && index < GetItemCount(tableView) && index < _gifts.Count)
		{
			if (_gifts[index].items.Count <= 4)
			{
				return CountdownGiftChest.RAW_HEIGHT - heightDif;
			}

			return CountdownGiftChest.RAW_HEIGHT + ItemsGrid.cellHeight + ItemsGrid.cellPaddingVertical - heightDif;
		}

		return CountdownGiftChest.RAW_HEIGHT - heightDif;
	}

	private void OpenChest(int chestid)
	{
		CountdownGiftProxy.RequestClaimChest(chestid);
	}

	private void ClickItem(CountdownGiftInfoPanel.ItemVO item, Transform trans)
	{
		DialogContentComponent.popupFrame.OpenReward(item, trans);
	}
}
