/*
 * Parses one delimited text row into a dragon level's stats. The column order differs from the
 * field order: dragon_id, transform and upkeep come last.
 */
using UnityEngine;
using KBN.DataTable;

public class DragonLevelTemplateVO : IDataItem
{
	
	public int id;
	public int dragon_id;
	public int transform;
	public int level;
	public string item;
	public int totalExp;
	public int life;
	public int defense;
	public int melee;
	public int ranged;
	public int range;
	public int speed;
	public int load;
	public int might;
	public int upkeep;
	/// <summary>
	/// Nothing in this class assigns this field, so it stays null until other code sets it.
	/// </summary>
	public DragonAdvLevelTemplateVO advLevelTemplateVO;
	
	public static int ObjCount = 0;
	
	public void LoadFromText(string text, char splitChar)
	{
		int count = 0;
		
		string[] words = text.Split(splitChar);
	
		id = int.Parse(words[count++]);
		level = int.Parse(words[count++]);
		// Double quotes anywhere in the item column are removed, not only those at the ends.
		item = words[count++].Replace("\"", string.Empty);
		totalExp = int.Parse(words[count++]);
		life = int.Parse(words[count++]);
		melee = int.Parse(words[count++]);
		ranged = int.Parse(words[count++]);
		defense = int.Parse(words[count++]);
		range = int.Parse(words[count++]);
		speed = int.Parse(words[count++]);
		load = int.Parse(words[count++]);
		might = int.Parse(words[count++]);
		dragon_id = int.Parse(words[count++]);
		transform = int.Parse(words[count++]);
		upkeep = int.Parse(words[count++]);
		// This static count is shared across instances and grows once per parsed row.
		ObjCount ++;
	}
}
