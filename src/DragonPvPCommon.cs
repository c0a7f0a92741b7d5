/// <summary>
/// Maps numeric dragon type, age and detail level to a PvP asset name, and checks board tile
/// indices.
/// </summary>
public static class DragonPvPCommon
{
	public const int TileCount = 12;

    public static bool IsValidTile(int tileId)
    {
        // Valid tiles are 0 to 11; negative or larger indices fail.
        return tileId >= 0 && tileId < TileCount;
    }

	public static string GetAssetNameFromDragonType(int dragonType, int dragonAge, int lodLevel = 1)
	{
		string dragonTypeName = GetDragonTypeNameFromDragonType(dragonType);
		string dragonAgeName = GetDragonAgeFromDragonTransform(dragonAge);
        string mLOD;
        // Example: type 5, age 0 and LOD 1 give "firedragon_baby_lod1"; LOD 0 adds no suffix, and
        // an unknown type leaves the type part empty.
        if (lodLevel != 0)
        {
            mLOD = "_lod" + lodLevel;
        }
        else
        {
            mLOD = string.Empty;
        }
        return dragonTypeName + dragonAgeName + mLOD;
	}

	public static string GetDragonTypeNameFromDragonType(int dragonType)
	{
		switch (dragonType)
		{
			case 4:
				return "earthdragon";
			case 2:
				return "waterdragon";
			case 3:
				return "nightshadedragon";
			case 5:
				return "firedragon";
			case 1:
				return "greatdragon";
			case 6:
				return "toxicdragon";
			case 7:
				return "frostdragon";
			case 8:
				return "darkdragon";
			case 9:
				return "silverdragon";
			case 10:
				return "voiddragon";
			default:
				return "";
		}
	}

    public static int GetPvPTransform(int dragonAge)
    {
        if (dragonAge == 0)
        {
            dragonAge = (int)DragonTransformat.BABY;
        }
        return dragonAge;
    }

	public static string GetDragonAgeFromDragonTransform(int dragonAge)
	{

		int num = dragonAge;
		// Age 0 gives "_baby"; every other age, negative included, gives "_adult".
		if (num != 0)
		{
		}
		else
		{
			return "_baby";
		}
		return "_adult";
	}
}
