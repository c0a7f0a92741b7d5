using System.Collections.Generic;

/// <summary>
/// Orders flat speed-ups by ext_args.value, taken as whole numbers.
/// </summary>
public class SpeedUpCompareByTime : IComparer<ItemManifestVO>
{
	public SpeedUpCompareByTime ()
	{
	}

	public int Compare(ItemManifestVO itemA, ItemManifestVO itemB)
	{
		if((int)itemA.ext_args.value > (int)itemB.ext_args.value) {
			return 1;
		}
		else if((int)itemA.ext_args.value == (int)itemB.ext_args.value) {
			return 0;
		}
		else {
			return -1;
		}
	}
}
