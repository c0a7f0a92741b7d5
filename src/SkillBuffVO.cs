/*
 * Reads one buff row from a delimited line: the first column parsed as the integer buffID, the
 * second kept as iconName.
 */
using UnityEngine;
using System;

public class SkillBuffVO : KBN.DataTable.IDataItem
{
    public int buffID;              // buff对应的ID
    public string iconName;         // buff对应的iconName

    public SkillBuffVO()
    {
    }

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;

        string[] tmpStr = text.Split(splitChar);

        buffID = int.Parse(tmpStr[index++]);
        iconName = tmpStr[index++];
    }
}
