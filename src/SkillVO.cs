/*
 * Reads one skill row from a delimited line, taking twelve columns in fixed order and parsing the
 * ID and count columns as integers.
 */
using UnityEngine;

public class SkillVO : KBN.DataTable.IDataItem
{
	public int ID;//技能ID
	public int prebhID;//施放技能行为ID
	public int atkbhID;//击中目标行为ID
    public int bkbhID;// buffed by skill hit行为ID
    public string Effect;//攻击范围内的目标
	public int EffectBH;//攻击范围内的目标行为
	public string aftTar;//最终攻击目标
	public int moveAnim;//施法的移动动作
	public string name;//技能的名字
	public string iconName;  //技能Icon
	public int hitCount; // 命中次数（例用于AOE伤害飘字)
	public bool isSpecial;  //是否为特殊cmd处理
	
	public SkillVO()
	{
	}

	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		
		string[] tmpStr = text.Split(splitChar);
		
		ID = int.Parse(tmpStr[index++]);
		prebhID = int.Parse(tmpStr[index++]);
		atkbhID = int.Parse(tmpStr[index++]);
        bkbhID = int.Parse(tmpStr[index++]);
        Effect = tmpStr[index++];
		EffectBH = int.Parse(tmpStr[index++]);
		aftTar = tmpStr[index++];
		moveAnim = int.Parse(tmpStr[index++]);
		name = tmpStr[index++];
		// Trimmed of surrounding whitespace; DragonVO copies this value as a dragon's HUD skill
		// icon.
		iconName = tmpStr[index++].Trim();
		hitCount = int.Parse(tmpStr[index++]);
        // Any nonzero integer, such as 2, sets isSpecial; only 0 clears it.
        isSpecial = (int.Parse(tmpStr[index++]) == 0) ? false : true;
	}
}
