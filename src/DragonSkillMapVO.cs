/*
 * Parses one delimited row into a skill map entry that links a dragon, a skill name, a type and a
 * skill position.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using KBN.DataTable;

public class DragonSkillMapVO : IDataItem
{
	public int guid;
	public string dragon;
	public string name;
	public string type;
	public int skillPosition;
	public static int ObjCount = 0;
	
	public void LoadFromText(string text, char splitChar)
	{
		int count = 0;
		
		string[] words = text.Split(splitChar);
		// Surrounding double quotes are trimmed from every column in place, before any column is
		// parsed.
		StaticCorrectStr.CorrectStr(words);
		guid  = int.Parse(words[count++]);
		dragon = words[count++];
		name = words[count++];
		type = words[count++];
		skillPosition = int.Parse(words[count++]);
		ObjCount ++;
	}
}
