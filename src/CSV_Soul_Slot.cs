/// <summary>
/// Holds one soul slot row: LoadFromText splits the text on splitChar and parses the first four
/// fields as integers, in declared order.
/// </summary>
public class CSV_Soul_Slot : KBN.DataTable.IDataItem
{
	public int id;
	public int building_level;
	public int slots;
	public int max_level;
	
	#region IDataItem members
	public void LoadFromText (string text, char splitChar = ',')
	{
		int csvIndex = 0;
		
		string[] chunks = text.Split(splitChar);
		
		id = int.Parse(chunks[csvIndex++]);
		building_level = int.Parse(chunks[csvIndex++]);
		slots = int.Parse(chunks[csvIndex++]);
		max_level = int.Parse(chunks[csvIndex++]);
	}
	#endregion
}
