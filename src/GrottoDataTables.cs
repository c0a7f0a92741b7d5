/// <summary>
/// Loads and caches the grotto buff table, production table and JSON config in static fields that
/// GrottoProxy's lookups read. ReadGrottoTables starts all three loads together and calls the
/// success callback only after every load has reported success. Clear drops the cache so that the
/// next call loads again.
/// </summary>
public class GrottoDataTables
{
	public static KBN.DataTable.DataTable TBuff;

	public static GrottoConfig Config;

	public static KBN.DataTable.DataTable TProduction;

	private static bool IsLoaded()
	{
		return null != global::GrottoDataTables.TBuff && null != global::GrottoDataTables.Config && null != global::GrottoDataTables.TProduction;
	}

	public static void ReadGrottoTables(string gdsPostfix, System.Action sucCallBack, System.Action failCallBack)
	{
		// Once all three fields are set, the loads are skipped and success is reported at once. A
		// partial load, with one or two fields set, counts as not loaded and reloads all three.
		if (global::GrottoDataTables.IsLoaded())
		{
			if (null != sucCallBack)
			{
				sucCallBack.Invoke();
			}
			return;
		}
		// loadedTotal lives in this call's closure. As the buff, production and config callbacks
		// fire, it goes 1, 2, 3, and only the third triggers sucCallBack.
		int loadedTotal = 0;
		int maxTables = 3;
		System.Action loadSuc = delegate()
		{
			loadedTotal++;
			if (loadedTotal == maxTables && null != sucCallBack)
			{
				sucCallBack.Invoke();
			}
		};
		global::CSVReader.ReadCSV<CSV_GROTTO_BUFF>("relic_buff_of_building", gdsPostfix, delegate(global::KBN.DataTable.DataTable t)
		{
			global::GrottoDataTables.TBuff = t;
			loadSuc.Invoke();
		}, failCallBack, true, new int[]
		{
			0
		});
		global::CSVReader.ReadCSV<CSV_GROTTO_PRODUCTION>("relic_production", gdsPostfix, delegate(global::KBN.DataTable.DataTable t)
		{
			global::GrottoDataTables.TProduction = t;
			loadSuc.Invoke();
		}, failCallBack, true, new int[]
		{
			0
		});
		// The config comes from JSON rather than CSV but feeds the same counter. failCallBack is
		// handed to all three reads.
		global::JsonReaderFromOut.ReadJson<global::GrottoConfig>("relic_config", gdsPostfix, delegate(global::GrottoConfig config)
		{
			global::GrottoDataTables.Config = config;
			loadSuc.Invoke();
		}, failCallBack, true);
	}

	public static void Clear()
	{
		global::GrottoDataTables.TBuff = null;
		global::GrottoDataTables.Config = null;
		global::GrottoDataTables.TProduction = null;
	}
}
