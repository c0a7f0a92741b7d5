/// <summary>
/// Loads six alliance-base data tables through CSVReader and keeps each one in a public static
/// field for other code to read. ReadCSVTables stores the postfix first and then starts one reader
/// per table. Each reader builds a success callback that saves its table. For the build,
/// building-level, donate and shop tables, that callback also hands the table straight to a parse
/// method on AllianceBaseProxy.Instance.FormInfo. The research callback instead asks
/// AllianceBaseProxy to rebuild its current research list, and the hospital-bonus callback only
/// stores the table. No failure callback is passed, and only the success callbacks assign the
/// fields.
/// </summary>
public class AllianceBaseCSV
{
	public static KBN.DataTable.DataTable DT_ALLIANCEBASE_BUILDING_LEVELUP;
	
	public static KBN.DataTable.DataTable DT_ALLIANCEBASE_DONATE;
	
	public static KBN.DataTable.DataTable DT_ALLIANCEBASE_SHOP;
	
	public static KBN.DataTable.DataTable DT_ALLIANCE_RESEARCH_LIST;
	
	public static KBN.DataTable.DataTable DT_ALLIANCEBASE_BUILD;
	
	public static KBN.DataTable.DataTable DT_ALLIANCEBASE_HOSPITAL_BONUS;

	public AllianceBaseCSV()
	{
	}

	/// <summary>
	/// Postfix shared by every private reader. ReadCSVTables must set it before they run, since
	/// none of them takes it as a parameter.
	/// </summary>
	public static string m_gdsPostfix = string.Empty;

	public static void ReadCSVTables(string gdsPostfix, bool ota = true)
	{
		// Set first so that each reader call below passes the new postfix rather than the one from
		// the previous load.
		global::AllianceBaseCSV.m_gdsPostfix = gdsPostfix;
		global::AllianceBaseCSV.ReadBuildingLevelsTables(ota);
		global::AllianceBaseCSV.ReadDonateTables(ota);
		global::AllianceBaseCSV.ReadShopTables(ota);
		global::AllianceBaseCSV.ReadBuildTables(ota);
		global::AllianceBaseCSV.ReadResearchTables(ota);
		global::AllianceBaseCSV.ReadHospitalBouns(ota);
	}

	private static void ReadBuildTables(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			DT_ALLIANCEBASE_BUILD = table;
			// FormInfo is fetched only when the table arrives, so AllianceBaseProxy must be
			// registered by then.
			var allianceBaseManifestResponse = global::AllianceBaseProxy.Instance.FormInfo;
			allianceBaseManifestResponse.ParseAllianceBuild(DT_ALLIANCEBASE_BUILD);
		};
		global::CSVReader.ReadCSV<CSV_AllianceBase_Build>("alliancebase_creat", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0
		});
	}

	private static void ReadBuildingLevelsTables(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			DT_ALLIANCEBASE_BUILDING_LEVELUP = table;
			var allianceBaseManifestResponse = global::AllianceBaseProxy.Instance.FormInfo;
			allianceBaseManifestResponse.ParseBuildingLevelsFromCSV(DT_ALLIANCEBASE_BUILDING_LEVELUP);
		};
		// Unlike the build, donate, shop and hospital readers, this one and the research reader
		// pass two entries, {0, 1}, as the final argument.
		global::CSVReader.ReadCSV<CSV_AllianceBase_BuildingLevelUp>("alliancebase_building_level", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0,
			1
		});
	}

	private static void ReadDonateTables(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			DT_ALLIANCEBASE_DONATE = table;
			var allianceBaseManifestResponse = global::AllianceBaseProxy.Instance.FormInfo;
			allianceBaseManifestResponse.ParseDonateFromCSV(DT_ALLIANCEBASE_DONATE);
		};
		global::CSVReader.ReadCSV<CSV_Alliancebase_donate>("alliancebase_donate", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0
		});
	}

	private static void ReadShopTables(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			DT_ALLIANCEBASE_SHOP = table;
			var allianceBaseManifestResponse = global::AllianceBaseProxy.Instance.FormInfo;
			allianceBaseManifestResponse.ParseShopFromCSV(DT_ALLIANCEBASE_SHOP);
		};
		global::CSVReader.ReadCSV<CSV_Alliancebase_shop>("alliance_base_shop", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0
		});
	}

	private static void ReadResearchTables(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			DT_ALLIANCE_RESEARCH_LIST = table;
			// Research rows are not parsed here. The proxy is told to rebuild its current research
			// list, which relies on DT_ALLIANCE_RESEARCH_LIST having been assigned on the line
			// above.
			global::AllianceBaseProxy.Instance.ReadCurrentResearchInfolist();
		};
		global::CSVReader.ReadCSV<CSV_Research_List>("alliancebase_research", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0,
			1
		});
	}

	private static void ReadHospitalBouns(bool ota = true)
	{
		System.Action<global::KBN.DataTable.DataTable> onSuc = delegate(global::KBN.DataTable.DataTable table)
		{
			// No parse step follows: this table is only stored for code that reads
			// DT_ALLIANCEBASE_HOSPITAL_BONUS directly.
			DT_ALLIANCEBASE_HOSPITAL_BONUS = table;
		};
		global::CSVReader.ReadCSV<CSV_AllianceBase_HospitalBonus>("alliance_hospital_bonus", global::AllianceBaseCSV.m_gdsPostfix, onSuc, null, ota, new int[]
		{
			0
		});
	}
}
