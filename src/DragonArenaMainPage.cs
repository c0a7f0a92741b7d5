/*
 * Shows a scrollable list of arenas and the number of tickets the player owns. Awake connects the
 * TableView's row callbacks to this page and sets the label texts. SetData later supplies the
 * arena list and reloads the table, which then calls back into GetItemCount, GetItem and
 * ItemHeight. Each row's enter click comes back through OnEnterArena and is passed on to
 * requestEnterArenaHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**

UI for DragonArena main page

*/

public class DragonArenaMainPage : MonoBehaviour, IUIPage
{
	#region implement IUIPage
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	#endregion

	/// <summary>
	/// Receives the arena id when a row's enter button is used; while it is null, clicks do
	/// nothing.
	/// </summary>
	public DragonArenaEntryItem.RequestEnterHandler requestEnterArenaHandler;

	private object data;
	/// <summary>
	/// Holds a reference to the caller's list, not a copy. It stays null until SetData runs, and
	/// the row count treats null as zero rows.
	/// </summary>
	private List<DragonArenaProxy.DragonArenaBaseInfoVO> _arenaInfos;

	public DragonArenaEntryItem itemTemplate;
	[AutoBind]
	public TableView tvArenas;
	[AutoBind]
	public UILabel lblIntroduction;
	[AutoBind]
    public UISprite sprTicket;
	[AutoBind]
	public UILabel lblTicket;

	public UIAnchorAdjustor adjustor;
	public float itemHeight = 200;

	#region implement IUIPage
	public object Data{get{return data;} set{data = value;}}
	#endregion

	#region implement MonoBehaviour
	public void Awake()
	{
		// Runs before any SetData call reaches adjustor.UpdateLayout.
		adjustor.GetOrgOffsets();
		tvArenas.itemForRowAtIndexPath = GetItem;
		tvArenas.numOfRows = GetItemCount;
		tvArenas.heightForRowAtIndexPath = ItemHeight;

		lblIntroduction.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.arenalist.info");
		lblTicket.text  = PrivetorUtilities.DI18n.T("dialogs.dragonarena.arenalist.tickerowned");
	}

	public void Open()
	{

	}

	public void Close()
	{

	}

	#endregion

	#region implement

	void OnEnterArena(int arenaid)
	{
		if(requestEnterArenaHandler != null)
        	   requestEnterArenaHandler(arenaid);
	}

	ListItem GetItem(TableView tableView, int index)
	{
		DragonArenaEntryItem item = tableView.DequeueReusableItem(DragonArenaEntryItem.TypeName) as DragonArenaEntryItem;
		if(item == null)
			item = tableView.CreatNewItem(itemTemplate) as DragonArenaEntryItem;
		
		item.enterHandler = OnEnterArena;
			
		// If _arenaInfos is null the count is 0, so index < 0 fails and the list is never read. An
		// index out of range returns a recycled row that keeps whatever data it last had.
		if(index >= 0 && index < GetItemCount(tableView) && index < _arenaInfos.Count)
			item.SetData(_arenaInfos[index]);

		return item;
	}

	int GetItemCount(TableView tableView)
	{
		if(_arenaInfos == null)
			return 0;
		return _arenaInfos.Count;
	}

	float ItemHeight(TableView tableView, int index)
	{
		return itemHeight;
	}

	public void ClearData()
	{
		if(_arenaInfos != null)
		{
			// Empties the same list object that was passed to SetData, so the caller's list is
			// cleared too. With no list yet, nothing is reloaded.
			_arenaInfos.Clear();
			tvArenas.ReloadData();
		}
	}

	public void SetData(int ticketLeft)
	{
		lblTicket.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.arenalist.tickerowned") + ": " + ticketLeft;
		adjustor.UpdateLayout();
	}

	public void SetData(int ticketLeft, List<DragonArenaProxy.DragonArenaBaseInfoVO> arenas)
	{
		_arenaInfos = arenas;
		tvArenas.ReloadData();

		lblTicket.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.arenalist.tickerowned") + ": " + ticketLeft;
		adjustor.UpdateLayout();
	}

	#endregion
}
