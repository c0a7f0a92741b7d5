using System;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The conquests page of the fortress dialog: a row per wilderness the player holds, with its name,
/// level and place, a button that abandons it (abandonHandler) and one that shows it on the map
/// (goPositionHandler). Both pass the row's MapTerrainVO as the body of the event.
/// </summary>
public class Conquest : DScrollList
{
	public class Item : ListItem
	{
		public UILabel lblName;
		public UILabel lblCoord;
		public Conquest owner;

		public MapTerrainVO Terrain
		{
			get { return data as MapTerrainVO; }
			set
			{
				data = value;
				lblName.text = DI18n.T("map." + value.type.ToLower() + ".name") + " " + DI18n.T("common.level-abbreviation") + value.level;
				lblCoord.text = "[" + value.x + ", " + value.y + "]";
			}
		}

		void OnAbandon()
		{
			owner.OnAbandon(this);
		}

		void OnGoPosition()
		{
			owner.OnGoPosition(this);
		}
	}

	public Item itemTemplate;

	public event EventHandler<ListItem.ItemEventArgs> abandonHandler;
	public event EventHandler<ListItem.ItemEventArgs> goPositionHandler;

	public void CreateContent(PlayerVO player)
	{
		RemoveAll(true);
		if (player.player_wildernesses != null)
		{
			foreach (MapTerrainVO wild in player.player_wildernesses)
			{
				Item item = (Item)Instantiate(itemTemplate);
				item.owner = this;
				AddItem(item.gameObject);
				item.Terrain = wild;
			}
		}
	}

	private void OnAbandon(Item item)
	{
		if (abandonHandler != null)
		{
			abandonHandler(this, new ListItem.ItemEventArgs(item.Terrain, ListItem.ItemType.CLICK));
		}
	}

	private void OnGoPosition(Item item)
	{
		if (goPositionHandler != null)
		{
			goPositionHandler(this, new ListItem.ItemEventArgs(item.Terrain, ListItem.ItemType.CLICK));
		}
	}
}
