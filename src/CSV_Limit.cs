/*
 * Reads a two-column row into a limit name and its integer value.
 */
using System;
using KBN.DataTable;

public class CSV_Limit : IDataItem
{
	public string limit;
	public int value;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.limit = strs[index++];
		this.value = int.Parse(strs[index++]);
	}

	
}
