/// <summary>
/// Orders items by ext_args.value converted with Convert.ToInt32, in ascending order, so sorting
/// puts the smallest value first. For example, 60 compared with 300 returns -1, and equal values
/// return 0.
/// </summary>
public class SpeedupItemsCompareByTime : System.Collections.Generic.IComparer<ItemManifestVO>
{
	public int Compare(ItemManifestVO itemA, ItemManifestVO itemB)
	{
		if (System.Convert.ToInt32(itemA.ext_args.value) > System.Convert.ToInt32(itemB.ext_args.value))
		{
			return 1;
		}
		else if (System.Convert.ToInt32(itemA.ext_args.value) == System.Convert.ToInt32(itemB.ext_args.value))
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
}
