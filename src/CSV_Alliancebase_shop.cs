/*
 * Reads one alliance-base shop row of fourteen columns: id, item id, token price, nine resource
 * prices, then required buildings and items as "key*count|key*count" text.
 * GetExchangeConditionItem turns the row into an ExchangeConditionItem. The requirement strings
 * are parsed by the base class's GetStringIntValue, and the resource prices are gathered into a
 * dictionary keyed by lowercase resource name. Token and id are not part of that condition object.
 */
using System;
using KBN.DataTable;
using System.Collections.Generic;

public class CSV_Alliancebase_shop : IDataItemParseHelper,IDataItem {
    public int id; // id
    public string item; // 道具ID
    public int token; // 所需代币
    public int food; // 所需粮食
    public int wood; // 所需木材
    public int ore; // 所需矿石
    public int stone; // 所需石材
    public int gold; // 所需金币
    public int water; // 所需水资源
    public int nightshade; // 所需夜之草
    public int earth; // 所需地之魂
    public int fire; // 所需火之魂
    public string req_buildings; // 需求建筑(建筑名*等级|建筑名2*等级2)
    public string req_items; // 需求道具(道具ID*数量|道具ID2*数量2)
    /// <summary>
    /// Columns are read strictly by position, with empty numeric cells as 0. A short row throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void LoadFromText(string text, char splitChar){
		int index = 0;
		string[] csvArr = text.Split(splitChar);
		this.id = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		// The item id stays a string, not an int like id.
		this.item = csvArr[index];
		index++;
		this.token = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.food = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.wood = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.ore = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.stone = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.gold = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.water = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.nightshade = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.earth = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.fire = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.req_buildings = csvArr[index];
		index++;
		this.req_items = csvArr[index];
		index++;
	}

    /// <summary>
    /// Builds a fresh condition with fresh dictionaries on every call, so callers may change the
    /// result without affecting this row.
    /// </summary>
    public AllianceBaseManifestResponse.ExchangeConditionItem GetExchangeConditionItem()
    {
        AllianceBaseManifestResponse.ExchangeConditionItem condition = new AllianceBaseManifestResponse.ExchangeConditionItem();
        condition.req_buildings = GetStringIntValue(this.req_buildings);
        condition.req_items = GetStringIntValue(this.req_items);
        // All nine resources are always present, including those that cost 0.
        Dictionary<string, int> resources = new Dictionary<string, int>();
        resources.Add("food", this.food);
        resources.Add("wood", this.wood);
        resources.Add("ore", this.ore);
        resources.Add("stone", this.stone);
        resources.Add("gold", this.gold);
        resources.Add("water", this.water);
        resources.Add("nightshade", this.nightshade);
        resources.Add("earth", this.earth);
        resources.Add("fire", this.fire);
        condition.req_resources = resources;
        return condition;
    }
}
