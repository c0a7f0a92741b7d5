/*
 * Loads the soul buff, set and slot tables into static fields and reports success once all three
 * reads have delivered a table.
 */
using KBN;
using KBN.DataTable;

public class SoulDataTables
{
	// Data table share by every instance of this class
	public static DataTable TSoulBuff;
	public static DataTable TSoulSet;
	public static DataTable TSoulSlot;

	private static bool IsLoaded()
	{
		// A partial load counts as not loaded, so a later call rereads all three tables.
		return TSoulBuff != null && TSoulSet != null && TSoulSlot != null;
	}

	public static void ReadSoulDataTables(string gdsPostfix, System.Action sucCallBack, System.Action failCallBack)
	{
		if (IsLoaded())
		{
			if (sucCallBack != null)
				sucCallBack();
			return;
		}
		
		// Store the total number of data table has been loaded
		int loadedTotal = 0;
		int maxTables = 3;
		
		System.Action tableSucCallBack = delegate() {
			
			// The three delegates share this captured counter, so sucCallBack fires only on the
			// third success, when the count goes 1, 2, 3.
			loadedTotal ++;
			
			if (loadedTotal == maxTables && sucCallBack != null)
				sucCallBack();
		};
		
		System.Action<DataTable> soulBufSucCallBack = delegate(DataTable dt) {
			
			TSoulBuff = dt;
			
			tableSucCallBack();
		};
		
		System.Action<DataTable> soulSetSucCallBack = delegate(DataTable dt) {
			
			TSoulSet = dt;
			
			tableSucCallBack();
		};

		System.Action<DataTable> soulSlotSucCallBack = delegate(DataTable dt) {
			
			TSoulSlot = dt;
			
			tableSucCallBack();
		};

		// failCallBack is handed to each of the three reads.
		CSVReader.ReadCSV<CSV_Soul_Buf>("soul_buff", gdsPostfix, soulBufSucCallBack, failCallBack, true, new int[] {1, 2});
		CSVReader.ReadCSV<CSV_Soul_Set>("soul_set", gdsPostfix, soulSetSucCallBack, failCallBack, true, new int[] {1});
		CSVReader.ReadCSV<CSV_Soul_Slot>("soul_slot", gdsPostfix, soulSlotSucCallBack, failCallBack, true, new int[] {1});
	}
	public static void Clear()
	{
		// Nulling the tables makes IsLoaded false, so the next ReadSoulDataTables call reloads
		// them.
		TSoulBuff = null;
		TSoulSet = null;
		TSoulSlot = null;
	}
}
