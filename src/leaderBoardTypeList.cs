/*
 * Scroll list of leaderboard categories. Start clones the item template for might, might gained
 * and troops killed, then adds experience and glory rows when their feature flags are on, giving
 * three to five rows. Each row's click passes through ClickItem to the single clickItemHandler
 * delegate, which LeaderBoardTypeSwapPanel assigns.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class LeaderBoardTypeList : DScrollList, IUIPage
{
	public LeaderBoardTypeListItem itemTemplate;
	
	public delegate void	ClickItemHandler(string	type, string title);
	public ClickItemHandler	clickItemHandler;
	
	public event EventHandler OpeningComplete;
	
	public event EventHandler ClosingComplete;
	
	public event EventHandler GoBack;
	
	object data;
	
	/// <summary>
	/// Forwards to DScrollList's Awake so the base list setup still runs.
	/// </summary>
	void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
		LeaderBoardTypeListItem item = null;
		
		// Each row is added to the list before its fields are set. Its sprite name is
		// "leaderboard_" plus the type key, so the art names have to match the type constants.
		item = (LeaderBoardTypeListItem)Instantiate(itemTemplate);
		AddItem(item.gameObject);
		item.title.text			= DI18n.T("dialogs.tab.might");
		item.description.text		= DI18n.T("leaderboard.might.description");
		item.type						= LeaderBoardResponse.MIGHT_TYPE;
		item.image.spriteName		= "leaderboard_" + LeaderBoardResponse.MIGHT_TYPE;
		item.clickItemHandler			= ClickItem;
		// Centring measures the label sizes, so it has to run after the texts are set.
		item.TextAlignCenter();
		
		item = (LeaderBoardTypeListItem)Instantiate(itemTemplate);
		AddItem(item.gameObject);
		item.title.text			= DI18n.T("dialogs.tab.might-gained");
		item.description.text		= DI18n.T("leaderboard.might-gained.description");
		item.type						= LeaderBoardResponse.MIGHT_GAINED_TYPE;
		item.image.spriteName		= "leaderboard_" + LeaderBoardResponse.MIGHT_GAINED_TYPE;
		item.clickItemHandler			= ClickItem;
		item.TextAlignCenter();
		
		item = (LeaderBoardTypeListItem)Instantiate(itemTemplate);
		AddItem(item.gameObject);
		item.title.text			= DI18n.T("dialogs.tab.troop-killed");
		item.description.text		= DI18n.T("leaderboard.troop-killed.description");
		item.type						= LeaderBoardResponse.TROOP_KILLED_TYPE;
		item.image.spriteName		= "leaderboard_" + LeaderBoardResponse.TROOP_KILLED_TYPE;
		item.clickItemHandler			= ClickItem;
		item.TextAlignCenter();
		
		// The experience row appears only when power is separated from player level.
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
		{
			item = (LeaderBoardTypeListItem)Instantiate(itemTemplate);
			AddItem(item.gameObject);
			item.title.text			= DI18n.T("dialogs.tab.exp");
			item.description.text		= DI18n.T("leaderboard.exp.description");
			item.type						= LeaderBoardResponse.EXP_TYPE;
			item.image.spriteName		= "leaderboard_" + LeaderBoardResponse.EXP_TYPE;
			item.clickItemHandler			= ClickItem;
			item.TextAlignCenter();
		}
		
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
		{
			item = (LeaderBoardTypeListItem)Instantiate(itemTemplate);
			AddItem(item.gameObject);
			item.title.text			= DI18n.T("dialogs.tab.glory");
			item.description.text		= DI18n.T("leaderboard.glory.description");
			item.type						= LeaderBoardResponse.GLORY_TYPE;
			item.image.spriteName		= "leaderboard_" + LeaderBoardResponse.GLORY_TYPE;
			item.clickItemHandler			= ClickItem;
			item.TextAlignCenter();
		}
	}
	
	/// <summary>
	/// Passes the row's type and title text on unchanged.
	/// </summary>
	public void ClickItem(string type, string title)
	{
		clickItemHandler(type, title);
	}
	
	/// <summary>
	/// Stores whatever value the page host assigns; nothing in this class reads it.
	/// </summary>
	public virtual object Data
	{
		get
		{
			return this.data;
		}
		set
		{
			data = value;
		}
	}
	
	public virtual void Open( )
	{
	}
	
	public virtual void Close( )
	{
	}
	
}
