/*
 * Reads one flag row of name, position, unlock condition and value. An empty fourth column leaves
 * value at 0.
 */
using System;
using KBN.DataTable;

public class CSV_AllianceFlag : IDataItem
{
	public string name;
	public string position;
	public string unlock_condition;
	public int value;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.name = strs[index++];
		this.position = strs[index++];
		this.unlock_condition = strs[index++];
		string itemContent = strs[index++];
		if (!string.IsNullOrEmpty(itemContent))
		{
			this.value = int.Parse(itemContent);
		}
	}
	
}
