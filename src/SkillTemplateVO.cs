/*
 * Holds one row of the skill template table, parsed in a fixed order of eight columns from a
 * delimited line.
 */
using System;
using KBN.DataTable;

public class SkillTemplateVO : IDataItem
{
    public int id;
    public string name;
    public int max_level_increase_for_merge;
    public int skill_type;
    public string category;
    public string target;
    public int[] boosts;
    public int rate_template;

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        string[] field = text.Split(splitChar);
        this.id = int.Parse(field[index++]);
        this.name = field[index++];
        this.max_level_increase_for_merge = int.Parse(field[index++]);
        this.skill_type = int.Parse(field[index++]);
        this.category = field[index++];
        this.target = field[index++];
        // Every ';'-separated part must parse as an int. For example, "5;10;20" gives three
        // boosts, while an empty cell yields one empty part and makes int.Parse throw.
        string[] boosts = field[index++].Split(';');
        this.boosts = new int[boosts.Length];
        for(int i = 0; i < boosts.Length; i++)
        {
            this.boosts[i] = int.Parse(boosts[i]);
        }
        this.rate_template = int.Parse(field[index++]); 
    }
}
