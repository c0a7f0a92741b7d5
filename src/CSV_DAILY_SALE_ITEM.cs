/*
 * Holds one row of the daily sale item table, filled by LoadFromText from a single delimited text
 * line.
 */
using UnityEngine;
using System;
using KBN.DataTable;

public class CSV_DAILY_SALE_ITEM : KBN.DataTable.IDataItem {
    public int daily_sale_id;
    public string item;
    public int sale_price;
    public int max_times;

    /// <summary>
    /// Fields are read strictly in this order; int.Parse throws on a non-numeric field, and a line
    /// with fewer than four fields throws IndexOutOfRangeException.
    /// </summary>
    public void LoadFromText(string text, char splitChar) {
        int index = 0;
        string[] content_array = text.Split(splitChar);
        this.daily_sale_id = int.Parse(content_array[index++]);
        this.item = content_array[index++];
        this.sale_price = int.Parse(content_array[index++]);
        this.max_times = int.Parse(content_array[index++]);
    }
}
