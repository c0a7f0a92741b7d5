/// <summary>
/// Parses one separator-split line into a building level followed by its fractional buff.
/// </summary>
public class CSV_GROTTO_BUFF : global::KBN.DataTable.IDataItem
{
	public int level;

	public float buff;

	public void LoadFromText(string text, char splitChar)
	{
		int num = 0;
		string[] array = text.Split(new char[]
		{
			splitChar
		});
		this.level = int.Parse(array[num++]);
		this.buff = float.Parse(array[num++]);
	}
}
