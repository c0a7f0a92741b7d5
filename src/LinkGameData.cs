using System.Collections.Generic;

/// <summary>
/// One prize of the link game board: an item and its quantity. A board slot that is still closed
/// has no item name.
/// </summary>
public class LinkGameListItem
{
	public string item_name;
	public int quantity;
}

/// <summary>
/// The server's state of the player's link game: the prize groups of the board (each prize lies
/// twice on it), the prizes shown in the info panel, the board slots in order (opened ones hold
/// their prize), the player's tokens and the time of the last free refresh.
/// </summary>
public class CurrentLinkGameState
{
	public List<LinkGameListItem> common_group_items;
	public List<LinkGameListItem> special_group_items;
	public List<LinkGameListItem> display_items;
	public List<LinkGameListItem> game_state;
	public int tokens;
	public string last_free_refresh_time;
}

public class CurrentLinkGameStateOut
{
	public CurrentLinkGameState result;
}

/// <summary>
/// A new board after a refresh, with the player's rubies after paying for it.
/// </summary>
public class RefreshLinkGameInfo
{
	public List<LinkGameListItem> common_group_items;
	public List<LinkGameListItem> special_group_items;
	public List<LinkGameListItem> game_state;
	public int rubies;
	public string last_free_refresh_time;
}

public class RefreshLinkGameInfoOut
{
	public RefreshLinkGameInfo result;
}

/// <summary>
/// The answer to opening one slot: the prize in it, whether it completed a pair, the board, and
/// the player's items, tokens and rubies after paying.
/// </summary>
public class OpenLinkGameChest
{
	public bool is_pair;
	public LinkGameListItem open_item;
	public List<LinkGameListItem> game_state;
	public Dictionary<string, int> items;
	public int tokens;
	public int rubies;
	public string last_free_refresh_time;
}

public class OpenLinkGameChestOut
{
	public OpenLinkGameChest result;
}

/// <summary>
/// The answer to opening every closed slot at once.
/// </summary>
public class OpenAllLinkGameChest
{
	public List<LinkGameListItem> game_state;
	public Dictionary<string, int> items;
	public int rubies;
	public string last_free_refresh_time;
}

public class OpenAllLinkGameChestOut
{
	public OpenAllLinkGameChest result;
}

/// <summary>
/// What the link game's reward panels show: the event name and the prizes, the special ones apart.
/// </summary>
public class LinkGameShowInfo
{
	public string title;
	public List<LinkGameListItem> list;
	public List<LinkGameListItem> specialList;
}
