/*
 * Table row of user id and realm id, parsed from the first two delimited columns.
 */
using System;

using KBN;

public class CSV_Moderator_List : KBN.DataTable.IDataItem
{
	public int user_id;
    public int realm_id;

	public void LoadFromText( string text , char splitChar )
	{
		int index = 0;
		string[] attr = text.Split(splitChar);

		user_id = int.Parse( attr[index++] );
		realm_id = int.Parse( attr[index++] );
	}
}
