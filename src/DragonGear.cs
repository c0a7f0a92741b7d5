/*
 * Shows a dragon's four armor slots, the armor count indicators, a tip and seven stat labels for
 * one dragon type. Awake makes four gear rows from one template and places them by armor type.
 * Show then adds the title colons, stores the type, and fills the slots and stats from the dragon
 * found in the current city. "CITY_UPDATED" and "updateDragonArmor" repeat that refresh. Clicking
 * a slot opens the armor pack dialog with that armor and the dragon type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonGear : UIPageMediator 
{
	public UILabel description;
	public UICheckbox[] armorIndicators;
	public DragonArmors armors;
	public UILabel tip;

	public UIPanel gearPanel;
	public GearItem gearTemplate;
	/// <summary>
	/// Local positions indexed by the integer value of GreatDragon.DragonArmorType, so there must
	/// be an entry for each of Body, Helmet, Tail and Claw.
	/// </summary>
	public Vector3[] itemPos;
	private GearItem chest;
	private GearItem helmet;
	private GearItem tail;
	private GearItem claw;

	String dragonType;
	
	//细节属性
	public UILabel lLife;
	public UILabel lRange;
	public UILabel lDefense;
	public UILabel lMeleeAttack;
	public UILabel lRangedAttack;
	public UILabel lSpeed;
	public UILabel lLoad;
	
	public UILabel lLifeTitle;
	public UILabel lRangeTitle;
	public UILabel lDefenseTitle;
	public UILabel lMeleeAttackTitle;
	public UILabel lRangedAttackTitle;
	public UILabel lSpeedTitle;
	public UILabel lLoadTitle;
	
	public override string NAME
	{
		get
		{
			return "DragonGearMediator";
		}
	}

	public override void Awake()
	{
		base.Awake();
		
		// One clone per slot, each parented to gearPanel and placed at its armor type's position.
		chest = UnityEngine.Object.Instantiate(gearTemplate) as GearItem;
		helmet = UnityEngine.Object.Instantiate(gearTemplate) as GearItem;
		tail = UnityEngine.Object.Instantiate(gearTemplate) as GearItem;
		claw = UnityEngine.Object.Instantiate(gearTemplate) as GearItem;
		chest.transform.parent = gearPanel.transform;		
		chest.transform.localPosition = itemPos[(int)GreatDragon.DragonArmorType.Body];
		helmet.transform.parent = gearPanel.transform;		
		helmet.transform.localPosition = itemPos[(int)GreatDragon.DragonArmorType.Helmet];
		tail.transform.parent = gearPanel.transform;		
		tail.transform.localPosition = itemPos[(int)GreatDragon.DragonArmorType.Tail];
		claw.transform.parent = gearPanel.transform;		
		claw.transform.localPosition = itemPos[(int)GreatDragon.DragonArmorType.Claw];
		
		// All four rows share one handler; the armor in the event body tells which slot was
		// clicked.
		chest.buy += EquipGear;
		helmet.buy += EquipGear;
		tail.buy += EquipGear;
		claw.buy += EquipGear;
		
	}

	private static string WithColon(string s)
	{
		// Example: "Life" becomes "Life:" and "Life:" stays as it is; a null title becomes ":"
		// because null concatenates as empty.
		return (s != null && s.EndsWith(":")) ? s : s + ":";
	}

	public void Show(string dragonType)
	{		
		// A ":" is appended only when the title does not already end with one.
		this.lLifeTitle.text   = WithColon(this.lLifeTitle.text);
		this.lRangeTitle.text  = WithColon(this.lRangeTitle.text);
		this.lDefenseTitle.text= WithColon(this.lDefenseTitle.text);
		this.lMeleeAttackTitle.text= WithColon(this.lMeleeAttackTitle.text);
		this.lRangedAttackTitle.text= WithColon(this.lRangedAttackTitle.text);
		this.lSpeedTitle.text  = WithColon(this.lSpeedTitle.text);
		this.lLoadTitle.text   = WithColon(this.lLoadTitle.text);

		
		// Stored before the two updates because both look the dragon up by dragonType.
		this.dragonType = dragonType;
		UpdateArmors();
		UpdateDragonProperties();
	}
	
	private void UpdateArmors()
	{
		GreatDragon dragon = city.GetDragonByType(dragonType);
		// Kept so that ArmorCount and the tip can read the equipped count.
		armors = dragon.armors;
		chest.Data = dragon.Body;
		helmet.Data = dragon.Helmet;
		tail.Data = dragon.Tail;
		claw.Data = dragon.Claw;
		// The setter ticks the first ArmorCount indicators; for example 2 checks indicators 0 and
		// 1 and unchecks the rest.
		ArmorCount = armors.ArmorCount;	
		
		tip.text = string.Empty;
		// Four equipped pieces show the shared "full" text. Otherwise the key is built from the
		// lower-cased type, so a type "X" gives "dialogs.x.gear_tip".
		if (armors.ArmorCount == 4)
		{
			tip.text = DI18n.T("dialogs.dragon.gear_full");
		}
		else
		{
			tip.text = DI18n.T("dialogs."+ dragonType.ToLower() + ".gear_tip");
		}
		
	}

	private void UpdateDragonProperties()
	{
		GreatDragon dragon = city.GetDragonByType(dragonType);
		// Each value gets a leading space to separate it from its title. Melee and ranged attack
		// are cast to int before formatting, which drops any fraction.
		this.lLife.text	   = " " + Utils.FormattedNumber(dragon.maximum_life);
		this.lLoad.text    = " " + Utils.FormattedNumber(dragon.load);
		this.lRange.text   = " " + Utils.FormattedNumber(dragon.range);
		this.lMeleeAttack.text = " " + Utils.FormattedNumber((int)dragon.melee_attack);
		this.lRangedAttack.text = " " + Utils.FormattedNumber((int)dragon.ranged_attack);
		this.lSpeed.text   = " " + Utils.FormattedNumber(dragon.speed);
		this.lDefense.text = " " + Utils.FormattedNumber(dragon.defense);
		
		// Runs after the value texts are set, pairing each title label with its value label with a
		// border of 10.
		int border = 10;
		Utils.ConnectLabel(this.lLifeTitle, 	  this.lLife, border ,false, 0);
		Utils.ConnectLabel(this.lLoadTitle, 	  this.lLoad, border ,false, 0);
		Utils.ConnectLabel(this.lRangeTitle, 	  this.lRange, border ,false, 0);
		Utils.ConnectLabel(this.lMeleeAttackTitle,this.lMeleeAttack, border ,false, 0);
		Utils.ConnectLabel(this.lRangedAttackTitle,this.lRangedAttack, border ,false, 0);
		Utils.ConnectLabel(this.lSpeedTitle   ,   this.lSpeed, border ,false, 0);
		Utils.ConnectLabel(this.lDefenseTitle,	  this.lDefense, border ,false, 0);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> msgs = base.ListNotificationInterests();
		msgs.Add ("CITY_UPDATED");
		msgs.Add ("updateDragonArmor");
		return msgs;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch(notification.Name)
		{
		case "CITY_UPDATED":
		case "updateDragonArmor":
			// Both notifications repeat Show's refresh without the title colons, and they rely on
			// dragonType having been set by an earlier Show.
			UpdateArmors();
			UpdateDragonProperties();
			break;
		}
	}	
	
	private void EquipGear(object target, ListItem.ItemEventArgs args)
	{
		// The armor comes from the clicked row's event body and goes to the dialog under "armor",
		// with the type under "dragon_type".
		DragonArmor armor = args.body as DragonArmor;		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["armor"] = armor;
		data["dragon_type"] = dragonType;
		DialogsProxy.OpenDialog("dragonArmorPack", data);
	}
	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy ("cityProxy") as CityProxy; }
	}
	protected CityDetail city
	{
		get { return CityProxy.GetCityById( CityProxy.City.id ).city; }
	}
	private int ArmorCount
	{
		set
		{
			// Loops up to DragonArmors.SlotCount, so armorIndicators needs at least that many
			// entries. Unchecked indicators also have their check sprite alpha set to 0.
			for(int i = 0; i < DragonArmors.SlotCount; i++)
			{
				if(i < value)
				{
					armorIndicators[i].isChecked = true;
				}
				else
				{
					armorIndicators[i].isChecked = false;
					armorIndicators[i].checkSprite.alpha = 0;
				}
			}
		} 
	}	
	protected DialogsProxy DialogsProxy
	{
		get { return Facade.RetrieveProxy ("dialogs")  as DialogsProxy; }
	}
}
