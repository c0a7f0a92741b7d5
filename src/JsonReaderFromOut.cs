using System;
using JsonFx.Json;

/// <summary>
/// Reads a JSON data table the way CSVReader reads its CSV tables: from the downloaded (OTA) asset
/// named after the table, falling back to the bundled copy under Resources/Data/Other. A postfix
/// picks a variant, e.g. "relic_config" with postfix "x" tries "relic_config_x" first.
/// </summary>
public class JsonReaderFromOut
{
	private const string LOCAL_FOLDER = "Data/Other/";

	public static void ReadJson<T>(string assetName, string gdsPostfix, Action<T> callback, Action failCallBack, bool ota)
	{
		if (ota)
		{
			ReadFromOTA<T>(assetName, gdsPostfix, callback, failCallBack);
			return;
		}
		T value = ReadLocal<T>(assetName, gdsPostfix);
		if (value != null)
		{
			callback(value);
		}
		else if (failCallBack != null)
		{
			failCallBack();
		}
	}

	public static void ReadFromOTA<T>(string assetName, string gdsPostfix, Action<T> callback, Action failCallBack)
	{
		var holder = new UnityEngine.GameObject();
		holder.name = string.IsNullOrEmpty(gdsPostfix) ? assetName : assetName + "_" + gdsPostfix;
		AssetManagerInternal.Instance.LoadAsset(holder, holder.name, null, typeof(UnityEngine.TextAsset), delegate(UnityEngine.Object obj)
		{
			T value = default(T);
			if (obj)
			{
				var asset = obj as UnityEngine.TextAsset;
				value = JsonReader.Deserialize<T>(asset.text);
				UnityEngine.Resources.UnloadAsset(asset);
			}
			else
			{
				Debuger.LogWarning("load " + holder.name + " error in ReadFromOTA");
				value = ReadLocal<T>(assetName, gdsPostfix);
			}
			UnityEngine.Object.Destroy(holder);
			if (value != null)
			{
				callback(value);
			}
			else if (failCallBack != null)
			{
				failCallBack();
			}
		}, false);
	}

	/// <summary>
	/// The bundled copy, or default(T) when there is none.
	/// </summary>
	public static T ReadLocal<T>(string assetName, string gdsPostfix)
	{
		UnityEngine.TextAsset asset = null;
		if (!string.IsNullOrEmpty(gdsPostfix))
		{
			asset = UnityEngine.Resources.Load(LOCAL_FOLDER + assetName + "_" + gdsPostfix) as UnityEngine.TextAsset;
		}
		if (asset == null)
		{
			asset = UnityEngine.Resources.Load(LOCAL_FOLDER + assetName) as UnityEngine.TextAsset;
		}
		if (asset == null)
		{
			return default(T);
		}
		T value = JsonReader.Deserialize<T>(asset.text);
		UnityEngine.Resources.UnloadAsset(asset);
		return value;
	}
}
