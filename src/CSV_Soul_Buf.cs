/// <summary>
/// A row of soul_buff: the buff a soul of a type gives at a level. Columns id, type, level,
/// value; the table is keyed by type and level.
/// </summary>
public class CSV_Soul_Buf : KBN.DataTable.IDataItem
{
	public int id;
	public string type;
	public int level;
	public float value;

	#region IDataItem members
	public void LoadFromText (string text, char splitChar = ',')
	{
		int csvIndex = 0;

		string[] chunks = text.Split(splitChar);

		id = int.Parse(chunks[csvIndex++]);
		type = chunks[csvIndex++];
		level = int.Parse(chunks[csvIndex++]);
		value = float.Parse(chunks[csvIndex++], System.Globalization.CultureInfo.InvariantCulture);
	}
	#endregion
}
