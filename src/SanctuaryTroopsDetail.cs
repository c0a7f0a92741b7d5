/*
 * Detail page for reviving one troop type. SetData stores the troop, gives the selector item its
 * owned count, type and revive cap, and then recomputes the page. Each slider change on the
 * selector calls UpdateData, which refreshes the stone requirements table, the revive timer and
 * the recover button. The button is enabled only when at least one unit is selected and every
 * required stone is held in SanctuaryProxy stock; pressing it sends ReviveTroopOnClick upwards
 * with the selector item. Costs, revive time and the cap come from sanctuary tables keyed by troop
 * type or building level.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;


public class SanctuaryTroopsDetail : BasicUIPage
{
	private const float REQUIREMENTS_TABLE_BOTTOM_MARGIN = 10; 
	
	public SanctuaryReviveTroopItem TroopUnitListItem;
	public RequirementsTableOta	RequirementsTable;
	private comm.TroopQty	TroopData;

	public UIImageButton RecoverButton;
	public UITimer	RecoverTimer;
	
	public override void Awake()
	{
		base.Awake();
		if (!Application.isPlaying) 
		{
			return;
		}
		InitButtons ();
		InitTroopUnitListItem ();
	}
	
	public override void Open()
	{
		base.Open ();
		
		// Each time the page opens, the button is checked again against current stone stock and
		// the current selection.
		UpdateButtons ();
	}
	
	#region Mobile Inits
	
	private void InitButtons()
	{
		InitButton (RecoverButton, "OnRecoverButtonClicked");
	}
	
	/// <summary>
	/// An existing UIButtonMessage is reused if there is one, and added otherwise. It is pointed at
	/// this object and method name, so a click invokes that method by name.
	/// </summary>
	private void InitButton(UIImageButton button, string functionName)
	{
		UIButtonMessage buttonMessage = button.GetComponent<UIButtonMessage>();
		if (buttonMessage == null)
		{
			buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		}
		buttonMessage.target = gameObject;
		buttonMessage.functionName = functionName;
	}
	
	#endregion
	
	#region Button Callbacks
	
	private void OnRecoverButtonClicked()
	{
		// The selector item itself is passed, and the receiver reads the troop type and selected
		// count from it.
		SendMessageUpwards ("ReviveTroopOnClick", TroopUnitListItem);
	}
	



	#endregion

	#region Event Handling / Data Sync
	
	private void InitTroopUnitListItem()
	{
		// Every slider movement recomputes requirements, time and button state.
		TroopUnitListItem.sliderChange += (EventHandler<System.EventArgs> )delegate 
		{
			this.UpdateData();	
		};
	}	

	private long	NumSelectedUnits
	{
		get { return this.TroopUnitListItem.CurrentNum; }
	}
	
	
	private PlayerVO player
	{
		get 
		{
			return (PureMVC.Patterns.Facade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
		}
	}

	private CityDetail city
	{
		get 
		{
			return (PureMVC.Patterns.Facade.Instance.RetrieveProxy("cityProxy") as CityProxy).City;
		}
	}
	
	public void UpdatePlayerInfo()
	{
		this.UpdateData ();
	}

	private void UpdateData()
	{
		// TroopManifest is null until SetData supplies TroopData, so calls made earlier change
		// nothing.
		if (TroopManifest == null) 
		{
			return;
		}

		RequirementsTable.SetData(CurrentRequirements, city, player, false, string.Empty);
		// Time uses the raw selected count, so zero units gives zero time. Requirements, by
		// contrast, are priced for at least one unit.
		int buildTime = GetReviveTroopTime (TroopData.troop, NumSelectedUnits);
		RecoverTimer.Time = buildTime;
		UpdateButtons ();
	}
	
	private int GetReviveTroopTime(string troopType,long num)
	{
		CSV_UNIT_SANCTUARY unit = SanctuaryTables.DT_AltarUnitReqData.GetItem<CSV_UNIT_SANCTUARY> (troopType);
		// The revive bonus row is looked up by the Altar building's level as a string.
		CSV_SANCTUARY_REVIVEDATA needTime = SanctuaryTables.DT_AltarReviveData.GetItem<CSV_SANCTUARY_REVIVEDATA> (CityProxy.instance.City.GetBuildingByType ("Altar").level.ToString ());
		// Time is revive_time times count, divided by one plus the altar bonus, rounded up. For
		// example, revive_time 30, count 10 and revive_buf 0.5 give 300 / 1.5 = 200.
		return Mathf.CeilToInt (unit.revive_time * num / (1 + needTime.revive_buf));
	}
	
	private void UpdateButtons()
	{
		bool enableButton = NumSelectedUnits > 0;

		// Both conditions must hold. Zero selected units keeps the button off even though
		// requirements are priced for one unit.
		RecoverButton.isEnabled = enableButton && CanBuyRecoverItem ();
	}
	
	private bool CanBuyRecoverItem()
	{
		bool canBuyItem = true;
		RequirementsVO requirements = this.CurrentRequirements;
		if (requirements != null)
		{
			// Check troop resources
			foreach (string troopName in requirements.reqstone.Keys)
			{
				long requiring = requirements.reqstone[troopName];
				
				long storing = SanctuaryProxy.Instance.GetStoneQtyByName(troopName);
				// Checking stops at the first stone whose required amount exceeds the stock.
				if (requiring > storing)
				{
					canBuyItem = false;
					break;
				}
			}
		}
		
		return canBuyItem;
	}
	#endregion
	#region Data Monitoring

	public void SetData(comm.TroopQty troopData)
	{
		TroopData = troopData;
		this.TroopUnitListItem.Data = new SelectedSanctuaryTroopsVO (TroopData.qty, 0, TroopType,GetCurReviveMax());
		UpdateData();
	}
	
	/// <summary>
	/// The cap is the altar level's max_revive plus, for every hospital, its own level's
	/// max_revive. For example, hospitals giving 100 and 150 and an altar giving 200 make 450.
	/// </summary>
	private long GetCurReviveMax ()
	{
		List<BuildingVO> hos = CityProxy.instance.City.GetBuildingListByType ("Hospital");
				BuildingVO alt = CityProxy.instance.City.GetBuildingByType ("Altar");
				long curMaxRevive = 0;
				for (int i = 0; i < hos.Count; i++) {
						CSV_HOSPITAL_FOR_SANCTUARY hospital = SanctuaryTables.DT_HospitalForAltar.GetItem<CSV_HOSPITAL_FOR_SANCTUARY> (hos [i].level.ToString ());
						curMaxRevive = curMaxRevive + hospital.max_revive;
				}
				
				CSV_SANCTUARY_REVIVEDATA altar = SanctuaryTables.DT_AltarReviveData.GetItem<CSV_SANCTUARY_REVIVEDATA> (alt.level.ToString ());
				return altar.max_revive + curMaxRevive;
	}	
	private ManifestVO manifestVO
	{
		get { return(PureMVC.Patterns.Facade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO; }
	}

	private TroopManifestVO TroopManifest
	{
		get 
		{
			if (TroopData == null)
			{
				return null;
			}
			return manifestVO.GetTroopManifestVO(TroopData.troop);
		}
	}

	private Dictionary<string, long> GetTroopReviveReqStone	(long num)
	{
		// Per-unit stone costs for the troop are multiplied by the count.
		CSV_UNIT_SANCTUARY reqStone = SanctuaryTables.DT_AltarUnitReqData.GetItem<CSV_UNIT_SANCTUARY>(TroopData.troop);
		return new Dictionary<string, long> 
		{
			{"altar_blue_stone", reqStone.altar_blue_stone * num},
			{"altar_purple_stone", reqStone.altar_purple_stone * num}
		};
	}

	private RequirementsVO CurrentRequirements
	{
		get 
		{
			// At least one unit is priced, so the table still shows a per-unit cost when nothing
			// is selected.
			float troopCount = Mathf.Max(NumSelectedUnits, 1);

			Dictionary<string, long> reqStones = GetTroopReviveReqStone(Convert.ToInt64(troopCount));
			
			// Keys are copied to an array so entries can be removed during the loop. Stones with
			// zero cost are dropped, so they are neither shown nor checked.
			foreach(string key in reqStones.Keys.ToArray())
			{
				if(reqStones[key] == 0)
				{
					reqStones.Remove(key);
				}	
			}
			
			return new RequirementsVO 
			{
				reqstone = reqStones
			};

		}
	}

	private string TroopType
	{
		get { return TroopManifest.type; }
	}
	#endregion
	#region Event Dispatching
	#endregion
}
