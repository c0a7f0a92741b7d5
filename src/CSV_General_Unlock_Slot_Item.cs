/*
 * Table row read from one delimited line, with quality, index and item_use in that column order.
 */
using System;

using KBN;

public class CSV_General_Unlock_Slot_Item : KBN.DataTable.IDataItem
{
	public int quality;
	public int index;
	public int item_use;

	public void LoadFromText( string text , char splitChar )
	{
		int num = 0;
		// Fewer than three columns throws.
		string[] array = text.Split( splitChar );
		this.quality = int.Parse( array[num++] );
		this.index = int.Parse( array[num++] );
		this.item_use = int.Parse( array[num++] );
	}
}
