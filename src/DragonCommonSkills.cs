/*
 * Shows a dragon type's common skills in a list of item widgets and runs buying or using them
 * through the shared item dialog. UpdateSkills loads the skills for a dragon type and fills the
 * widgets, whose buy events reach BuySkill. BuySkill checks a hospital level for one skill, stores
 * the skill name and opens the dialog with use and buy-and-use handlers. Those handlers call the
 * player proxy, and most success paths end in UseSkillOk, which reports the stored name and dragon
 * type. Two buff builders keep one cached object each and refresh the safety buff from the city's
 * boost jobs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonCommonSkills : MonoBehaviour
{
	[AutoBind]
	public UILabel lblCommonTitle;

	public List<DragonSkillItem>			commonItems;
	
	private	string							skillName;
	
	public	ShopItemVO[]					skills;
	
	public	string							buffPrefix;
	public	string							dragonType;
	
	private BuffInfoVO						multiplierBuff;
	
	private BuffInfoVO						cachebuff;
	
	/// <summary>
	/// Wires every skill widget to BuySkill; commonItems must be filled before this component
	/// wakes.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < commonItems.Count; i++) 
		{
			commonItems[i].buy += new System.EventHandler<ListItem.ItemEventArgs>(BuySkill);
		}
	}
	
	public void UpdateSkills(string type)
	{
		this.dragonType = type;
		this.skills = ApplicationFacade.Instance.ItemProxy.GetDragonSkills(this.dragonType);
		// Keeps the lowercased part of the type before "dragon" plus an underscore, so
		// "FireDragon" gives "fire_".
		buffPrefix = dragonType.ToLower().Substring(0, dragonType.ToLower().IndexOf("dragon")) + "_";
		lblCommonTitle.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.commonskill");
		int count = skills.Length;
		// Only the first skills.Length widgets are filled; any further widgets keep their old
		// data.
		for (int i = 0; i < count; i++) 
		{
			commonItems[i].SetData(this.dragonType, this.skills[i]);
		}
	}
	
	private void BuySkill(object target, System.EventArgs args)
	{
		ShopItemVO itemVO = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		// For this one skill, at least one hospital must have a level at or above the required
		// one; an empty hospital list also fails the check.
		if (itemVO.name == "WoundedHealerDay" && itemVO.requirements.buildings.ContainsKey("Hospital"))
		{
			int reqLevel = itemVO.requirements.buildings["Hospital"];
			List<BuildingVO> hospitals = CityProxy.GetInstance().City.GetBuildingListByType("Hospital");
			bool hasreqLevel = false;
			foreach (BuildingVO hospitalVo in hospitals)
			{
				if (hospitalVo.level >= reqLevel)
				{
					hasreqLevel = true;
					break;
				}
			}
			// The dialog is never opened when the check fails, so skillName keeps its previous
			// value.
			if (!hasreqLevel)
			{
				ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.building-hospital.level.desc"), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty);
				ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
				return;
			}
		}
			
		// Stored here because UseSkillOk reads it later, after the server answers, to name the
		// action.
		this.skillName = itemVO.name;
		
		ItemDialogArgs dialogArgs = new ItemDialogArgs();
		dialogArgs.title = itemVO.title;
		dialogArgs.useHandler = new ItemDialogArgs.UseItem(UseSkill);
		dialogArgs.buyAndUseHandler = new ItemDialogArgs.UseItem(BuyAndUseSkill);
		dialogArgs.item = itemVO;
		DialogsProxy.OpenDialog("singleItemUsage", dialogArgs);
	}
	
	/// <summary>
	/// DragonTransform only opens the transform dialog here; every other skill is used on the
	/// server with the current dragon type.
	/// </summary>
	private void UseSkill(ShopItemVO skill)
	{
		if (skill.name == "DragonTransform")
		{
			DialogsProxy.CloseCurrentDialog();
			DialogsProxy.OpenDialog("dragonTransform", this.dragonType);
		}
		else
		{		
			Dictionary<string, string> args = new Dictionary<string, string>();
			args["dragon_type"] = this.dragonType;
			playerProxy.UseItem(skill.name, args, delegate(ItemResponse vo) 
			{
				UseSkillOk();
			}
			);
		}
	}
	
	private void UseSkillOk()
	{
		// invoke the dragon action
		ApplicationFacade.Instance.SendNotification("dragonAct", this.skillName, this.dragonType);
		DialogsProxy.CloseCurrentDialog();
	}
	
	private void BuyAndUseSkill(ShopItemVO skill)
	{
		// Dragon actions are only bought with quantity 1, and the buy callback goes straight to
		// UseSkillOk without a separate use call.
		if (IsDragonAction(skill.name)) {
			playerProxy.BuyItem(skill.name, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, UseSkillOk, 1);
		}
		else if (skill.name == "DragonTransform")
		{
			playerProxy.BuyItem(skill.name, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, 
			delegate{
                DialogsProxy.CloseCurrentDialog();
                DialogsProxy.OpenDialog("dragonTransform", this.dragonType);
			}, 1);
		}
		else
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			args["dragon_type"] = this.dragonType;
			// Other skills are bought and used in one request, which also ends in UseSkillOk.
			playerProxy.BuyAndUse(skill.name, args, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, UseSkillOk);
		}
	}
	
	protected bool IsDragonAction(string type)
	{
		for (int i = 0; i < ItemConstants.DARGON_ACTIONS.Length; i++) 
		{
			if (type == ItemConstants.DARGON_ACTIONS[i])
				return true;
		}
		
		return false;
	}
	
	public PlayerProxy playerProxy{
		get{
			return ApplicationFacade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy;
		}
	}
	
	/// <summary>
	/// Built once on first call; later calls return the same instance.
	/// </summary>
	public BuffInfoVO CreateUnitLifeMultiplierBuff()
	{
		if (multiplierBuff == null) {				
			multiplierBuff = new BuffInfoVO("life_multiplier", string.Empty, new List<string>{"UnitLifeMultiplier125"}, 11, 0);
		} 
		
		return multiplierBuff;
	}
	
	/// <summary>
	/// The copy is made from the first safetyBuff passed in and reused after that, so later
	/// arguments only matter through the job lookup.
	/// </summary>
	public BuffInfoVO CreateDragonSafetyBuff(BuffInfoVO safetyBuff)
	{
		JobVO jobvo = CityProxy.GetInstance().City.jobs.Find(delegate(JobVO job) {
			return job.queue == "boosts" && job.args.ToString() == "safety";
		});
		if (cachebuff == null) {				
			cachebuff = new BuffInfoVO(safetyBuff.type, safetyBuff.imgName, safetyBuff.subItems, safetyBuff.index, safetyBuff.buffTime);
		}
		if (jobvo != null) {				
			// For example, run_at 1000, duration 600 and second_point 3600 give 4000, and a server
			// time of 3000 leaves a buffTime of 1000.
			cachebuff.duration = jobvo.run_at - jobvo.duration + jobvo.second_point;
			cachebuff.buffTime = cachebuff.duration - ApplicationVO.CurrentServerTime;
		} else {
			// With no matching boost job, both values are zeroed on the shared cached object.
			cachebuff.duration = 0;
			cachebuff.buffTime = 0;
		}
		
		return cachebuff;
	}
	
	static Predicate<JobVO> byv = delegate(JobVO jobvo){
		return jobvo.queue == "boosts" && jobvo.args.ToString() == "safety";
	};
	
	public CityDetail city
	{
		get{
			return CityProxy.GetCityById(CityProxy.City.id).city;
		}
	}
	protected DialogsProxy DialogsProxy
	{
		get
		{
			return ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		}
	}
	
	protected CityProxy CityProxy
	{
		get
		{
			return ApplicationFacade.Instance.RetrieveProxy("cityProxy") as CityProxy;
		}
	}
	
	
}
