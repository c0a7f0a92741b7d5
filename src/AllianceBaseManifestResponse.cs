using System.Collections.Generic;

/// <summary>
/// The alliance base manifest, read from the alliance base CSV tables (AllianceBaseCSV): building
/// levels, the base's build cost, donations, the token shop and the research list; research holds
/// the alliance's research levels.
/// </summary>
public class AllianceBaseManifestResponse
{
	public class AllianceBaseDonation
	{
		public string name;
		public int amount;
		public int tokens;
		public string image;
		/// <summary>
		/// The multiplier picked in the donation list's popup (an index into it).
		/// </summary>
		public int popuListSelected;
	}

	public class ExchangeConditionItem
	{
		public Dictionary<string, int> req_resources;
		public Dictionary<string, int> req_buildings;
		public Dictionary<string, int> req_items;
	}

	public Dictionary<string, int> research = new Dictionary<string, int>();
	/// <summary>
	/// Shop items by name with their price in tokens.
	/// </summary>
	public Dictionary<string, int> purchases = new Dictionary<string, int>();
	public Dictionary<string, ExchangeConditionItem> exchange_conditions = new Dictionary<string, ExchangeConditionItem>();
	public List<AllianceBaseDonation> alliance_base_donation = new List<AllianceBaseDonation>();
	/// <summary>
	/// Alliance base buildings by name; levels[n - 1] is what level n asks for.
	/// </summary>
	public Dictionary<string, BuildingManifestVO> building_levels = new Dictionary<string, BuildingManifestVO>();
	public RequirementsVO build_requirementVO;
	public KBN.DataTable.DataTable allianceResearchInfo;

	/// <summary>
	/// True once the building levels, the build cost, the donations and the shop have been read.
	/// </summary>
	public bool IsValid()
	{
		return building_levels.Count > 0 && build_requirementVO != null
			&& alliance_base_donation.Count > 0 && purchases.Count > 0;
	}

	/// <summary>
	/// The cost of building the base: the alliance power and the items of the table's row.
	/// </summary>
	public void ParseAllianceBuild(KBN.DataTable.DataTable table)
	{
		build_requirementVO = null;
		table.Each(delegate(KBN.DataTable.IDataItem item)
		{
			CSV_AllianceBase_Build row = item as CSV_AllianceBase_Build;
			if (row == null || build_requirementVO != null) return;
			build_requirementVO = new RequirementsVO();
			build_requirementVO.alliancepower = row.power;
			build_requirementVO.items = row.GetStringIntValue(row.req_items);
		});
	}

	public void ParseBuildingLevelsFromCSV(KBN.DataTable.DataTable table)
	{
		Dictionary<string, List<RequirementsVO>> levels = new Dictionary<string, List<RequirementsVO>>();
		table.Each(delegate(KBN.DataTable.IDataItem item)
		{
			CSV_AllianceBase_BuildingLevelUp row = item as CSV_AllianceBase_BuildingLevelUp;
			if (row == null) return;
			if (!levels.ContainsKey(row.name))
				levels.Add(row.name, new List<RequirementsVO>());
			levels[row.name].Add(row.GetRequirementsVO());
		});
		building_levels = new Dictionary<string, BuildingManifestVO>();
		foreach (KeyValuePair<string, List<RequirementsVO>> pair in levels)
		{
			pair.Value.Sort((a, b) => a.level.CompareTo(b.level));
			BuildingManifestVO building = new BuildingManifestVO();
			building.type = pair.Key;
			building.levels = pair.Value.ToArray();
			building_levels.Add(pair.Key, building);
		}
	}

	public void ParseDonateFromCSV(KBN.DataTable.DataTable table)
	{
		alliance_base_donation = new List<AllianceBaseDonation>();
		table.Each(delegate(KBN.DataTable.IDataItem item)
		{
			CSV_Alliancebase_donate row = item as CSV_Alliancebase_donate;
			if (row != null)
				alliance_base_donation.Add(row.GetDonation());
		});
	}

	public void ParseShopFromCSV(KBN.DataTable.DataTable table)
	{
		purchases = new Dictionary<string, int>();
		exchange_conditions = new Dictionary<string, ExchangeConditionItem>();
		table.Each(delegate(KBN.DataTable.IDataItem item)
		{
			CSV_Alliancebase_shop row = item as CSV_Alliancebase_shop;
			if (row == null) return;
			purchases[row.item] = row.token;
			exchange_conditions[row.item] = row.GetExchangeConditionItem();
		});
	}
}
