/*
 * Parses one delimited row into a troop string followed by an integer tier.
 */
using KBN.DataTable;
public class Adv_Troop : IDataItem
{
    public string troop;
    public int tier;
    public void LoadFromText(string text, char splitChar)
    {
        string[] cols = text.Split(splitChar);
        int index = 0;
        troop = cols[index++];
        tier = int.Parse(cols[index++]);
    }
}
