/*
 * Shows one dragon skill's current and next level effects and lets the player upgrade it or buy
 * the item the upgrade needs. Assigning Data caches the slot and dragon type, renders everything
 * through RecordDataAndUpdateUI, then compacts the layout for slots that show one effect row. An
 * upgrade click asks DragonSkillProxy to upgrade; on success a particle burst and a halo fade
 * play, and when the fade finishes the UI is redrawn from the stored detail. A finished purchase
 * redraws the same way. RefreshData swaps the stored detail, so those redraws use the newer
 * levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonBattleSkillItemPop : UIPageMediator
{
		/// <summary>
		/// Height removed from the backgrounds and halo and added to the action group offsets when
		/// the second effect row is hidden; the arrow and halo move by half of it, 90.
		/// </summary>
		public const float ADAPTIVE_HEIGHT = 180f;

		public const int MAX_SKILL_EFFECT_NUM = 2;

		public const int SKILL_LEVEL_SEPRAETE = 10;

		public UILabel lblCurSkillTitle;

		public UILabel lblNextSkillTitle;

		public UILabel lblCannotUpgradeDesc;

		public UILabel lblItemNotEnoughDesc;

		public UILabel lblBuy;

		public UILabel lblUpgrade;

		public UILabel lblDragonArena;

		public LoadTexture skillIcon;

		public UILabel lblSkillName;

		public UILabel lblSkillLevel;

		public UILabel lblSkillDesc;

		public UIImageButton btnSkillUpgrade;

		public LoadTexture skillUpgrateItemIcon;

		public UILabel lblSkillUpgradeItemNum;

		public UILabel lblSkillUpgradeItemNumHad;

		public UILabel lblUpgradeNumOp;

		public LoadTexture skillNeedItemIcon;

		public UILabel lblSkillNeedItemNum;

		public UILabel lblSkillNeedItemNumHad;

		public UILabel lblNotEnoughNumOp;

		public UILabel lblSkillNeedItemPrice;

		public UIImageButton btnSkillBuy;

		public UIImageButton btnSkillGetArena;

		public GameObject skillUpgradeGroup;

		public GameObject skillGetGroup;

		public UISprite sprAwrror;

		public UISprite sprCurBg;

		public UISprite sprNextBg;

		public GameObject nextSkillGroup;

		public UILabel lblMaxLevel;

		public UILabel lblOR;

		/// <summary>
		/// Index 0 holds the battle effect row and index 1 the ground effect row, which is filled
		/// only for slot "1" and hidden for slot 2 and above.
		/// </summary>
		public List<DragonBattleSkillItemDetail> curDetailGroupList;

		public List<DragonBattleSkillItemDetail> nextDetailGroupList;

		/// <summary>
		/// Current level record, kept so the upgrade click and button refresh can check its
		/// dragonLevel requirement and item counts.
		/// </summary>
		private DragonSkillLevelsVO curLevelDetail;

		private string dragonType;

		private string position;

		/// <summary>
		/// Shop entry for the upgrade item, looked up by the current level's blink name on every
		/// redraw; supplies the icon and price.
		/// </summary>
		private ShopItemVO shopItem;

		public GameObject levelUpEffectGroup;

		public List<ParticleSystem> paticalSysList;

		public GameObject levelUpEffectHalo;

		/// <summary>
		/// Taken from the halo renderer's sharedMaterial, so tinting it changes every renderer that
		/// shares that material.
		/// </summary>
		private Material levelUpEffectHaloMat;

		/// <summary>
		/// Counts tween completion callbacks and is reset after every second one.
		/// </summary>
		private int effectCounter;

		/// <summary>
		/// Last detail set through Data or RefreshData; every redraw after a purchase or level-up
		/// reads it.
		/// </summary>
		private CurAndNextSkillLevelDetail detail;

		/// <summary>
		/// Maps dragon type to a localized description; rebuilt on each InitUIData call.
		/// </summary>
		private Dictionary<string, string> dragonStringDesc;
		public override string NAME
		{
			get
			{
				return "DragonBattleSkillItemPop";
			}
		}

		public override void Awake()
		{
			base.Awake();
			this.lblOR.text = PrivetorUtilities.DI18n.T("common.or");
			// The skill description label is hidden here, though its text is still set on every
			// redraw.
			this.lblSkillDesc.gameObject.SetActive(false);
		}

		private void OnClickUpgrade()
		{
			// The owning dragon must be above the skill's required dragon level; otherwise the
			// click does nothing.
			int level = CityProxy.GetInstance().City.GetDragonByType(this.dragonType).level;
			if (level > this.curLevelDetail.dragonLevel)
			{
				// Turning off the message component blocks repeat taps while the request is
				// pending; LevelUpFailed or the end of the level-up effect turns it back on.
				this.btnSkillUpgrade.GetComponent<UIButtonMessage>().enabled = false;
				this.DragonSkillPro.SkillUpgrade(this.dragonType, this.position, new Action(this.ShowLevelUp), new Action(this.LevelUpFailed));
			}
		}

		private void BuyItems()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary["dragon_type"] = this.dragonType;
			// Buys one unit of the upgrade item through the quick shop; BuyItemOk then redraws so
			// the owned count and button state update.
			PlayerProxy.Instance.BuyItem(this.shopItem.name, this.shopItem.tabType, StoreKitManager.TYPE_QUICK_SHOP, new Action(this.BuyItemOk), 1, null);
		}

		private void BuyItemOk()
		{
			this.RecordDataAndUpdateUI(this.detail);
		}

		private void ShowLevelUp()
		{
			this.levelUpEffectGroup.SetActive(true);
			// Only the first particle system plays; the second is the one hidden for slot 2 and
			// above.
			this.paticalSysList[0].Play();
			this.StartLevelUpEffect();
			ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
			toasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.skill.upgrade"), "toaster_i", false);
		}

		private void LevelUpFailed()
		{
			this.btnSkillUpgrade.GetComponent<UIButtonMessage>().enabled = true;
		}

		private void StartLevelUpEffect()
		{
			// Tweens a value from 0 to 0.7 over 0.4 seconds and back, feeding UpdateLevelUpHalo
			// each frame to fade the halo in and out; the callbacks reach this object by method
			// name, so renaming those methods silently breaks them.
			Hashtable hashtable = new Hashtable();
			hashtable.Add("from", 0f);
			hashtable.Add("to", 0.7f);
			hashtable.Add("time", 0.4f);
			hashtable.Add("easetype", iTween.EaseType.linear);
			hashtable.Add("looptype", iTween.LoopType.pingPong);
			hashtable.Add("onstart", "OnLevelUpEffectStart");
			hashtable.Add("onstarttarget", base.gameObject);
			hashtable.Add("onupdate", "UpdateLevelUpHalo");
			hashtable.Add("onupdatetarget", base.gameObject);
			hashtable.Add("oncomplete", "OnLevelUpEffectComplete");
			hashtable.Add("oncompletetarget", base.gameObject);
			iTween.ValueTo(base.gameObject, hashtable);
		}

		private void OnLevelUpEffectStart()
		{
		}

		private void OnLevelUpEffectComplete()
		{
			this.effectCounter++;
			// Each leg of the ping-pong reports completion, so every second call marks one full
			// fade up and down; only then is the tween component destroyed to stop the loop, the
			// effect hidden, the button re-enabled and the UI redrawn.
			if (this.effectCounter % 2 == 0)
			{
				UnityEngine.Object.DestroyImmediate(base.GetComponent<iTween>());
				this.levelUpEffectGroup.SetActive(false);
				this.btnSkillUpgrade.GetComponent<UIButtonMessage>().enabled = true;
				this.RecordDataAndUpdateUI(this.detail);
				this.effectCounter = 0;
			}
		}

		private void UpdateLevelUpHalo(float value)
		{
			// Only the alpha changes; white leaves the texture's own colour.
			this.levelUpEffectHaloMat.SetColor("_TintColor", new Color(1f, 1f, 1f, value));
		}

		private void OnClickBuy()
		{
			this.BuyItems();
		}

		private void OnClickArena()
		{
			(Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("dragon_battle_skill_pop");
			(Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("dragon_keep_dialogx");
			DragonArenaDialog.Show(DragonArenaDialog.ENTRY_BUILDING, DragonArenaDialog.Status.ArenaList);
		}

		public override object Data
		{
			get
			{
				return base.Data;
			}
			set
			{
				base.Data = value;
				// The data must be a CurAndNextSkillLevelDetail or the cast throws; every
				// assignment rebuilds the whole UI, including the relative layout shift in
				// AdaptiveEffectsNum.
				this.detail = (CurAndNextSkillLevelDetail)this.data;
				this.InitUIData(this.detail);
			}
		}

		private void Start()
		{
			this.InitStatic();
		}

		private void InitOldSkillData()
		{
			this.dragonStringDesc = new Dictionary<string, string>();
			this.dragonStringDesc.Add("GreatDragon", PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.greatdragonskilldesc"));
			this.dragonStringDesc.Add("WaterDragon", PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.waterdragonskilldesc"));
			this.dragonStringDesc.Add("NightshadeDragon", PrivetorUtilities.DI18n.T(""));
			this.dragonStringDesc.Add("EarthDragon", PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.earthdragonskilldesc"));
			this.dragonStringDesc.Add("FireDragon", PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.firedragonskilldesc"));
		}

		private void InitStatic()
		{
			this.lblItemNotEnoughDesc.text = PrivetorUtilities.DI18n.T("notice.skill.itemreq");
			this.lblCurSkillTitle.text = PrivetorUtilities.DI18n.T("dragonui.skill.current");
			this.lblNextSkillTitle.text = PrivetorUtilities.DI18n.T("dragonui.skill.next");
			this.lblBuy.text = PrivetorUtilities.DI18n.T("common.buy");
			this.lblUpgrade.text = PrivetorUtilities.DI18n.T("common.upgrade");
			this.lblDragonArena.text = PrivetorUtilities.DI18n.T("dialogs.title.chrome.dragonarena");
		}

		public void RefreshData(CurAndNextSkillLevelDetail detail)
		{
			// Only a detail for the same skill slot is kept; nothing is redrawn here, the new
			// detail shows on the next purchase or level-up redraw.
			if (detail.position == this.position)
			{
				this.detail = detail;
			}
		}

		private void InitUIData(CurAndNextSkillLevelDetail detail)
		{
			this.position = detail.position;
			this.dragonType = detail.dragonType;
			this.levelUpEffectHaloMat = this.levelUpEffectHalo.renderer.sharedMaterial;
			this.InitOldSkillData();
			this.RecordDataAndUpdateUI(detail);
			// Runs after the first render, so the layout shift applies once per assignment of
			// Data.
			this.AdaptiveEffectsNum(this.position);
		}

		private void RecordDataAndUpdateUI(CurAndNextSkillLevelDetail detail)
		{
			// The next record feeds only the effect descriptions; the icon, name, level and item
			// counts all come from the current level.
			this.curLevelDetail = detail.curSkillDetail;
			DragonSkillLevelsVO nextSkillDetail = detail.nextSkillDetail;
			this.skillIcon.spriteName = this.curLevelDetail.name.ToLower();
			// Keys join the lowercased dragon type and the slot, e.g. FireDragon in slot 1 gives
			// "dialogs.dragonkeep.skill.firedragonskillname1".
			this.lblSkillName.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill." + this.dragonType.ToLower() + "skillname" + this.position);
			this.lblSkillLevel.text = PrivetorUtilities.DI18n.T("common.level-abbreviation") + this.curLevelDetail.level.ToString();
			this.lblSkillDesc.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill." + this.dragonType.ToLower() + "skilldesc" + this.position);
			// blink names the upgrade item, used for the shop entry and the owned count, while
			// itemIds[0] is shown as the count required.
			this.InitShopItemNeed(this.curLevelDetail.items.blink);
			this.skillUpgrateItemIcon.spriteName = this.shopItem.icon;
			this.lblSkillUpgradeItemNum.text = this.curLevelDetail.items.itemIds[0].ToString();
			this.lblSkillUpgradeItemNumHad.text = PlayerProxy.Instance.PlayerVO.GetItemQuantity(this.curLevelDetail.items.blink).ToString();
			// Must follow InitShopItemNeed, since the buy and button paths read shopItem.
			this.InitUpgradeItemUILogic(this.curLevelDetail);
			this.InitEffectDesc(this.curLevelDetail, nextSkillDetail);
		}

		private Dictionary<string, object> GetEffectStringPair(DragonSkillLevelsVO levelVo)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// Fractions become rounded percentages, e.g. prop 0.25 gives "25%"; rounds is passed
			// through as text.
			dictionary["prop"] = Mathf.RoundToInt(levelVo.prop * 100f).ToString() + "%";
			dictionary["percent"] = Mathf.RoundToInt(levelVo.percent * 100f).ToString() + "%";
			dictionary["rounds"] = levelVo.rounds.ToString();
			return dictionary;
		}

		private string GetOldEffectString(DragonSkillLevelsVO levelVo)
		{
			privetor.DragonSkillValueVO dragonSkillValueVO = ManifestProxy.manifestVO.dragonSkillValueVO;
			// Stats come from DragonFeedProxy's current dragon, not from this popup's dragonType
			// field.
			DragonDetailsVO currentDragon = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
			// Attack is the mean of the melee and ranged totals at the dragon's current level,
			// e.g. 300 and 500 give 400.
			float attackAverage = (currentDragon.Melee(currentDragon.CurrentLevel).total + currentDragon.Ranged(currentDragon.CurrentLevel).total) / 2f;
			float life = (float)currentDragon.Life(currentDragon.CurrentLevel).total;
			// Dragon IDs and skill levels start at 1 while the arrays start at 0, so ID 1 at skill
			// level 1 reads entry [0].dragon[0].
			int baseValue = dragonSkillValueVO.dragon_skill_values[currentDragon.ID - 1].dragon[levelVo.level - 1].base_value;
			int value = 0;
			string dragonType = currentDragon.dragonType;
			// Adds a type-specific share of life or attack to the base value, then truncates; e.g.
			// GreatDragon with base 100 and life 1000 gives 100 + 150 = 250. A type not listed
			// keeps value 0.
			switch (dragonType)
			{
			case "GreatDragon":
				value = (int)((float)baseValue + life * 0.15f);
				break;
			case "WaterDragon":
				value = (int)((float)baseValue + attackAverage * 0.4f);
				break;
			case "NightshadeDragon":
				value = (int)((float)baseValue + attackAverage * 1.5f);
				break;
			case "EarthDragon":
				value = (int)((float)baseValue + life * 0.067f);
				break;
			case "FireDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			case "ToxicDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			case "FrostDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			case "DarkDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			case "SilverDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			case "VoidDragon":
				value = (int)((float)baseValue + attackAverage * 1f);
				break;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["value"] = value;
			string skillName = levelVo.name.ToLower();
			// These four skills use the alternate "description1" text key; all others use
			// "description".
			if (skillName != null && (skillName == "freeze" || skillName == "toxicrain" || skillName == "nighthaze" || skillName == "highvoltage"))
			{
				return PrivetorUtilities.DI18n.T("dragonskill.battleground." + skillName + ".description1", dictionary);
			}
			return PrivetorUtilities.DI18n.T("dragonskill.battleground." + skillName + ".description", dictionary);
		}

		private void InitEffectDesc(DragonSkillLevelsVO curLevelDetail, DragonSkillLevelsVO nextLevelDetail)
		{
			string effDesc = string.Empty;
			// Row 0 of each column shows the battle effect, filled from the level's prop, percent
			// and rounds.
			effDesc = PrivetorUtilities.DI18n.T("dragonskill." + curLevelDetail.name + ".description", this.GetEffectStringPair(curLevelDetail));
			this.curDetailGroupList[0].SetUIData(effDesc, string.Empty, this.GetEffTitleStringBySequence(0));
			effDesc = PrivetorUtilities.DI18n.T("dragonskill." + nextLevelDetail.name + ".description", this.GetEffectStringPair(nextLevelDetail));
			this.nextDetailGroupList[0].SetUIData(effDesc, string.Empty, this.GetEffTitleStringBySequence(0));
			// Only slot "1" gets the second, ground effect row, computed from the dragon's stats.
			if (this.position == "1")
			{
				effDesc = this.GetOldEffectString(curLevelDetail);
				this.curDetailGroupList[1].SetUIData(effDesc, string.Empty, this.GetEffTitleStringBySequence(1));
				effDesc = this.GetOldEffectString(nextLevelDetail);
				this.nextDetailGroupList[1].SetUIData(effDesc, string.Empty, this.GetEffTitleStringBySequence(1));
			}
			// When current and next are the same object the skill is at max level: the next column
			// and both action groups are hidden, overriding the choice made in
			// InitUpgradeItemUILogic.
			if (curLevelDetail == nextLevelDetail)
			{
				this.nextSkillGroup.SetActive(false);
				this.lblMaxLevel.gameObject.SetActive(true);
				this.lblMaxLevel.text = PrivetorUtilities.DI18n.T("notice.skill.maxlevel");
				this.skillUpgradeGroup.SetActive(false);
				this.skillGetGroup.SetActive(false);
			}
		}

		private string GetEffTitleStringBySequence(int sequenceId)
		{
			if (sequenceId == 0)
			{
				return PrivetorUtilities.DI18n.T("dragonui.skill.battleeff");
			}
			return PrivetorUtilities.DI18n.T("dragonui.skill.groundeff");
		}

		public void AdaptiveEffectsNum(string position)
		{
			// int.Parse throws on a non-numeric slot. Slots 2 and up show one effect row, so the
			// layout is compacted by ADAPTIVE_HEIGHT; every shift is relative to the current
			// transform, so each call compounds it.
			if (int.Parse(position) >= 2)
			{
				this.sprCurBg.gameObject.transform.localScale -= new Vector3(0f, DragonBattleSkillItemPop.ADAPTIVE_HEIGHT, 0f);
				this.sprNextBg.gameObject.transform.localScale -= new Vector3(0f, DragonBattleSkillItemPop.ADAPTIVE_HEIGHT, 0f);
				this.sprAwrror.gameObject.transform.localPosition += new Vector3(0f, 90f, 0f);
				this.curDetailGroupList[1].gameObject.SetActive(false);
				this.nextDetailGroupList[1].gameObject.SetActive(false);
				this.skillUpgradeGroup.transform.localPosition += new Vector3(0f, DragonBattleSkillItemPop.ADAPTIVE_HEIGHT, 0f);
				this.skillGetGroup.transform.localPosition += new Vector3(0f, DragonBattleSkillItemPop.ADAPTIVE_HEIGHT, 0f);
				this.levelUpEffectHalo.transform.localScale -= new Vector3(0f, DragonBattleSkillItemPop.ADAPTIVE_HEIGHT, 0f);
				this.levelUpEffectHalo.transform.localPosition += new Vector3(0f, 90f, 0f);
				this.paticalSysList[1].gameObject.SetActive(false);
			}
			// Matches the max-level label's world height to the arrow, after the arrow may have
			// moved.
			Transform transform = this.lblMaxLevel.gameObject.transform;
			transform.position = new Vector3(transform.position.x, this.sprAwrror.gameObject.transform.position.y, transform.position.z);
		}

		private void InitShopItemNeed(string name)
		{
			this.shopItem = this.GetShopItemByName(name);
		}

		private void InitUpgradeItemUILogic(DragonSkillLevelsVO curLevelDetail)
		{
			int level = CityProxy.GetInstance().City.GetDragonByType(this.dragonType).level;
			// Three outcomes: a dragon too low gives a disabled button; below skill level 10 with
			// too few items the buy group replaces it, e.g. needing 3 while owning 1; at level 10
			// and above the button stays but is disabled with the item notice when short.
			if (level > curLevelDetail.dragonLevel)
			{
				int itemQuantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(curLevelDetail.items.blink);
				int num = curLevelDetail.items.itemIds[0];
				if (curLevelDetail.level < 10)
				{
					if (num > itemQuantity)
					{
						this.skillUpgradeGroup.SetActive(false);
						this.skillGetGroup.SetActive(true);
						this.lblSkillNeedItemPrice.text = this.shopItem.price.ToString();
						this.skillNeedItemIcon.spriteName = this.shopItem.icon;
						this.lblSkillNeedItemNum.text = curLevelDetail.items.itemIds[0].ToString();
						this.lblSkillNeedItemNumHad.text = PlayerProxy.Instance.PlayerVO.GetItemQuantity(curLevelDetail.items.blink).ToString();
						// Links the owned count, separator and required count labels in that
						// order.
						PrivetorUtilities.Utils.ConnectLabel(this.lblSkillNeedItemNumHad, this.lblNotEnoughNumOp, 0, false, 0);
						PrivetorUtilities.Utils.ConnectLabel(this.lblNotEnoughNumOp, this.lblSkillNeedItemNum, 0, false, 0);
					}
					else
					{
						this.ChangeUpgradeButtonSetting(true, string.Empty);
					}
				}
				else
				{
					this.ChangeUpgradeButtonSetting(itemQuantity >= num, (itemQuantity >= num) ? string.Empty : PrivetorUtilities.DI18n.T("notice.skill.itemreq"));
				}
			}
			else
			{
				this.ChangeUpgradeButtonSetting(false, string.Empty);
			}
		}

		/// <summary>
		/// Always shows the upgrade group and hides the buy group; an empty message falls back to
		/// the "notice.skill.upgrade" text shown while disabled.
		/// </summary>
		private void ChangeUpgradeButtonSetting(bool isLevelCanUpgrade, string cannotUpgradeStr = "")
		{
			this.skillUpgradeGroup.SetActive(true);
			this.skillGetGroup.SetActive(false);
			this.lblCannotUpgradeDesc.gameObject.SetActive(!isLevelCanUpgrade);
			// Each component is toggled only when its guard component exists, and the grey or blue
			// sprite mirrors the enabled state.
			if (this.btnSkillUpgrade.gameObject.GetComponent<BoxCollider>() != null)
			{
				this.btnSkillUpgrade.gameObject.GetComponent<UIImageButton>().enabled = isLevelCanUpgrade;
				this.btnSkillUpgrade.gameObject.GetComponent<UIButtonMessage>().enabled = isLevelCanUpgrade;
			}
			if (this.btnSkillUpgrade.gameObject.GetComponent<UISlicedSprite>() != null)
			{
				if (!isLevelCanUpgrade)
				{
					this.btnSkillUpgrade.gameObject.GetComponent<UISlicedSprite>().spriteName = "button_grey_normal";
				}
				else
				{
					this.btnSkillUpgrade.gameObject.GetComponent<UISlicedSprite>().spriteName = "button_blue_normal";
				}
			}
			this.skillUpgrateItemIcon.spriteName = this.shopItem.icon;
			this.lblSkillUpgradeItemNum.text = this.curLevelDetail.items.itemIds[0].ToString();
			this.lblSkillUpgradeItemNumHad.text = PlayerProxy.Instance.PlayerVO.GetItemQuantity(this.curLevelDetail.items.blink).ToString();
			this.lblCannotUpgradeDesc.text = (string.IsNullOrEmpty(cannotUpgradeStr) ? PrivetorUtilities.DI18n.T("notice.skill.upgrade") : cannotUpgradeStr);
			PrivetorUtilities.Utils.ConnectLabel(this.lblSkillUpgradeItemNumHad, this.lblUpgradeNumOp, 0, false, 0);
			PrivetorUtilities.Utils.ConnectLabel(this.lblUpgradeNumOp, this.lblSkillUpgradeItemNum, 0, false, 0);
		}

		private ShopItemVO GetShopItemByName(string name)
		{
			return this.ItemProxy.GetShopItemByName(name, string.Empty, false);
		}

		private DragonSkillProxy DragonSkillPro
		{
			get
			{
				// Proxies are fetched from the facade on every access; a missing or mistyped proxy
				// yields null.
				return ApplicationFacade.Instance.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
			}
		}

		private ItemProxy ItemProxy
		{
			get
			{
				return ApplicationFacade.Instance.RetrieveProxy("itemsProxy") as ItemProxy;
			}
		}
}
