/// <summary>
/// Mediator for the dragon keep dialog; the opening request's dragon type picks one of two paths.
/// OnDialogCreated stores the type, fills the intro table's row contents and then draws the lights
/// and labels in that order. The lights and the labels depend on the contents and on dialogsProxy
/// being set first. "GreatDragon" uses a fixed one-page layout and a summon that always plays the
/// birth sequence; every other type reads the player's egg and crest items to choose labels and the
/// summon action. ITEM_UPDATED notifications redraw the labels, and a "dragonftegreatdragonstart"
/// notification starts the birth sequence directly.
/// </summary>
public class DragonEggKeepMediator : DialogMediator<DragonEggKeep>
{
	public const string NAME = "DragonEggKeepMediator";
	/// <summary>
	/// Spacing between neighbouring lights in local units; UpdateLights uses the same value 53 as a
	/// literal.
	/// </summary>
	private const float distance = 53f;
	/// <summary>
	/// Vertical local position of the lights; UpdateLights uses the same -416 as a literal.
	/// </summary>
	private const float height = -416f;
	/// <summary>
	/// Intro page count for every type except GreatDragon; UpdateDragonKeepIntroBG loops over the
	/// same count, 3.
	/// </summary>
	private const int MAX_INTRODUCTION_IMAGE = 3;
	private DialogsProxy dialogsProxy;
	/// <summary>
	/// Light objects cloned from lightTemplate, kept across redraws so that only missing ones are
	/// created.
	/// </summary>
	private System.Collections.Generic.List<UnityEngine.GameObject> lights = new System.Collections.Generic.List<UnityEngine.GameObject>();
	/// <summary>
	/// Intro rows as DragonKeepListItemContent objects, one per table row; null until
	/// UpdateDragonKeepIntroBG runs.
	/// </summary>
	private System.Collections.ArrayList contents;
	/// <summary>
	/// Stays empty when the request has no dragon type, and then OnDialogCreated skips all setup.
	/// </summary>
	private string dragonType = string.Empty;
	/// <summary>
	/// Non-null only after a valid request; CellOfList returns no item while it is null.
	/// </summary>
	private DragonEggKeep cachedView;
	public DragonEggKeepMediator() : base("DragonEggKeepMediator", "dragon_keep_dialog")
	{
	}
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// A missing or typeless request returns early, leaving dialogsProxy and cachedView unset
		// and the dialog empty.
		DragonkeepVO dragonkeepVO = request.Data as DragonkeepVO;
		if (dragonkeepVO == null || string.IsNullOrEmpty(dragonkeepVO.dragonType))
		{
			return;
		}
		this.dragonType = dragonkeepVO.dragonType;
		this.dialogsProxy = (base.Facade.RetrieveProxy("dialogs") as DialogsProxy);
		// Assigned before the table reload below, because CellOfList builds no rows while
		// cachedView is null.
		this.cachedView = this.DialogContentComponent;
		this.cachedView.OnSummonEgg = new System.Action(this.HandleSummonEgg);
		// Clearing drops lights from any earlier setup so that UpdateLights creates a full new set
		// for this type.
		this.lights.Clear();
		this.UpdateDragonKeepIntroBG();
		// Must run after UpdateDragonKeepIntroBG, since the number of lights comes from the
		// contents built there.
		this.UpdateLights();
		if (this.dragonType == "GreatDragon")
		{
			this.UpdateFTEUI();
		}
		else
		{
			this.UpdateUI();
		}
		this.InitGuidance();
	}
	private void InitGuidance()
	{
		GuidanceProxy guidanceProxy = base.Facade.RetrieveProxy("guidance") as GuidanceProxy;
		// Exposes the summon button to the guidance system under the key "dragonkeepsummonbutton".
		guidanceProxy.RegisterDisplayObject(this.DialogContentComponent.summon.gameObject, "dragonkeepsummonbutton");
	}
	private void UpdateDragonKeepIntroBG()
	{
		this.contents = new System.Collections.ArrayList();
		// GreatDragon gets one intro page (index 0); other types get pages 0, 1 and 2.
		if (this.dragonType == "GreatDragon")
		{
			this.AddDragonKeepListItemContent(0);
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				this.AddDragonKeepListItemContent(i);
			}
		}
		this.DialogContentComponent.tableView.itemForRowAtIndexPath = new TableView.GetItem(this.CellOfList);
		this.DialogContentComponent.tableView.numOfRows = new TableView.NumOfRows(this.GetTotalNum);
		// Redraws the lights whenever the table's spring scroll finishes, so the highlight follows
		// the focused row.
		this.DialogContentComponent.tableView.onFinished = new SpringPanel.OnFinished(this.UpdateLights);
		this.DialogContentComponent.tableView.ReloadData();
	}
	private void AddDragonKeepListItemContent(int index)
	{
		// The sprite uses the zero-based index and the text key uses index + 1; for "Fire" at
		// index 0 that gives sprite "..._fire_0" and key "...-fire-1".
		DragonKeepListItemContent o = new DragonKeepListItemContent
		{
			sprite = "dragon_egg_keep_intro_bg_" + this.dragonType.ToLower() + "_" + index,
			desc = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.intro-desc-" + this.dragonType.ToLower() + "-" + (index + 1))
		};
		this.contents.Add(o);
	}
	private void UpdateLights()
	{
		// No lights for GreatDragon, and none while the dialog is not open, for example during the
		// first setup.
		if (!this.dialogsProxy.IsDialogOpened("dragon_keep_dialog") || this.dragonType == "GreatDragon")
		{
			return;
		}
		int totalNum = this.GetTotalNum(null);
		if (this.lights.Count < totalNum)
		{
			// Creates only the missing lights; with 3 rows and 1 existing light, 2 are added.
			for (int i = 0, count = totalNum - this.lights.Count; i < count; i++)
			{
				UnityEngine.GameObject item = NGUITools.AddChild(this.DialogContentComponent.gameObject, this.DialogContentComponent.lightTemplate);
				this.lights.Add(item);
			}
		}
		else
		{
			for (int j = this.lights.Count - 1; j >= this.lights.Count - totalNum; j--)
			{
				this.lights[j].SetActive(false);
			}
		}
		// Centres the row of lights in a 640-unit width: with 3 lights, (640 - 2*53)/2 = 267, so
		// they sit at x = 267, 320 and 373.
		float num = (640f - (float)(this.lights.Count - 1) * 53f) / 2f;
		for (int k = 0; k < this.lights.Count; k++)
		{
			UnityEngine.Transform transform = this.lights[k].transform;
			// Every light is activated and repositioned on each call.
			transform.gameObject.SetActive(true);
			transform.localPosition = new UnityEngine.Vector3(num + 53f * (float)k, -416f, 0f);
			// Only the light whose index equals the table's focused row shows its "highlight"
			// child; every other light shows "normal".
			if (k == this.DialogContentComponent.tableView.FocusedItemIndex())
			{
				transform.FindChild("highlight").gameObject.SetActive(true);
				transform.FindChild("normal").gameObject.SetActive(false);
			}
			else
			{
				transform.FindChild("highlight").gameObject.SetActive(false);
				transform.FindChild("normal").gameObject.SetActive(true);
			}
		}
	}
	private void UpdateFTEUI()
	{
		// The GreatDragon layout always shows the egg as owned and summoning as available, with no
		// inventory check.
		this.cachedView.UpdateEggStatus(true);
		this.cachedView.UpdateSummonStatus(true);
		this.cachedView.lblSummon.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.summon");
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary["dragon"] = PrivetorUtilities.DI18n.T("common.dragon-name." + this.dragonType.ToLower());
		// The egg name comes from a fixed item key rather than an inventory lookup.
		dictionary["dragon-egg"] = PrivetorUtilities.DI18n.T("items.greatdragonegg.title");
		dictionary["dragon-egg-crest"] = PrivetorUtilities.DI18n.T(string.Empty);
		this.Dialog.Title = PrivetorUtilities.DI18n.T("dialogs.title.dragon-egg-keep", dictionary);
		this.DialogContentComponent.lblOwned1.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.has-egg-good");
		this.DialogContentComponent.lblOwned2.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.has-egg", dictionary);
		this.cachedView.lblGoalDesc.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.hatch", dictionary);
		this.cachedView.eggIcon.spriteName = "greatdragonegg";
	}
	private void UpdateUI()
	{
		string eggTitle = string.Empty;
		System.Collections.Generic.List<ItemManifestVO> itemFromTypeAndSpecialType = this.GetItemFromTypeAndSpecialType("Items::Types::DragonEgg", this.dragonType);
		bool flag = false;
		ItemManifestVO itemManifestVO = null;
		// Only the first matching egg item is examined because the loop always breaks. Ownership
		// means a quantity above zero, and that item supplies both the title and the icon.
		foreach (ItemManifestVO eggItem in itemFromTypeAndSpecialType)
		{
			if (PlayerProxy.Instance.PlayerVO.GetItemQuantity(eggItem.name) > 0)
			{
				flag = true;
			}
			itemManifestVO = eggItem;
			eggTitle = itemManifestVO.title;
			break;
		}
		this.DialogContentComponent.UpdateEggStatus(flag);
		DragonProxy dragonProxy = base.Facade.RetrieveProxy("DragonProxy") as DragonProxy;
		// Summoning is enabled when the egg can be obtained for this type or the player already
		// holds one.
		this.DialogContentComponent.UpdateSummonStatus(dragonProxy.IsObtainDragonEggUnlocked(this.dragonType) || flag);
		string crestTitle = string.Empty;
		System.Collections.Generic.List<ItemManifestVO> itemFromTypeAndSpecialType2 = this.GetItemFromTypeAndSpecialType("Items::Types::DragonFragment", this.dragonType);
		// The crest title is the first matching fragment item's title, or empty when none exists.
		if (itemFromTypeAndSpecialType2.Count != 0)
		{
			ItemManifestVO itemManifestVO2 = itemFromTypeAndSpecialType2[0];
			crestTitle = itemManifestVO2.title;
		}
		// The button reads "summon" when an egg is owned and "obtain" otherwise.
		this.DialogContentComponent.lblSummon.text = (flag ? PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.summon") : PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.obtain"));
		string dragonName = PrivetorUtilities.DI18n.T("common.dragon-name." + this.dragonType.ToLower());
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
		dictionary["dragon"] = dragonName;
		dictionary["dragon-egg"] = eggTitle;
		dictionary["dragon-egg-crest"] = crestTitle;
		this.Dialog.Title = PrivetorUtilities.DI18n.T("dialogs.title.dragon-egg-keep", dictionary);
		this.DialogContentComponent.lblOwned1.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.has-egg-good");
		this.DialogContentComponent.lblOwned2.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.has-egg", dictionary);
		this.DialogContentComponent.lblLacked.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.no-egg", dictionary);
		// Same condition as the summon status: "hatch" text when summoning is possible,
		// "cannotbuy" text otherwise.
		if (dragonProxy.IsObtainDragonEggUnlocked(this.dragonType) || flag)
		{
			this.DialogContentComponent.lblGoalDesc.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.hatch", dictionary);
		}
		else
		{
			this.DialogContentComponent.lblGoalDesc.text = PrivetorUtilities.DI18n.T("dialogs.dragon-egg-keep.cannotbuy", dictionary);
		}
		// Null when no egg item matches this type, and the icon then keeps its current sprite.
		if (itemManifestVO != null)
		{
			this.DialogContentComponent.eggIcon.spriteName = itemManifestVO.icon;
		}
	}
	private void HandleSummonEgg()
	{
		if (this.dragonType == "GreatDragon")
		{
			this.PlayDragonBorn();
			return;
		}
		DragonProxy dragonProxy = base.Facade.RetrieveProxy("DragonProxy") as DragonProxy;
		System.Collections.Generic.List<ItemManifestVO> itemFromTypeAndSpecialType = this.GetItemFromTypeAndSpecialType("Items::Types::DragonEgg", this.dragonType);
		bool flag = false;
		ItemManifestVO playerDragonEgg = null;
		// An egg counts only when the player holds at least one and does not already have this
		// dragon.
		foreach (ItemManifestVO eggItem in itemFromTypeAndSpecialType)
		{
			if (PlayerProxy.Instance.PlayerVO.GetItemQuantity(eggItem.name) > 0 && !dragonProxy.IsHaveDragon(this.dragonType))
			{
				flag = true;
				playerDragonEgg = eggItem;
				break;
			}
		}
		// Without a usable egg, nothing happens unless the dragon is unlocked and obtaining eggs
		// is unlocked too.
		if (!flag && (!dragonProxy.IsDragonUnlocked(this.dragonType) || !dragonProxy.IsObtainDragonEggUnlocked(this.dragonType)))
		{
			return;
		}
		if (flag && playerDragonEgg != null)
		{
			// Name of the birth asset, for example "firedragon" becomes "firedragonborn".
			string text = this.dragonType.ToLower() + "born";
			System.Action a = delegate
			{
				PlayerProxy playerProxy = base.Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
				// Consumes one egg; the toast and the dragon feed list reset run inside UseItem's
				// callback.
				playerProxy.UseItem(playerDragonEgg.name, delegate
				{
					ToasterProxy toasterProxy = base.Facade.RetrieveProxy("toaster") as ToasterProxy;
					System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
					dictionary["DragonType"] = (PrivetorUtilities.DI18n.T("common.dragon-name." + this.dragonType.ToLower()));
					toasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("items.dragonegg.toaster-use", dictionary), "toaster_i", false);
					DragonFeedProxy dragonFeedProxy = base.Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
					dragonFeedProxy.ClearDragonList();
				}, 1);
				// Closing the dialog and sending "dragon_egg_record" are not inside the UseItem
				// callback.
				this.dialogsProxy.CloseDialogByID("dragon_keep_dialog");
				this.SendNotification("dragon_egg_record", this.dragonType);
			};
			// If the birth asset is still preloading, the action runs as the load callback;
			// otherwise it runs at once.
			if (Singleton<GameAsset.PreloadManager>.Instance.IsInPreload(text))
			{
				Singleton<GameAsset.PreloadManager>.Instance.Load(text, a);
			}
			else
			{
				a();
			}
		}
		else
		{
			// Without an owned egg, opens the egg dialog for this dragon type so the player can
			// get one.
			this.dialogsProxy.OpenDialog("dragon_egg_dialog", this.dragonType, false);
		}
	}
	private void PlayDragonBorn()
	{
		string bornAssetName = this.dragonType.ToLower() + "born";
		// Shows the use toast and closes the keep dialog, then takes one of two city updates
		// depending on whether a guidance task is running.
		System.Action a = delegate
		{
			ToasterProxy toasterProxy = base.Facade.RetrieveProxy("toaster") as ToasterProxy;
			System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
			dictionary["DragonType"] = (PrivetorUtilities.DI18n.T("common.dragon-name." + this.dragonType.ToLower()));
			toasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("items.dragonegg.toaster-use", dictionary), "toaster_i", false);
			this.dialogsProxy.CloseDialogByID("dragon_keep_dialog");
			if (!string.IsNullOrEmpty(this.dragonType))
			{
				string bornDragonType = this.dragonType;
				GuidanceProxy guidanceProxy = base.Facade.RetrieveProxy("guidance") as GuidanceProxy;
				bool flag = guidanceProxy.HasTaskRunning;
				// During guidance, the keep building shows the egg and "dragon_egg_record" is sent
				// instead of "gotNewDragon".
				if (flag)
				{
					DragonMediator dragonMediator = ApplicationFacade.Instance.RetrieveMediator(bornDragonType) as DragonMediator;
					if (dragonMediator != null)
					{
						dragonMediator.disableUpdate = false;
					}
					string type = DragonConstants.DragonType2DragonKeep(bornDragonType);
					BuildingVO buildingByType = CityProxy.GetInstance().City.GetBuildingByType(type);
					CityMeditor cityMeditor = base.Facade.RetrieveMediator("cityview") as CityMeditor;
					cityMeditor.gotNewDragon_DragonType = this.dragonType;
					// The slot is found from the building of the keep type that
					// DragonType2DragonKeep maps to this dragon type.
					UnityEngine.GameObject slot = cityMeditor.GetCityView().GetSlot(buildingByType.slot);
					DragonKeep component = slot.GetComponent<DragonKeep>();
					// With no DragonKeep on the slot, the sequence stops after the dialog has
					// closed and gotNewDragon_DragonType has been set.
					if (component == null)
					{
						return;
					}
					component.ShowEgg = true;
					this.SendNotification("dragon_egg_record", this.dragonType);
					GreatDragon dragonByType = CityProxy.instance.City.GetDragonByType("GreatDragon");
					// Sets GreatDragon to level 2 and then calls DragonTransform on its city
					// object.
					dragonByType.level = 2;
					cityMeditor.GetDragonFromType("GreatDragon").DragonTransform(0, true);
				}
				else
				{
					CityMeditor cityMeditor2 = base.Facade.RetrieveMediator("cityview") as CityMeditor;
					cityMeditor2.gotNewDragon_DragonType = this.dragonType;
					GreatDragon dragonByType2 = CityProxy.instance.City.GetDragonByType("GreatDragon");
					dragonByType2.level = 2;
					cityMeditor2.GetDragonFromType("GreatDragon").DragonTransform(0, true);
					// Outside guidance, the new dragon is announced with "gotNewDragon".
					this.SendNotification("gotNewDragon", bornDragonType);
				}
			}
		};
		if (Singleton<GameAsset.PreloadManager>.Instance.IsInPreload(bornAssetName))
		{
			Singleton<GameAsset.PreloadManager>.Instance.Load(bornAssetName, a);
		}
		else
		{
			a();
		}
	}
	public override System.Collections.Generic.IList<string> ListNotificationInterests()
	{
		// Extends the base interests, so base dialog notifications still reach
		// HandleDialogNotification.
		System.Collections.Generic.IList<string> list = base.ListNotificationInterests();
		list.Add("ITEM_UPDATED");
		list.Add("dragonftegreatdragonstart");
		return list;
	}
	public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification(notification);
		string name = notification.Name;
		switch (name)
		{
		case "ITEM_UPDATED":
			// Redraws only while the view exists, using the same type split as OnDialogCreated.
			if (this.DialogContentComponent != null)
			{
				if (this.dragonType == "GreatDragon")
				{
					this.UpdateFTEUI();
				}
				else
				{
					this.UpdateUI();
				}
			}
			break;
		case "dragonftegreatdragonstart":
			// Starts the birth sequence whatever the current dragonType is.
			this.PlayDragonBorn();
			break;
		}
	}
	private System.Collections.Generic.List<ItemManifestVO> GetItemFromTypeAndSpecialType(string type, string specialType)
	{
		System.Collections.Generic.List<ItemManifestVO> list = new System.Collections.Generic.List<ItemManifestVO>();
		// Returns the items of the given type whose ext_args.dragon_type equals specialType, or an
		// empty list. The list follows the dictionary's value order, which decides the "first"
		// item callers pick.
		System.Collections.Generic.Dictionary<string, ItemManifestVO> itemsByType = ItemsManifestProxy.itemsManifestVO.GetItemsByType(type, false);
		foreach (ItemManifestVO item in itemsByType.Values)
		{
			if (item.ext_args != null && item.ext_args.dragon_type != null && item.ext_args.dragon_type == specialType)
			{
				list.Add(item);
			}
		}
		return list;
	}
	private ListItem CellOfList(TableView tableView, int index)
	{
		if (this.cachedView == null)
		{
			return null;
		}
		// Reuses a pooled row when the table has one and creates one from itemTemplate only when
		// it has none.
		DragonKeepListItem dragonKeepListItem = tableView.DequeueReusableItem(DragonKeepListItem.TypeName) as DragonKeepListItem;
		if (dragonKeepListItem == null)
		{
			dragonKeepListItem = (tableView.CreatNewItem(this.cachedView.itemTemplate) as DragonKeepListItem);
		}
		// An index outside the contents leaves the row's existing Data unchanged.
		if (index >= 0 && index < this.contents.Count)
		{
			dragonKeepListItem.Data = this.contents[index];
		}
		return dragonKeepListItem;
	}
	private int GetTotalNum(TableView tableView)
	{
		// Returns zero before the contents exist, so the table and lights see no rows.
		return (this.contents != null) ? this.contents.Count : 0;
	}
}
