/*
 * Holds one row of the general template table and fills itself from a delimited text line through
 * LoadFromText.
 */
using System;
using System.Collections.Generic;
using KBN.DataTable;

public class GeneralTemplateVO : IDataItem
{
    public int id;
    public string name;
    public string icon;
    public int skill_type;
    public int quality;
    public int base_xp_for_absorb;
    public int max_level_increase_for_merge;   
    public int base_life;
    public int life_growth;
    public int base_attack;
    public int attack_growth;
    public int base_defense;
    public int defense_growth;
    public int base_leadership;
    public int leadership_growth;
    public int initial_level;
    public int initial_max_level;
    public Dictionary<int, SkillInfo> skills;
    public int initial_power;

    public class SkillInfo
    {
        public int initial_level;
        public int unlock_level;
        public int quality;
    }

    /// <summary>
    /// Reads 19 columns in a fixed order that must match the field order here. A missing column
    /// throws IndexOutOfRangeException, and a non-numeric value in an int column throws
    /// FormatException.
    /// </summary>
    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        string[] field = text.Split(splitChar);
        this.id = int.Parse(field[index++]);
        this.name = field[index++];
        this.icon = field[index++];
        this.skill_type = int.Parse(field[index++]);
        this.quality = int.Parse(field[index++]);
        this.base_xp_for_absorb = int.Parse(field[index++]);
        this.max_level_increase_for_merge = int.Parse(field[index++]);
        this.base_life = int.Parse(field[index++]);
        this.life_growth = int.Parse(field[index++]);
        this.base_attack = int.Parse(field[index++]);
        this.attack_growth = int.Parse(field[index++]);
        this.base_defense = int.Parse(field[index++]);
        this.defense_growth = int.Parse(field[index++]);
        this.base_leadership = int.Parse(field[index++]);
        this.leadership_growth = int.Parse(field[index++]);
        this.initial_level = int.Parse(field[index++]);
        this.initial_max_level = int.Parse(field[index++]);

        // The skills column is a ';'-separated list of
        // "skillId:quality:initial_level:unlock_level" entries. For example,
        // "101:2:1:5;102:3:1:10" gives two skills. Note that this order differs from the order of
        // the SkillInfo fields.
        string[] skillListKeyValue = field[index++].Split(';');
        skills = new Dictionary<int, SkillInfo>();
        foreach (string skillIdKeyValue in skillListKeyValue)
        {
            string[] skillid_quality = skillIdKeyValue.Split(':');
            // An entry that does not split into exactly four parts is skipped without error, so an
            // empty cell gives an empty dictionary. A repeated skill id makes Add throw.
            if (skillid_quality.Length == 4)
            {
                skills.Add(int.Parse(skillid_quality[0]), new SkillInfo() { quality = int.Parse(skillid_quality[1]), initial_level = int.Parse(skillid_quality[2]), unlock_level = int.Parse(skillid_quality[3]) });
            }
        }
        this.initial_power = int.Parse(field[index++]);
    }
}
