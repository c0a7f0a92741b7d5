/*
 * Reads a map area row: map, id and area text, an optional firstmatch, then the begin and end x/y
 * coordinates.
 */
using System;
using KBN.DataTable;

public class CSV_Map_Areas : IDataItem
{
	public string map;
	public string id;
	public string area;
	public int firstmatch;
	public int begin_x;
	public int begin_y;
	public int end_x;
	public int end_y;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.map = strs[index++];
		this.id = strs[index++];
		this.area = strs[index++];
		if (string.Empty != strs[index]) {
		this.firstmatch = int.Parse(strs[index]);
		}
		// The index steps past firstmatch even when that column is empty, so the coordinates stay
		// aligned.
		index += 1;
		this.begin_x = int.Parse(strs[index++]);
		this.begin_y = int.Parse(strs[index++]);
		this.end_x = int.Parse(strs[index++]);
		this.end_y = int.Parse(strs[index++]);
	}

	
}
