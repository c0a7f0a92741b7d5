/*
 * Table row of server type and level, both kept as text from the first two columns.
 */
using System;

using KBN;

public class CSV_World_Chat_Lv : KBN.DataTable.IDataItem
{
	public string server_type;
	public string level;

	public void LoadFromText( string text , char splitChar )
	{
		int index = 0;
		string[] attr = text.Split(splitChar);

		server_type 				= attr[index++];
		level 						= attr[index];
	}
}
