/*
 * Reads a tier row in fixed order: the tier name, march_num, init_num and assign_num as integers,
 * then march_limit as a float.
 */
using System;
using KBN.DataTable;

public class CSV_Tier : IDataItem
{
	public string tier;
	public int march_num;
	public int init_num;
	public int assign_num;
	public float march_limit;
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.tier = strs[index++];
		this.march_num = int.Parse(strs[index++]);
		this.init_num = int.Parse(strs[index++]);
		this.assign_num = int.Parse(strs[index++]);
		this.march_limit = float.Parse(strs[index++]);
	}

	
}
