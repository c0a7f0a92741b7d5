using UnityEngine;

/// <summary>
/// The alliance base scene's view: the base's buildings (as the base's details list them) in their
/// slots over the ground, with the water around them, and its hospital showing whether troops can
/// be healed.
/// </summary>
public class AllianceBaseHome : SlotBuildComponent
{
	private GameObject water;

	/// <summary>
	/// Loads the water around the base once (not with the small-device setting, as in the city).
	/// </summary>
	public void LoadWater()
	{
		if (water != null || PrivetorUtilities.Utils.UseSdSetting)
			return;
		AssetManager.Instance.LoadGameObject("CityWater", delegate(Object obj)
		{
			if (obj)
			{
				water = Instantiate(obj) as GameObject;
				water.transform.parent = transform;
				water.transform.localPosition = new Vector3(0f, 0f, 2f);
				AssetManager.Instance.UnloadAsset<GameObject>("CityWater", this, false);
			}
		}, this, string.Empty);
	}

	/// <summary>
	/// The base's buildings, each in its slot.
	/// </summary>
	protected override void Refresh(CityVO city)
	{
		AllianceBaseInfoVO home = AllianceBaseProxy.Instance.AllianceBaseInstanceVO;
		foreach (BuildingVO building in home.buildings)
		{
			AddBuilding(building.slot, building.location, building.type, building.level);
		}
	}

	public override void RefreshSlot(int slot, string location, CityVO city)
	{
		BuildingVO building = AllianceBaseProxy.Instance.GetBuildingVO(slot);
		if (building != null)
		{
			AddBuilding(slot, location, building.type, building.level);
		}
	}

	/// <summary>
	/// The hospital works while idle and can heal when it also holds troops.
	/// </summary>
	public void RefreshHospital(bool idle, bool empty)
	{
		foreach (HospitalBuilding hospital in gameObject.GetComponentsInChildren<HospitalBuilding>(true))
		{
			hospital.Idle = idle;
			hospital.Available = idle && !empty;
		}
	}
}
