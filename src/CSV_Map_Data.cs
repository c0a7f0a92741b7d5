/*
 * Reads a tile position row: the tile type, then level, x and y as integers.
 */
using System;
using KBN.DataTable;

public class CSV_Map_Data : IDataItem
{
	public string tileType;
	public int level;
	public int x;
	public int y;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.tileType = strs[index++];
		this.level = int.Parse(strs[index++]);
		this.x = int.Parse(strs[index++]);
		this.y = int.Parse(strs[index++]);
	}

	
}
