/*
 * Parses one delimited text row into a skill level entry. The last column packs an item descriptor
 * that is split into a single string and a list of integer ids. The static ObjCount tallies every
 * parsed row, and DragonSkillProxy uses it as the number of table keys to fetch.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using KBN.DataTable;
using System.Collections.Generic;

public class DragonSkillLevelsVO : IDataItem
{
	public int guid;
	public int id;
	public string name;
	public int level;
	public int cd;
	public float prop;
	public string attribute;
	public float percent;
	public int rounds;
	public string dragon;
	public int dragonLevel;
	public ItemsStruct items;
	public static int ObjCount = 0;

	public void LoadFromText(string text, char splitChar)
	{
		int count = 0;
		
		string[] words = text.Split(splitChar);
		
		guid  = int.Parse(words[count++]);
		id = int.Parse(words[count++]);
		name = words[count++];
		level = int.Parse(words[count++]);
		cd = int.Parse(words[count++]);
		prop = float.Parse(words[count++]);
		attribute = words[count++];
		percent = float.Parse(words[count++]);
		rounds = int.Parse(words[count++]);
		dragon = words[count++];
		dragonLevel = int.Parse(words[count++]);
		// ItemsStruct is a struct whose list starts null, so Init must run before ids are added.
		items = new ItemsStruct();
		items.Init();
		// The last column must contain a '*'. For example, "x*101|102" gives blink "x" and itemIds
		// [101, 102]. A column without '*' throws on itemsArray[1].
		string[] itemsArray = words[count++].Split('*');
		items.blink = itemsArray[0];
		string[] itemNumbers = itemsArray[1].Split('|');
		for(int i = 0;i<itemNumbers.Length;i++)
		{
			items.itemIds.Add(int.Parse(itemNumbers[i]));
		}
		ObjCount ++;
	}

	public struct ItemsStruct
	{
		public string blink;
		public List<int> itemIds;

		public void Init()
		{
			itemIds = new List<int>();
		}

	}
	/// <summary>
	/// Resets only the level; every other field keeps its parsed value.
	/// </summary>
	public void Init()
	{
		level = 0;
	}
}
