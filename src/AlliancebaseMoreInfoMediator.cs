/*
 * Adapts the shared more-info dialog to alliance base buildings. The maximum level is the length
 * of the alliance base form's level list, text keys are built under the buildings.alliance prefix,
 * and levels count from 1.
 */
using UnityEngine;
using PrivetorUtilities;
public class AlliancebaseMoreInfoMediator : MoreInfoMediator {
	public new const string NAME = "alliancebaseMoreInfoMediator";
	public AlliancebaseMoreInfoMediator() : base(NAME, "alliancebasemoreinfoDialog") {

	}

	protected override int GetBuildingMaxLevel(string buildingType) {
		return AllianceBaseProxy.Instance.FormInfo.building_levels[buildingType].levels.Length;
	}

	protected override string buildingPrefix() {
		return "buildings.alliance";
	}

	protected override string buildingtypePrefix (string type)
	{
		// The converted type name is appended directly to the prefix, with no separator added
		// here.
		return buildingPrefix()+AllianceBaseProxy.buildingType2string(type);
	}

	protected override bool needNewDesc
	{
		get{
			return false;
		}
	}

	protected override int LevelStartIndex() {
		return 1;
	}
}
