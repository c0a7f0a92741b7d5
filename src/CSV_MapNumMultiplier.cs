/*
 * Reads key, sub_key and an integer value. int.Parse throws if the third column is empty.
 */
using System;
using KBN.DataTable;

public class CSV_MapNumMultiplier : IDataItem
{
	public string key;
	public string sub_key;
	public int value;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.key = strs[index++];
		this.sub_key = strs[index++];
		this.value = int.Parse(strs[index++]);
	}
	
}
