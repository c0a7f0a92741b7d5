/*
 * Binds one dragon view component to that dragon's data in the current city, using the PureMVC
 * mediator pattern. The mediator name is the dragon type, and it is used as the lookup key
 * everywhere. Data is read fresh through the city proxy on every access rather than cached.
 * CreateInstance loads and positions the prefab, and the caller must then register the mediator so
 * OnRegister can apply transform, armor, injury, excitement and visibility. After that,
 * notifications keep the view in sync, and OnRemove destroys the GameObject.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class DragonMediator : Mediator
{
	#region View and Data

	public const string NAME = "Dragon";
	/// <summary>
	/// When true, DragonTransform and the job/city update path force Visible to false. It is set by
	/// dragon_egg_record for this type and cleared by showcityview and before_got_new_dragon.
	/// </summary>
	public bool _disableUpdate;
	/// <summary>
	/// Set by gotNewDragon for every dragon mediator and cleared by before_got_new_dragon.
	/// </summary>
	public bool disableClick = false;
	/// <summary>
	/// Latch set when an injury is detected, so that dragon_injured_fte waits until a
	/// dialogClosingComplete finds no dialog open; it is then sent once and the latch cleared.
	/// </summary>
	bool dragonInjuredFteSend = false;

	public bool disableUpdate
	{
		get { return _disableUpdate; }
		set { _disableUpdate = value; }
	}

	public Dragon Dragon
	{
		set
		{
			m_viewComponent = value;
		}
		get
		{
			return m_viewComponent as Dragon;
		}
	}

	#endregion View and Data

	/// <summary>
	/// The DestroyHandler nulls the view when the dragon is destroyed elsewhere, so
	/// HandleNotification returns early and OnRemove skips destroying it again.
	/// </summary>
	public DragonMediator(String dragonType, Dragon dragon) : base(dragonType, dragon)
	{
		// This notification is sent if the dragon is destroyed for some other reasons, this mediator must be removed, here we set the null.
		dragon.DestroyHandler = () =>
		{
			m_viewComponent = null;
		};
	}

	// Called when the Mediator is registered with the facade
	override public void OnRegister()
	{
		// Reads DragonVO through the proxies, so cityProxy must already hold a city containing
		// this dragon type. At level 1 it passes -1 instead of the stored transform.
		base.OnRegister();

		this.Dragon.dragonType = DragonType;
		this.Dragon.DragonTransform(DragonVO.level == 1 ? -1 : DragonVO.transform, false);
		this.Dragon.ArmorDragon(DragonVO.armors);
		this.Dragon.IsInjured = DragonVO.IsInjured;
		this.Dragon.IsExcited = IsDragonExcited();

		this.Dragon.Visible = DragonVO.is_in_city || DragonVO.is_in_defense;
		// Re-applies armor after each transform finishes; the handler is attached on every
		// registration.
		this.Dragon.OnTransformOver += (a, b) =>
		{
			SendNotification("dragonTransformOver");
			this.Dragon.ArmorDragon(DragonVO.armors);
		};
	}

	override public void OnRemove()
	{
		base.OnRemove();

		if (this.Dragon != null)
		{
			GameObject.Destroy(this.Dragon.gameObject);
			this.Dragon = null;
		}
	}

	override public IList<string> ListNotificationInterests()
	{
		return new List<String>{
			"dragonAct",
			"updateDragonArmor",
			"dragonTransform",
			"CITY_UPDATED",
			"JOB_ADDED",
			"JOB_COMPLETED",
			"showcityview",
			"showmapview",
			"enterdragonislandCommand",
		    "relocateDragon",
            "dragon_egg_record",
			"gotNewDragon",
			"ITEM_UPDATED",
			"dragon_skin_equip",
			"dragon_skin_unequip",
			"before_got_new_dragon",
		    "dialogClosingComplete",
			"dragon_quest_opened",
			"dragon_quest_closed",
			"OPEN_DRAGON_KEEP_DIALOG",
			"HIDE_DRAGON_KEEP_DIALOG",
			"SWITCH_DRAGON_KEEP_DRAGON",
			"buffjobupdate",
			"dragon_quest_dragon_level_up"
		};
	}

	override public void HandleNotification(INotification notification)
	{
		// The view may have been nulled by the DestroyHandler.
		if (this.Dragon == null)
		{
			return;
		}

		base.HandleNotification(notification);

		switch (notification.Name)
		{
			case "dragonAct":
				{
					// Acts only when the notification type names this dragon, so one dragonAct
					// affects one mediator.
					if (notification.Type != DragonType)
						break;
					SkillAct(notification.Body as string);
					break;
				}
			case "dragonTransform":
				{
					DragonTransform();
					break;
				}
			// 也许是因为 dragon proxy与当前系统不相通的问题，需要监听多次update来判断是否修改。。。
			case "JOB_ADDED":
			case "JOB_COMPLETED":
			case "CITY_UPDATED":
			case "dragon_quest_opened":
			case "dragon_quest_closed":
			case "OPEN_DRAGON_KEEP_DIALOG":
			case "HIDE_DRAGON_KEEP_DIALOG":
			case "SWITCH_DRAGON_KEEP_DRAGON":
			case "dragon_quest_dragon_level_up":
				{
					// The view's injured flag is forced false while the dragon quest or keep
					// dialog is open. The transitions below compare the view's previous flag
					// against the data flag, not previous data against new data.
					Dragon.ArmorDragon(city.GetDragonByType(DragonType).armors);

					bool lastInjuredState = Dragon.IsInjured;
					bool newInjuredState = city.GetDragonByType(DragonType).IsInjured;
					DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
					if (dp.IsDialogOpened("dragon_quest_dialog") || dp.IsDialogOpened("dragon_keep_dialogx"))
					{
						Dragon.IsInjured = false;
					}
					else
					{
						Dragon.IsInjured = newInjuredState;
					}
					Dragon.IsExcited = IsDragonExcited();

					DragonTransform();

					// false to true sends dragonInjured and arms the deferred FTE latch; true to
					// false sends dragon_heal_complete with the dragon type as body.
					if (lastInjuredState == false && newInjuredState == true)
					{
						SendNotification("dragonInjured");
                        dragonInjuredFteSend = true;
					}
					
					if (lastInjuredState == true && newInjuredState == false)
					{
						SendNotification("dragon_heal_complete", DragonType);
					}
                    
                    if (Dragon != null && DragonVO != null)
                    {
                        // disableUpdate hides the dragon regardless of whether it is in the city
                        // or on defense.
                        Dragon.Visible = disableUpdate ? false : DragonVO.is_in_city || DragonVO.is_in_defense;
                    }

					break;
				}
			case "updateDragonArmor":
				{
					Dragon.ArmorDragon(DragonVO.armors);
					break;
				}
			case "buffjobupdate":
				{
					Dragon.IsExcited = IsDragonExcited();
					break;
				}
			case "showcityview":
				{
					// Active only when this type maps to a keep building; also lifts the
					// egg-record hiding.
					this.Dragon.gameObject.SetActive(DragonConstants.DragonType2DragonKeep(DragonType) != null);
					disableUpdate = false;
					this.Dragon.Visible = DragonVO.is_in_city || DragonVO.is_in_defense;
					break;
				}
			case "relocateDragon":
				{
					string sceneName = notification.Body as string;

					// The body is a mediator name, and that mediator must implement ISceneMediator
					// to supply the dragon point.
					ISceneMediator sceneMe = Facade.RetrieveMediator(sceneName) as ISceneMediator;
					Transform point = sceneMe.GetDragonPoint(DragonType);
					RelocateDragon(point);
					break;
				}
			case "showmapview":
				{
					this.Dragon.gameObject.SetActive(false);
					break;
				}
			case "gotNewDragon":
				{
					// Only the matching dragon is hidden, but clicks are disabled on every dragon.
					if (notification.Body as string == DragonType)
					{
						this.Dragon.Visible = false;
					}
					disableClick = true;
					break;
				}
            case "dragon_egg_record":
                {
					if (notification.Body as string == DragonType)
					{
						// Keeps the dragon hidden through later updates until showcityview or
						// before_got_new_dragon clears the flag.
						disableUpdate = true;
                        this.Dragon.Visible = false;
                    }
					break;
                }
			case "before_got_new_dragon":
				{
					disableClick = false;
					disableUpdate = false;
					break;
				}
			case "ITEM_UPDATED":
				{
					DragonProxy dp = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
					// GreatDragon is excluded; the egg is shown only when the dragon proxy reports
					// an egg for this type.
					if (MediatorName != "GreatDragon" && dp.IsHaveDragonEgg(MediatorName))
					{
						ShowDragonEgg();
					}
					break;
				}
			case "dragon_skin_equip":
				{
					// The body is expected as "<lowercase type>_skin_<id>". For mediator "X" and
					// body "x_skin_3", skinID is "3". Replace removes every occurrence of the
					// prefix, not only the leading one.
					if ((notification.Body as string).StartsWith(MediatorName.ToLower() + "_skin_"))
					{
						string skinID = (notification.Body as string).Replace(MediatorName.ToLower() + "_skin_", string.Empty);
						this.Dragon.WearSkin(skinID);
					}
					break;
				}
			case "dragon_skin_unequip":
				{
					if ((notification.Body as string).StartsWith(MediatorName.ToLower() + "_skin_"))
					{
						string skinID = (notification.Body as string).Replace(MediatorName.ToLower() + "_skin_", string.Empty);
						this.Dragon.UnWearSkin(skinID);
					}
					break;
				}
			case "dialogClosingComplete":
				{
					DialogsProxy dp = Facade.RetrieveProxy("dialogs") as DialogsProxy;
					if (!dp.HasOpenedDialog && dragonInjuredFteSend == true)
					{
						SendNotification("dragon_injured_fte");
						dragonInjuredFteSend = false;
					}
					break;
				}
		}
	}

	/// <summary>
	/// Loads the prefab from Resources at "Dragon/&lt;type&gt;" and sets lod and scene before
	/// constructing. Relocation is optional, and the returned mediator is not registered.
	/// </summary>
	public static DragonMediator CreateInstance(String dragonType, Transform dragonPoint, String scene, int lod = 0)
	{
		GameObject dragonRes = Resources.Load("Dragon/" + dragonType) as GameObject;
		GameObject dragonObj = UnityEngine.Object.Instantiate(dragonRes) as GameObject;
		Dragon dragonComponent = dragonObj.GetComponent<Dragon>();
		dragonComponent.lod = lod;
		dragonComponent.scene = scene;
		DragonMediator dragonMe = new DragonMediator(dragonType, dragonComponent);
		if (dragonPoint != null)
		{
			dragonMe.RelocateDragon(dragonPoint);
		}
		return dragonMe;
	}

	/// <summary>
	/// Copies world position and rotation; the point's localScale becomes the dragon's localScale.
	/// </summary>
	public void RelocateDragon(Transform dragonPoint)
	{
		Dragon.transform.position = dragonPoint.position;
		Dragon.transform.localScale = dragonPoint.localScale;
		Dragon.transform.rotation = dragonPoint.rotation;
	}

	/// <summary>
	/// Returns true on the first skill item of this dragon whose name appears in the subItems of a
	/// boost that is Buffing. If either list is empty, it returns false.
	/// </summary>
	public bool IsDragonExcited()
	{
		List<BuffInfoVO> boosts = BuffInfoProxy.Instance.GetBoosts();
		ShopItemVO[] dragonSkills = (Facade as ApplicationFacade).ItemProxy.GetDragonSkills(Dragon.dragonType);

		for (int i = 0; i < dragonSkills.Length; i++)
		{
			for (int n = 0; n < boosts.Count; n++)
			{
				if (boosts[n].subItems.Contains(dragonSkills[i].name) && boosts[n].Buffing)
				{
					return true;
				}
			}
		}

		return false;
	}

	#region Private Method

	/// <summary>
	/// Armor is re-applied only when the stored transform is nonzero. Visibility and excitement are
	/// refreshed too, so callers need no separate refresh.
	/// </summary>
	private void DragonTransform()
	{
		Dragon.DragonTransform(DragonVO.level == 1 ? -1 : DragonVO.transform, false);
		if (DragonVO.transform != 0)
		{
			Dragon.ArmorDragon(DragonVO.armors);
		}

		Dragon.Visible = disableUpdate ? false : DragonVO.is_in_city || DragonVO.is_in_defense;
        Dragon.IsExcited = IsDragonExcited();
	}

	/// <summary>
	/// Maps skill names to one of two animation clips; any unlisted name plays nothing.
	/// </summary>
	private void SkillAct(string actionName)
	{
		switch (actionName)
		{
			case "DragonRoar":
			case "WaterDragonRoar":
			case "NightshadeDragonRoar":
			case "EarthDragonRoar":
			case "FireDragonRoar":
			case "ToxicDragonRoar":
			case "FrostDragonRoar":
			case "DarkDragonRoar":
			case "SilverDragonRoar":
			case "VoidDragonRoar":
				{
					Dragon.PlayAnim("roar");
					break;
				}
			case "BreatheFire":
			case "SpitWater":
			case "ReleaseStorm":
			case "FallingRock":
			case "BreatheFirePro":
			case "SprayPoison":
            case "SprayFrost":
            case "SprayFog":
            case "Lightening":
            case "CosmicCyclone":
				{
					Dragon.PlayAnim("breathe_fire");
					break;
				}
		}
	}

	#endregion

	#region Data Quote

	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
	}

	/// <summary>
	/// Each access goes through the proxy again, so repeated DragonVO reads in one handler each
	/// repeat the lookup, and they see current data.
	/// </summary>
	protected CityDetail city
	{
		get { return CityProxy.GetCityById(CityProxy.City.id).city; }
	}

	protected GreatDragon DragonVO
	{
		get { return city.GetDragonByType(DragonType); }
	}

	protected string DragonType
	{
		get { return MediatorName; }
	}
	#endregion

	#region Show Dragon Egg View

	/// <summary>
	/// Returns silently when the city view is missing, the scene is unknown or is the dragon
	/// island, the type has no keep building, or the keep's slot is empty.
	/// </summary>
	private void ShowDragonEgg()
	{
		CityMeditor me = Facade.RetrieveMediator("cityview") as CityMeditor;
		if (me == null || me.GetCityView() == null)
		{
			return;
		}

		string curSceneName = string.Empty;
		if (MainContainer.Instance.sceneSwitch != null)
		{
			curSceneName = MainContainer.Instance.sceneSwitch.CurSceneName;
		}

		if (string.IsNullOrEmpty(curSceneName) ||
			SceneSwitch.IsDragonIsland(curSceneName))
		{
			return;
		}

		string dragonBuildingType = DragonConstants.DragonType2DragonKeep(MediatorName);
		if (string.IsNullOrEmpty(dragonBuildingType))
		{
			return;
		}
		BuildingVO vo = global::CityProxy.GetInstance().City.GetBuildingByType(dragonBuildingType);
		GameObject go = me.GetCityView().GetSlot(vo.slot);
		if (go == null)
		{
			return;
		}
		DragonKeep dragonkeep = go.GetComponent<DragonKeep>();
		// The egg appears only on a keep at level 1 or below. The texture loads asynchronously and
		// is applied only when non-null.
		if (vo.level <= 1 && dragonkeep != null)
		{
			System.Action<Texture2D> func = new System.Action<Texture2D>(
				(Texture2D obj) =>
				{
					
					if(obj)
					{
						dragonkeep.egg.renderer.material.mainTexture = obj;
						dragonkeep.ShowEgg = true;
					}
	            	
				});
			// Asset "<lowercase type>_egg" is loaded from "<Type>/<Type>_Textures/<asset>" using
			// the keep's own DragonType.
			string assetName = dragonkeep.DragonType.ToLower() + "_egg";
            AssetManager.Instance.LoadTexture(assetName,
		                            func,dragonkeep,dragonkeep.DragonType + "/" + dragonkeep.DragonType + "_Textures/" + assetName);
		}
	}
	#endregion

    #region SetDragonWorkEffect 设置龙舰队展示游戏中龙在忙的特效
   
    /// <summary>
    /// The effect is a child named "_work_effect". Showing re-activates an existing child or else
    /// loads one. Hiding destroys the child rather than deactivating it, so the next show loads it
    /// again.
    /// </summary>
    public void SetDragonWorkEffect(bool visible) 
    {
        if (string.IsNullOrEmpty(DragonType) ||
            Dragon == null ||
            Dragon.DragonTrans == null) 
        {
            return;
        }
        Transform work_effect = Dragon.DragonTrans.FindChild("_work_effect");
        if (visible)
        {
            if (work_effect != null)
            {
                work_effect.gameObject.SetActive(true);
                return;
            }
            else
            {
                string path = "Dragon/Effects/" + DragonType + "_work_effect";
                // A stored transform of 0 selects the "_baby" variant of the effect prefab.
                if (DragonVO != null && DragonVO.transform == 0)
                {
                    path += "_baby";
                }
                GameObject Resource = Resources.Load(path) as GameObject;
                // If no prefab exists at the path, nothing is shown and no error is raised.
                if (Resource != null)
                {
                    GameObject workeffect = NGUITools.AddChild(Dragon.DragonTrans.gameObject, Resource);
                    workeffect.name = "_work_effect";
                    NGUITools.SetLayer(workeffect, Dragon.DragonTrans.gameObject.layer);
                }
            }
        }
        else
        {
            Transform work_effect2 = Dragon.DragonTrans.FindChild("_work_effect");
            if (work_effect2 != null)
            {
                GameObject.Destroy(work_effect2.gameObject);
            }
        }
    }

    #endregion
}
