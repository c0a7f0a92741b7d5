/*
 * Reads one alliance-base building upgrade row of fifteen columns in a fixed order: name, level,
 * time, nine resource costs, then three requirement strings. GetRequirementsVO turns the parsed
 * row into a RequirementsVO. Resource costs go in under fixed string keys. The three
 * "key*count|key*count" strings become dictionaries through the base class's GetStringIntValue.
 * LoadFromText must run first, because the VO is built only from the fields it sets.
 */
using KBN.DataTable;
using System;

public class CSV_AllianceBase_BuildingLevelUp : IDataItemParseHelper, IDataItem {
    public string name;
    public int level; // 建筑等级
    public int time; // 升级所需时间：秒
    public int food; // 升级所需粮食
    public int wood; // 升级所需木材
    public int ore; // 升级所需矿石
    public int stone; // 升级所需石材
    public int gold; // 升级所需金币
    public int water; // 升级所需水资源
    public int nightshade; // 升级所需夜之草
    public int earth; // 升级所需地之魂
    public int fire; // 升级所需火之魂
    public string req_buildings; // 需求建筑(建筑name*等级|建筑name2*等级2)，例如：hospital*2|mpg*3
    public string req_researches; // 需求科技(科技name*等级|科技name2*等级2)，例如：attribute_speed*1|defense_mastery*2|unit_ranged_attack*1
    public string req_items; // 需求道具(道具ID*数量|道具ID2*数量2)，例如：20000013*100|20000014*200
    /// <summary>
    /// Columns are read by position, so adding or reordering a column in the table means changing
    /// this sequence to match. A row with fewer than fifteen columns throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void LoadFromText(string text, char splitChar){
		int index = 0;
		string[] csvArr = text.Split(splitChar);
		this.name = csvArr[index];
		index++;
		// Each numeric column treats an empty cell as 0. Non-numeric text still throws
		// FormatException.
		this.level = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
		index++;
		this.time = int.Parse(csvArr[index] == string.Empty ? "0" : csvArr[index] );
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
		this.req_researches = csvArr[index];
		index++;
		this.req_items = csvArr[index];
		index++;
	}

    /// <summary>
    /// Builds a new RequirementsVO on each call. Resource keys use the lowercase field names.
    /// </summary>
    public RequirementsVO GetRequirementsVO()
    {
        RequirementsVO requirements = new RequirementsVO();
        requirements.level = this.level;
        requirements.time = this.time;
        requirements.resources.Add("food", this.food);
        requirements.resources.Add("wood", this.wood);
        requirements.resources.Add("ore", this.ore);
        requirements.resources.Add("stone", this.stone);
        requirements.resources.Add("gold", this.gold);
        requirements.resources.Add("water", this.water);
        requirements.resources.Add("nightshade", this.nightshade);
        requirements.resources.Add("earth", this.earth);
        requirements.resources.Add("fire", this.fire);
        // Item ids stay string keys. For example, "20000013*100|20000014*200" gives {"20000013":
        // 100, "20000014": 200}. An empty column gives an empty dictionary.
        requirements.items = GetStringIntValue(this.req_items);
        // For example, "hospital*2|mpg*3" becomes {"hospital": 2, "mpg": 3}. A repeated building
        // name makes Dictionary.Add throw.
        requirements.buildings = GetStringIntValue(this.req_buildings);
        requirements.research = GetStringIntValue(this.req_researches);
        return requirements;
    }
}
