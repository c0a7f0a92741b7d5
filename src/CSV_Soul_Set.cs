/// <summary>
/// A row of soul_set: the extra buff of a full circle of souls whose lowest level is level.
/// Columns id, level, value; the table is keyed by level.
/// </summary>
public class CSV_Soul_Set : KBN.DataTable.IDataItem
{
	public int id;
	public int level;
	public float value;

	#region IDataItem members
	public void LoadFromText (string text, char splitChar = ',')
	{
		int csvIndex = 0;

		string[] chunks = text.Split(splitChar);

		id = int.Parse(chunks[csvIndex++]);
		level = int.Parse(chunks[csvIndex++]);
		value = float.Parse(chunks[csvIndex++], System.Globalization.CultureInfo.InvariantCulture);
	}
	#endregion
}
