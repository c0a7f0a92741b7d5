/*
 * Holds shared dragon and feed state in static dictionaries keyed by integer id, plus an
 * integer-array update helper.
 */
using System.Collections.Generic;

public class DragonExtVO
{
    public static Dictionary<int, int> DragonExp;
    public static Dictionary<int, int> DragonLevel;
    public static Dictionary<int, int> DragonFeed;
    public static Dictionary<int, int[]> DragonSkillLevels;
    public static Dictionary<int, int> DragonSkillLevel;
    public static Dictionary<int, int[]> DragonSkillExps;
    public static Dictionary<int, int> DragonSkillExp;
    public static Dictionary<int, int> DragonFeedBoughtTime;
    public static Dictionary<int,bool> DragonFeedPriceChange;

    public static int[] updateArray(int[] array, int pos, int value)
    {
        // An in-range pos overwrites the given array in place; any larger pos appends instead, so
        // length 3 with pos 7 yields length 4, value at index 3.
        if (pos < array.Length)
        {
            array[pos] = value;
            return array;
        }
        else
        {
            return new List<int>(array) { value }.ToArray();
        }
    }
}
