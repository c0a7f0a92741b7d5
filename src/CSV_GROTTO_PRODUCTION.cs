/// <summary>
/// Parses one separator-split line into a relic value, its base production, a bonus probability and
/// the raw bonus item text, in that order.
/// </summary>
public class CSV_GROTTO_PRODUCTION : global::KBN.DataTable.IDataItem
{
	public int relic;

	public int production;

	public float bonus_probability;

	public string bonus_item;

	public void LoadFromText(string text, char splitChar)
	{
		int num = 0;
		string[] array = text.Split(new char[]
		{
			splitChar
		});
		this.relic = int.Parse(array[num++]);
		this.production = int.Parse(array[num++]);
		this.bonus_probability = float.Parse(array[num++]);
		this.bonus_item = array[num++];
	}
}
