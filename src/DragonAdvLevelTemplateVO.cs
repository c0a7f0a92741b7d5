/*
 * Parses one delimited text row into a dragon type, a level and seven long-valued element stats,
 * reading the columns strictly in order.
 */
using UnityEngine;
using KBN.DataTable;

public class DragonAdvLevelTemplateVO : IDataItem
{
    public string dragonType;
    public int dragonLevel;

    public long elementAttack;
    public long elementPenetrate;
    public long elementDefense;
    public long elementCrit;
    public long elementOffset;
    public long elementBlock;
    public long elementDestruct;

    public DragonAdvLevelTemplateVO()
    {

    }

    public void LoadFromText(string text, char splitChar)
    {
        int count = 0;

        string[] words = text.Split(splitChar);

        dragonType = words[count++];
        dragonLevel = int.Parse(words[count++]);
        // The third column is stepped over without being read, so the element stats start at the
        // fourth column.
        count++;
        elementAttack = long.Parse(words[count++]);
        elementPenetrate = long.Parse(words[count++]);
        elementDefense = long.Parse(words[count++]);
        elementCrit = long.Parse(words[count++]);
        elementOffset = long.Parse(words[count++]);
        elementBlock = long.Parse(words[count++]);
        elementDestruct = long.Parse(words[count++]);
    }
}
