/*
 * Holds one row of a delimited data table: LoadFromText splits the text by splitChar and reads
 * tier and stage as integers, then three item strings, in column order.
 */
using KBN.DataTable;
public class Adv_Item : IDataItem
{
    public int adv_tier;
    public int adv_stage;
    public string refresh_item;
    public string upgrade_item;
    public string guarante_item;
    public void LoadFromText(string text, char splitChar)
    {
        string[] cols = text.Split(splitChar);
        int index = 0;
        adv_tier = int.Parse(cols[index++]);
        adv_stage = int.Parse(cols[index++]);
        refresh_item = cols[index++];
        upgrade_item = cols[index++];
        guarante_item = cols[index++];
    }
}
