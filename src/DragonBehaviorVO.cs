/*
 * Reads one row from a delimited line in fixed column order: dragonTypeID parsed as an integer,
 * then dragonName, hurtani, hurtsd, deadani and deadsd kept as raw text.
 */
using UnityEngine;
using System;

public class DragonBehaviorVO : KBN.DataTable.IDataItem
{
    public int dragonTypeID;
    public string dragonName;
    public string hurtani;
    public string hurtsd;
    public string deadani;
    public string deadsd;
    
    public DragonBehaviorVO()
    {
    }

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;

        string[] tmpStr = text.Split(splitChar);

        dragonTypeID = int.Parse(tmpStr[index++]);
        dragonName = tmpStr[index++];
        hurtani = tmpStr[index++];
        hurtsd = tmpStr[index++];
        deadani = tmpStr[index++];
        deadsd = tmpStr[index++];
    }
}
