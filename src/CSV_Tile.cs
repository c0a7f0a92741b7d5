/*
 * Reads a tile definition row: tile, integer level and score, npc, category and target text, then
 * a float value.
 */
using System;
using KBN.DataTable;

public class CSV_Tile : IDataItem
{
	public string tile;
	public int level;
	public int score;
	public string npc;
	public string category;
	public string target;
	public float value;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.tile = strs[index++];
		this.level = int.Parse(strs[index++]);
		this.score = int.Parse(strs[index++]);
		this.npc = strs[index++];
		this.category = strs[index++];
		this.target = strs[index++];
		 // An empty last column is read as "0", so float.Parse does not fail on it.
		 value = float.Parse(strs[index] == string.Empty ? "0" : strs[index]);
	}

	
}
