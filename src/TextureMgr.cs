using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which picture a building or map tile shows for its level, and the textures of the map tiles and
/// scene backgrounds (loaded from Resources once and kept).
/// </summary>
public static class TextureMgr
{
	public const string TILE_PATH = "Scenes/Map/Tiles/";
	public const string BG_PATH = "Scenes/City/";

	/// <summary>
	/// First level of each picture: a city building changes every three levels, a field (resource)
	/// building every five.
	/// </summary>
	private static readonly int[] CityLevels = { 1, 4, 7, 10, 13, 16, 19 };
	private static readonly int[] FieldLevels = { 1, 5, 10, 15, 20 };

	private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

	/// <summary>
	/// The picture (1, 2...) for the level; level 1 and below show picture 1.
	/// </summary>
	public static int GetImgIndexByLevel(int level, bool isField = false)
	{
		int[] levels = isField ? FieldLevels : CityLevels;
		int index = 1;
		for (int i = 0; i < levels.Length; i++)
		{
			if (level >= levels[i])
			{
				index = i + 1;
			}
		}
		return index;
	}

	public static int GetImgIndexByTypeAndLevel(string buildType, int level, bool isField)
	{
		return GetImgIndexByLevel(level, isField);
	}

	/// <summary>
	/// The map tile texture of that name, or null when there is none.
	/// </summary>
	public static Object CheckCacheByKey(string key)
	{
		return Load(key, TILE_PATH + key);
	}

	/// <summary>
	/// The background of a city view, e.g. "bg_field" for the field.
	/// </summary>
	public static Texture2D GetBgByMap(CityType type)
	{
		string name = "bg_" + type;
		return Load(name, BG_PATH + name) as Texture2D;
	}

	private static Object Load(string key, string path)
	{
		Object texture;
		if (!cache.TryGetValue(key, out texture) || texture == null)
		{
			texture = Resources.Load(path, typeof(Texture2D));
			if (texture != null)
			{
				cache[key] = texture;
			}
		}
		return texture;
	}
}
