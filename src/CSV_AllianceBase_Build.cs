/*
 * Reads one alliance-base building row: a name, an integer power where an empty column counts as
 * 0, and the raw requirement text.
 */
using KBN.DataTable;
using System;

public class CSV_AllianceBase_Build : IDataItemParseHelper, IDataItem {
    public string name;
    public int power; // 建筑影响力
    /// <summary>
    /// Kept unparsed. GetStringIntValue, from the base class, can turn it into an item-to-quantity
    /// dictionary.
    /// </summary>
    public string req_items; // 需求道具(道具ID*数量|道具ID2*数量2)，例如：20000027*100|20000002*200
	public void LoadFromText(string text, char splitChar){
		int index = 0;
		string[] csvArr = text.Split(splitChar);
		this.name = csvArr[index];
		index++;
		this.power = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.req_items = csvArr[index];
		index++;
	}
}
