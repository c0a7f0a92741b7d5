/*
 * Describes a minigame event: its texts, token and ruby costs for single and multi play, free-play
 * and display flags, end time and prize items. Play results give the won item index and the
 * multi-play rewards.
 */
using System;
using System.Collections.Generic;

public class MinigameEventVO
{
	public string Title;
	public string Description;
	public string Avatar;
	
	public int TokenCost;
	public int RubiesCost;
	public int MultiplayRubiesCost;
	public int MultiplayTokenCost;
	public bool IsFreePlay;
	public DateTime EndTime;
	public bool ShowInChrome;
	public bool ShowInCity;
	public IList<MinigameItemVO> Items;
}

public class MinigameItemVO
{
	public ItemManifestVO item;
	public string type;
	public int quantity;
	public int position;
}

public class MinigamePlayResultVO
{
	public int WonItemIndex;
	public IList<MinigameItemVO> MultiplayRewards;
	
	/// <summary>
	/// Counts as multi-play only when more than one reward came back; a single reward reads as a
	/// normal play.
	/// </summary>
	public bool IsMultiplay { get { return MultiplayRewards.Count > 1; } }
}
