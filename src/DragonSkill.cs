/*
 * Shows the skills for one dragon type, counts how many skill slots are in use, and handles buying
 * and using skills. Show derives a buff prefix from the type and adds template rows for any skill
 * beyond the rows already made. It then builds four slot objects and runs UpdateSkills and
 * UpdateBuffProgress. Item and city notifications rebind the rows, and "buffjobupdate" recounts
 * the used slots, both only after Show has run. Buying goes through the item usage dialog, whose
 * callbacks pick a path by skill name; most paths end in UseSkillOk, which sends "dragonAct" and
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PureMVC.Interfaces;
using System.Timers;
using PrivetorUtilities;
	
[RequireComponent(typeof(UIPanel))]
public class DragonSkill : UIPageMediator
{
	/// <summary>
	/// Name of the skill last picked in BuySkill; UseSkillOk sends it, so it must be set before any
	/// dialog callback fires.
	/// </summary>
	private string skillName;
	public DScrollList skillList;
	public List<DragonSkillItem> skillItems;
	public DragonSkillItem itemTemplate;
	public UICheckbox[] skillIndicators;
	private int nUsedSkill;
	public ShopItemVO[] skills;
	public string dragonType;
	public string buffPrefix;
	/// <summary>
	/// Set by Show; notifications that arrive before it are ignored, because the slots and
	/// dragonType are not set yet.
	/// </summary>
	private bool isShow;
	
	private List<ADragonSkillSlot> skillSlots;
	
	//dummy buff info for life multiplier
	BuffInfoVO multiplierBuff;
	
	//data for safetybuff's cache
	private BuffInfoVO cachebuff = null;
	
	public override string NAME
	{
		get
		{
			return "DragonSkillMediator";
		}
	}
	
	public BuffInfoVO CreateUnitLifeMultiplierBuff()
	{
		// Created on the first call and reused afterwards, so every caller gets the same instance.
		if (multiplierBuff == null) {
			multiplierBuff = new BuffInfoVO("life_multiplier", string.Empty, new List<string>{"UnitLifeMultiplier125"}, 11 , 0);
		}
		return multiplierBuff;
	}

	public void Show(string dragonType)
	{
		isShow = true;
		this.dragonType = dragonType;
		// Takes the text before "dragon" in the lower-cased type and adds "_"; for example
		// "IceDragon" gives "ice_". The type must contain "dragon" in some casing, or IndexOf
		// returns -1 and Substring throws.
		this.buffPrefix = dragonType.ToLower().Substring(0, dragonType.ToLower().IndexOf("dragon")) + "_";
		int count = ((ApplicationFacade)Facade).ItemProxy.GetDragonSkills(this.dragonType).Length;
		// Rows made by an earlier Show are kept and reused; only the missing rows are added.
		for (int i = skillItems.Count; i < count;i++)
		{
			skillItems.Add( UnityEngine.Object.Instantiate(itemTemplate) as DragonSkillItem);
            skillList.AddItem(skillItems[i].gameObject);
			skillItems[i].buy += BuySkill;
		}
		skillList.ItemsAutoLayout();
		
		//初始化技能栏位
		skillSlots = new List<ADragonSkillSlot>();				
		// The slot list is rebuilt on each Show. Each slot gets this mediator, its slot type index
		// and a buff key, which is empty for the transform and safety slots.
		skillSlots.Add(new DragonSkillSlotBuff(this, (int)DragonSkillSlotType.Attcak, "dragon_attack"));
		skillSlots.Add(new DragonSkillSlotBuff(this, (int)DragonSkillSlotType.Defense, "dragon_defense"));
		skillSlots.Add(new DragonSkillTrans(this, (int)DragonSkillSlotType.Transform, string.Empty));
		skillSlots.Add(new DragonSkillJob(this, (int)DragonSkillSlotType.Safety, string.Empty));
		
		UpdateSkills();		
		UpdateBuffProgress();
		
		skillList.Scrollable = false;
	}
	private void UpdateSkills()
	{		
		skills =  ((ApplicationFacade)Facade).ItemProxy.GetDragonSkills(dragonType);
		// Row i gets skills[i]; Show has already made at least skills.Length rows for this type.
		for (int i = 0; i < skills.Length;i++)
		{			
			skillItems[i].SetData(dragonType, skills[i]);
		}
	}
	
	private void UpdateBuffProgress()
	{			
		int usedSkils = 0;
		for(int i = 0;i <skillSlots.Count; i++)
        {
			//每格技能是否已使用
			usedSkils += skillSlots[i].Update() ? 1 : 0;
        }	
		// The assignment goes through the UsedSkill setter, which refreshes the indicators.
		UsedSkill = usedSkils;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> msgs = base.ListNotificationInterests();
		msgs.Add ("ITEM_UPDATED");
		msgs.Add ("buffjobupdate");
		msgs.Add ("CITY_UPDATED");
		return msgs;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch(notification.Name)
		{
		case "ITEM_UPDATED":
		case "CITY_UPDATED":
			
			// Rows and slots exist only after Show, so earlier updates are skipped.
			if(isShow == true)
			{
				UpdateSkills();
			}
			break;
		case "buffjobupdate":
			
			if(isShow == true)
			{
				UpdateBuffProgress();
			}
			break;
		}
	}
	
	//创造dragon safety的buff的clone，并计算出剩余时间
	public BuffInfoVO CreateDragonSafetyBuff(BuffInfoVO safetyBuff)
	{
		// Finds the first job in the "boosts" queue whose args text is "safety"; the result is
		// null when no such job is in the list.
		JobVO safetyJob = CityProxy.GetInstance().City.jobs.Find(jobvo=>jobvo.queue =="boosts" && jobvo.args.ToString() == "safety");
		
		//cache one and replace everytime to avoid new
		if (cachebuff == null)
		{
			// The clone copies the first buff passed in. Later calls with a different buff still
			// return this copy, and only its times change.
			cachebuff = new BuffInfoVO(safetyBuff.type, safetyBuff.imgName, safetyBuff.subItems, safetyBuff.index , safetyBuff.buffTime);
		}
		
		if (safetyJob != null) {
			
			// duration holds an end time, run_at minus duration plus second_point, and buffTime is
			// what remains of it after the current server time. Example: run_at 1000, duration 600
			// and second_point 900 give 1300; at server time 1200, buffTime is 100.
			cachebuff.duration = safetyJob.run_at - safetyJob.duration + safetyJob.second_point;
			cachebuff.buffTime = cachebuff.duration - ApplicationVO.CurrentServerTime;
		} 
		else {
			// With no safety job, both times are set to zero.
			cachebuff.duration = 0;
			cachebuff.buffTime = 0;
		}
		
		
		return cachebuff;
	}
	
	private void BuySkill(object target, EventArgs args)
	{
		ShopItemVO skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		
		// Only "WoundedHealerDay" checks a requirement here. If it names a Hospital level, some
		// Hospital must be at that level or higher; otherwise a warning is shown and no dialog
		// opens.
		if(skill.name == "WoundedHealerDay") {
			if(skill.requirements.buildings.ContainsKey("Hospital")==true) {
				int value = skill.requirements.buildings["Hospital"];
				List<BuildingVO> results = CityProxy.GetInstance().City.GetBuildingListByType("Hospital", null);
				bool isUseHospital = false;
				foreach (BuildingVO building in results) {
					if(building.level >= value) {
						isUseHospital = true;
						break;
					}
				}
				if(isUseHospital == false) {
					ConfirmationVO data = new ConfirmationVO(DI18n.T("confirm.building-hospital.level.desc"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT,string.Empty,null,null,false,false);
			    	SendNotification("showConfirmation", data);
					return;
				}
			}
		}	
		
		// Stored for UseSkillOk, which runs later from the dialog's callbacks.
		skillName = skill.name;
		ItemDialogArgs args2 = new ItemDialogArgs();
		args2.title = skill.title;
		args2.useHandler = UseSkill;
		args2.buyAndUseHandler = BuyAndUseSkill;
		args2.item = skill;
		DialogsProxy.OpenDialog("singleItemUsage", args2);
	}
	
	private void UseSkill(ShopItemVO skill)
	{
		// Transform does not use the item here; it replaces the usage dialog with the transform
		// dialog for this dragon type.
		if(skill.name == "DragonTransform")
		{
			DialogsProxy.CloseCurrentDialog();
			DialogsProxy.OpenDialog("dragonTransform", dragonType);	
		}
		else
		{
			Dictionary<string, string> args2 = new Dictionary<string, string>();
			args2["dragon_type"]    = dragonType;
			playerProxy.UseItem(skill.name, args2, vo=>{
				UseSkillOk ();
			}, null, true);
		}		
	}	
	
	private void BuyAndUseSkill(ShopItemVO skill)
	{
		// There are three paths. Dragon actions are bought and then sent through UseSkillOk, and
		// transform is bought and then opens its own dialog. Any other skill is bought and used in
		// one call with dragon_type.
		if((IsDragonAction(skill.name)))
		{
			playerProxy.BuyItem(skill.name, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, UseSkillOk, 1);
		}
		else if(skill.name == "DragonTransform")
		{
			playerProxy.BuyItem(skill.name, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, ()=>{
				DialogsProxy.CloseCurrentDialog();
				DialogsProxy.OpenDialog("dragonTransform", dragonType);	
			}, 1);
		}
		else
		{
			Dictionary<string, string> args2 = new Dictionary<string, string>();
			args2["dragon_type"]    = dragonType;
			playerProxy.BuyAndUse(skill.name, args2, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, UseSkillOk);	
		}
	}
	
	private void OnInfo(object target, EventArgs args)
	{
		ShopItemVO skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		DialogsProxy proxy = Facade.RetrieveProxy ("dialogs") as DialogsProxy;
		proxy.OpenDialog("dragonSkillDetail", skill);					
	}

	
	/// <summary>
	/// Sends skillName rather than the skill given to the callbacks, so it relies on BuySkill
	/// having set it.
	/// </summary>
	private void UseSkillOk()
	{
		SendNotification("dragonAct", skillName, dragonType);
		DialogsProxy.CloseCurrentDialog();
	}
	
	//计算当前已经使用了多少技能
	private int UsedSkill
	{
		get{return nUsedSkill;}
		set
		{
			nUsedSkill = value;
			// Loops up to skills.Length, so skillIndicators needs that many entries; for example a
			// value of 2 checks indicators 0 and 1 and hides the rest.
			for(int i = 0;i < skills.Length; i++)
	        {
	            if(i < nUsedSkill)
	            {
					skillIndicators[i].isChecked = true;
				}
				else
				{
					skillIndicators[i].isChecked = false;
					skillIndicators[i].checkSprite.alpha = 0;
				}			
	        }	
		}
	}
	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy ("cityProxy") as CityProxy; }
	}
	
	public CityDetail city
	{
		get { return CityProxy.GetCityById( CityProxy.City.id ).city; }
	}
	
	protected DialogsProxy DialogsProxy
	{
		get { return Facade.RetrieveProxy ("dialogs")  as DialogsProxy; }
	}
	
	public PlayerProxy playerProxy
	{
		get {return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;}
	}
	
	protected bool IsDragonAction(string type)
	{
		// Compares the name against each entry of ItemConstants.DARGON_ACTIONS and returns true at
		// the first match.
		for(int i = 0; i < ItemConstants.DARGON_ACTIONS.Length; i++)
		{
			if(type == ItemConstants.DARGON_ACTIONS[i])
				return true;
		}
		return false;
	}
}
