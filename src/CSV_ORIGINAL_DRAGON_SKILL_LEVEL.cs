/*
 * Holds one dragon's skill values at one skill level, with nested parsers for the packed columns.
 */
using System;
using KBN.DataTable;

public class CSV_ORIGINAL_DRAGON_SKILL_LEVEL : IDataItem
{
	public string dragon_name;
	public int skill_level;
	public string[] skill_2_targets;
	public AttrValueList skill_2_effects;
	public float skill_3_x;
	public float skill_3_y;
	public TargetAttr skill_4_target;
	public float skill_4_x;
	public float skill_4_b;
	public int skill_4_z;
    /// <summary>
    /// Splits on '|' and then '*': "a*1.5|b*2" gives two entries with values 1.5 and 2. An entry
    /// without '*' throws on the [1] index.
    /// </summary>
    public class AttrValueList
    {
        public dataInfo[] data;
        public AttrValueList(string text) {
            string[] temp = text.Split('|');
            int len = temp.Length;
            data = new dataInfo[len];
            for (int i = 0; i < len; i++) {
                data[i] = new dataInfo(temp[i]);
            }
        }
        public class dataInfo {
            public string attr;
            public float value;
            public dataInfo(string text) {
                attr = text.Split('*')[0];
                value = float.Parse(text.Split('*')[1]);
            }
        }
    }
    /// <summary>
    /// Keeps only the text before the first '*'; order is left null.
    /// </summary>
    public class TargetAttr
    {
        public string attr;
        public string order;
        public TargetAttr(string text) {
            attr = text.Split('*')[0];
        }
    }
	/// <summary>
	/// Ten columns in fixed order; skill_2_targets is a '|' list, and the skill_2 and skill_4
	/// columns are parsed by AttrValueList and TargetAttr.
	/// </summary>
	public void LoadFromText(string text, char splitChar)
	{
		int index = 0;
		string[] strs = text.Split(splitChar);
		this.dragon_name = strs[index++];
		this.skill_level = int.Parse(strs[index++]);
        this.skill_2_targets = strs[index++].Split('|');
        this.skill_2_effects = new AttrValueList(strs[index++]);
		// float.Parse here follows the current culture's decimal separator.
		this.skill_3_x = float.Parse(strs[index++]);
		this.skill_3_y = float.Parse(strs[index++]);
        this.skill_4_target = new TargetAttr(strs[index++]);
        this.skill_4_x = float.Parse(strs[index++]);
		this.skill_4_b = float.Parse(strs[index++]);
		this.skill_4_z = int.Parse(strs[index++]);
	}
}
