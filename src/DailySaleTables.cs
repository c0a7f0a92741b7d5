/// <summary>
/// Holds the daily sale item table, loaded from the daily_sale_item CSV, as static shared state.
/// IsLoaded turns true once ReadCSVS stores the table, and Clear drops it. The load counter fires
/// the success callback after the single table arrives.
/// </summary>
public class DailySaleTables {

    public static KBN.DataTable.DataTable TDailySaleItem;

    public static bool IsLoaded() {
        return TDailySaleItem != null;
    }

    /// <summary>
    /// Read CSVs
    /// </summary>
    public static void ReadCSVS(System.Action sucCallBack, System.Action failCallBack) {
        int loadedIndex = 0;
        CSVReader.ReadCSV<CSV_DAILY_SALE_ITEM>("daily_sale_item", string.Empty, delegate (KBN.DataTable.DataTable table) {
            TDailySaleItem = table;

            loadedIndex++;
            if (loadedIndex == 1) {
                if (sucCallBack != null) {
                    sucCallBack();
                }
            }
        }, failCallBack, true, new int[]{ 0, 1});

    }

    public static void Clear() {
        TDailySaleItem = null;
    }
}
