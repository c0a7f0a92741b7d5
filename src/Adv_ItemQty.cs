/*
 * Parses one delimited row into tier, level and two item quantities, all read as integers in
 * column order; a non-numeric column makes int.Parse throw.
 */
using KBN.DataTable;
public class Adv_ItemQty : IDataItem
{
    public int adv_tier;
    public int adv_lv;
    public int refresh_item_qty;
    public int upgrade_item_qty;
    public void LoadFromText(string text, char splitChar)
    {
        string[] cols = text.Split(splitChar);
        int index = 0;
        adv_tier = int.Parse(cols[index++]);
        adv_lv = int.Parse(cols[index++]);
        refresh_item_qty = int.Parse(cols[index++]);
        upgrade_item_qty = int.Parse(cols[index++]);
    }
}
