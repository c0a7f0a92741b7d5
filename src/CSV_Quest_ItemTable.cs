/*
 * Holds one quest row of four text columns: name, category, task type and affected target. The
 * values are stored without any parsing or conversion.
 */
using System;
using KBN.DataTable;

public class CSV_Quest_ItemTable : IDataItemParseHelper,IDataItem {

    public string name;
    public string category;
	public string task_type;
	public string task_affects;

	/// <summary>
	/// No empty-cell handling is needed because every column is kept as a string. A row with fewer
	/// than four columns still throws.
	/// </summary>
	public void LoadFromText(string text, char splitChar){
		int index = 0;
		string[] csvArr = text.Split(splitChar);

		this.name = csvArr[index] ;
		index++;

		this.category = csvArr[index] ;
		index++;

		this.task_type = csvArr[index];
		index++;

		this.task_affects = csvArr[index];
		index++;
	}
}
