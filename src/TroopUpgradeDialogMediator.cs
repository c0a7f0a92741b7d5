/*
 * Runs a troop upgrade dialog with three swap pages: "list", "lock" and "unlock". On creation it
 * fetches the troop list from TroopUpgradeProxy and feeds it to a table view through row-count and
 * item callbacks. It routes item, lock-page and unlock-page events to PlayerProxy or proxy calls.
 * An upgrade request starts a looping pan spin and sound; UpgradeCallBack then builds a rotation
 * closure that plays water, particle and level-up animations, re-entering playTroopPan once per
 * extra batch entry. Guidance registers once, after both the dialog opening and the list load have
 * happened, in either order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System;
using PureMVC.Interfaces;
using Debug = UnityEngine.Debug;

public class TroopUpgradeDialogMediator : DialogMediator<TroopUpgradeDialog>
{
	public const string NAME = "TroopUpgradeDialogMediator";

	/// <summary>
	/// Retrieved in OnDialogCreated before InitListener and GetTroopUpgradeList run, since both
	/// depend on it.
	/// </summary>
	private TroopUpgradeProxy troopUpdateProxy;

	/// <summary>
	/// Rows shown by the table; null until the proxy returns a list, in which case TroopNumOfRows
	/// reports zero rows.
	/// </summary>
	private List<TroopUpgradeVO> troops;

	/// <summary>
	/// Set true only at the end of RegisterGuidanceObject, so guidance objects are registered at
	/// most once per mediator instance.
	/// </summary>
	private bool haveRegistFTE;

	/// <summary>
	/// Reset on every dialog creation and set by the OpeningComplete handler; TryToStartGuidance
	/// refuses to register guidance until it is true.
	/// </summary>
	private bool isDialogOpenComplete;

	/// <summary>
	/// Handle for the looping spin sound, replaced on each upgrade request; it is stopped when the
	/// last batch entry finishes, or by StopAllSound on error, go-back or close.
	/// </summary>
	private SoundManager.Sound sound_loop;

	private SoundManager.Sound sound_levelup;

	private SoundManager.Sound sound_particle;

	/// <summary>
	/// Closure rebuilt for every upgrade response; playTroopPan hands it to the pan, and for
	/// multi-entry batches it calls playTroopPan again after dropping the head entry.
	/// </summary>
	public TroopPan.RotationComplete roatationComplete;
	
	/// <summary>
	/// One mediator serves both dialog ids listed here.
	/// </summary>
	public TroopUpgradeDialogMediator () : base(NAME, new List<string>(){"troop_upgrade_dialog","new_troop_dialog"}) {}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		this.isDialogOpenComplete = false;
		this.troopUpdateProxy = Facade.RetrieveProxy( "TroopUpgradeProxy" ) as TroopUpgradeProxy;;
		// Evolution mode lowers the table to y = -110 and stretches the clip window by the footer
		// offset. For example, offset 40 gives (320, -370, 640, 740): the centre moves down by
		// half the offset while the height grows by the whole offset, so, read as centre and size,
		// the top edge stays in place.
		if(this.troopUpdateProxy.IsEvolution){
			TableView mytable = this.DialogContentComponent.troopList.tableView;
			Vector3 mypos = mytable. transform.localPosition;
			mypos.y = -110;
			mytable.transform.localPosition = mypos;
			
			Vector4 origin = new Vector4 (320, -350, 640, 700);
			float offset = ScreenAdapter.GetFooterOffset(1.0f);
			mytable.dragPanel.panel.clipRange = new Vector4(origin.x, origin.y - offset/2, origin.z, origin.w + offset);

		}

		// Callbacks are wired before the list is fetched, because ReloadData inside
		// GetTroopUpgradeList queries them.
		this.InitListener();
		this.GetTroopUpgradeList();
	}

	private void InitListener() {
		this.DialogContentComponent.troopList.tableView.numOfRows = new TableView.NumOfRows(this.TroopNumOfRows);
		this.DialogContentComponent.troopList.tableView.itemForRowAtIndexPath  = new TableView.GetItem(this.ItemForRowAtIndexPath); 

		this.DialogContentComponent.troopLock.OnUnlockHandler += HandleOnUnlockHandler;
		this.DialogContentComponent.troopLock.OnBuyHandler += HandleOnBuyHandler;
		this.DialogContentComponent.troopLock.OnCombileHandler += HandleOnCombileHandler;

		this.DialogContentComponent.troopUnLock.OnClickUpgrade += HandleOnClickUpgrade;
		this.DialogContentComponent.troopUnLock.OnGoBackHandler += HandleOnGoBackHandler;

		// Both this handler and GetTroopUpgradeList try to start guidance; whichever runs second
		// passes the checks in TryToStartGuidance.
		Dialog.OpeningComplete += (sender, e) =>
		{
			this.isDialogOpenComplete = true;
			if(!this.haveRegistFTE && this.troopUpdateProxy.CanFTE)
			{
				this.TryToStartGuidance();
			}
		};
	}

	/// <summary>
	/// on troop date loaded table view make numOfRow
	/// </summary>
	/// <returns>The number of rows.</returns>
	/// <param name="tableView">Table view.</param>
	private int TroopNumOfRows(TableView tableView)
	{
		if(troops == null)
		{
			return 0;
		}
		else
		{
			return troops.Count;
		}
	}

	/// <summary>
	/// on troop date loaded table view make Item
	/// </summary>
	/// <returns>The item for row at index path.</returns>
	/// <param name="tableView">Table view.</param>
	/// <param name="index">Index.</param>
	private IListItem ItemForRowAtIndexPath(TableView tableView,int index){

		// Pooled items are reused. Handlers are attached only to newly created items, so a
		// recycled item never gets a second subscription.
		TroopUpgradeItem troopitem = tableView.DequeueReusableItem(TroopUpgradeItem.TypeName) as TroopUpgradeItem;
		if(troopitem == null)
		{
			troopitem = tableView.CreatNewItem(this.DialogContentComponent.troopList.itemTemplate) as TroopUpgradeItem;
			
			troopitem.TroopDetailHandler += TroopDetailHandler;
			troopitem.timeOverHandler += HandletimeOverHandler;
		}
		// index stays below troops.Count because the row count comes from TroopNumOfRows.
		troopitem.Data = troops[index];
		
		troopitem.UpdateContent();
		return troopitem;
	}

	/// <summary>
	/// on troop item click show troop detail
	/// if troop is locked switch on lock page
	/// else if troop is unlock switch on unlock page
	/// </summary>
	/// <returns>The detail handler.</returns>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void TroopDetailHandler(object sender, ListItem.ItemEventArgs e)
	{
		TroopUpgradeVO localvo = e.body as TroopUpgradeVO;
		// Opening a detail page resets the shared VO to a single upgrade.
		localvo.upgradeTimes = 1;

		if(localvo.IsLock){
			DialogContentComponent.swap.OpenPage("lock",localvo);
		}
		else{
			DialogContentComponent.swap.OpenPage("unlock",localvo);
		}
	}

	/// <summary>
	/// troop item time over notification
	/// </summary>
	/// <returns>The time over handler.</returns>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	void HandletimeOverHandler (object sender, EventArgs e)
	{
		// When an item's timer runs out, the whole list is fetched again and the table reloaded.
		GetTroopUpgradeList ();
	}

	/// <summary>
	/// get troop list on proxy
	/// </summary>
	private void GetTroopUpgradeList()
	{

		// A null result still replaces troops but skips the reload and the guidance attempt.
		this.troops = this.troopUpdateProxy.GetTroopUpgradeList();
		if(this.troops != null)
		{
			this.DialogContentComponent.troopList.tableView.ReloadData();
			if(!haveRegistFTE && this.troopUpdateProxy.CanFTE)
			{
				this.TryToStartGuidance();
			}
		}
	}

	private void TryToStartGuidance(){
		// Both the list and the finished opening are needed, because registration reads row 0 of
		// the table.
		if(this.troops == null || isDialogOpenComplete == false) return;
		this.RegisterGuidanceObject();
	}

	private void HandleOnUnlockHandler(object sender, ListItem.ItemEventArgs e)
	{
		TroopUpgradeVO troopVO = e.body as TroopUpgradeVO;

		// A locked troop consumes its unlock item, with the troop type as the "unit" parameter,
		// and opens the unlock page in the response callback. An already unlocked troop opens the
		// page directly.
		if(troopVO.IsLock)
		{
			Dictionary<string, string> param = new Dictionary<string, string>();
			param["unit"] = troopVO.troopType;

			PlayerProxy.Instance.UseItem(troopVO.UnLockItem.item.name, param,delegate(ItemResponse vo)
			                             {
				this.DialogContentComponent.swap.OpenPage("unlock", troopVO);
			});
		}
		else
		{
			this.DialogContentComponent.swap.OpenPage("unlock", troopVO);
		}
	}

	private void HandleOnBuyHandler(object sender, ListItem.ItemEventArgs e)
	{
		TroopUpgradeVO troopVO = e.body as TroopUpgradeVO;

		// After the purchase, the same VO is reassigned to the lock page so it redraws the new
		// item counts.
		PlayerProxy.Instance.BuyItem(troopVO.UnLockItem.item.name, string.Empty, string.Empty, delegate {
			this.DialogContentComponent.troopLock.Data = troopVO;
		});
	}

	private void HandleOnCombileHandler(object sender, ListItem.ItemEventArgs e)
	{
		TroopUpgradeVO troopVO = e.body as TroopUpgradeVO;
		// Combining consumes fragments of the unlock item, using MaxQuantity as the count.
		PlayerProxy.Instance.UseItem(troopVO.UnLockFragment.item.name, delegate {
			this.DialogContentComponent.troopLock.Data = troopVO;
		}, troopVO.UnLockFragment.MaxQuantity);
	}

	//=======================================================
	public override IList<string> ListNotificationInterests ()
	{
		// "update_troop_gold" is also the notification handed to the quick shop in
		// HandleOnClickUpgrade, so buying gold refreshes the unlock page costs.
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("updateTroopUpgradeList");
		notifications.Add("update_troop_gold");
		
		notifications.Add("heartBeatCmd");
		notifications.Add("updateTroopSaleEventEnd");
		notifications.Add("updateTroopSaleEventBegin");
		return notifications;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		switch (notification.Name) {
			case "updateTroopUpgradeList":
				if(DialogContentComponent != null)
				{
					this.GetTroopUpgradeList();
				}
				break;
			case "update_troop_gold":
				if(this.DialogContentComponent != null && this.DialogContentComponent.swap.CurrentPageID == "unlock")
				{
					UpdateItemAndGold();
				}
				break;
			case "dialogSystem_closeCurrentDialog":
				StopAllSound();
				break;
			case "heartBeatCmd":
				// On each heartbeat the half-offer countdown is set to its end time minus the
				// current server time.
				if (troopUpdateProxy != null && troopUpdateProxy.IsHalfOfferOn) {
					DialogContentComponent.troopUnLock.UpdateHalfOfferRemainTime(troopUpdateProxy.CurrentHalfOfferEndTime - ApplicationVO.CurrentServerTime);
				}
				break;
			case "updateTroopSaleEventBegin":
			case "updateTroopSaleEventEnd":
				// Cost display is refreshed only while the unlock page is showing.
				if (DialogContentComponent.swap.CurrentPageID == "unlock") {
					DialogContentComponent.troopUnLock.UpdateUpgradeItemAndGold();
				}
				break;
		}
	}

	private void RegisterGuidanceObject()
	{
		GuidanceProxy guidanceProxy = Facade.RetrieveProxy( "guidance" ) as GuidanceProxy;
		
		TableView mytable = this.DialogContentComponent.troopList.tableView;
		// The background button of the first row is registered as the list's guidance target.
		GameObject troopListItemButton = (mytable.CellForRowAtIndexPath(0) as TroopUpgradeItem).btnBG.gameObject;
		guidanceProxy.RegisterDisplayObject(troopListItemButton , "troopUpgradeTroopListItem");
		
		GameObject unlockButton = this.DialogContentComponent.troopLock.btnLock.gameObject;
		guidanceProxy.RegisterDisplayObject(unlockButton , "troopUpgradeUnlockButton");
		
		GameObject upgradeButton = this.DialogContentComponent.troopUnLock.UpgradeButton.gameObject;
		guidanceProxy.RegisterDisplayObject(upgradeButton , "troopUpgradeUpgradeButton");
		
		// Every later swap-page opening sends a notification the guidance flow can react to.
		this.DialogContentComponent.swap.OpeningComplete += (sender, e) =>
		{
			this.SendNotification("swapPanelOpeningComplete");
		};
		
		this.SendNotification("startTroopUpgradeDialogGuidance");
		this.haveRegistFTE = true;
	}

	private void HandleOnGoBackHandler(object sender, EventArgs e)
	{
		StopAllSound();
		PopUpTipResetTime();
		// The table is reloaded before returning to the list so that rows reflect changes made on
		// the detail pages.
		this.DialogContentComponent.troopList.tableView.ReloadData();
		this.DialogContentComponent.swap.OpenPage("list", null);
	}

	private void ItemActionCallback(ShopItemVO item, TroopUpgradeVO vo)
	{
		// After an upgrade item is used or bought, the VO recomputes its upgrade unit and the
		// item-usage dialog is closed.
		vo.UpdateUpgradeUnit();
		UpdateItemAndGold();
	}

	private void UpdateItemAndGold()
	{
		if(this.DialogContentComponent.swap.CurrentPageID == "unlock")
		{
			this.DialogContentComponent.troopUnLock.UpdateUpgradeItemAndGold();
		}
		this.DialogsProxy.CloseDialogByID("singleItemUsage"); 
	}

	private void HandleOnClickUpgrade(object sender, ListItem.ItemEventArgs e)
	{

		TroopUpgradeVO vo = e.body as TroopUpgradeVO;
		// Free upgrades skip all cost checks and go straight to FreeUpgrade.
		if(vo.haveFreeTimes)
		{
			this.DialogContentComponent.troopUnLock.DisableOther();
			this.DialogContentComponent.troopUnLock.troopPan.InfiniteLoop();
			this.sound_loop = SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_loop", null, 0, true);
			this.troopUpdateProxy.FreeUpgrade(vo.troopType,vo.selectLuckItem,vo.upgradeTimes, (result) =>
			{
				UpgradeCallBack(result, vo);
			}, ErrorCallBack);
		}
		else
		{
			// The required item count is the discounted need rounded up. For example, NeedQuantity
			// 5 with discount 0.5 gives 2.5, which becomes 3. That same count is later sent to
			// Upgrade.
			double eventdis = this.troopUpdateProxy.GetTroopUpgradeEventDisCount(vo.troopType);
			double c1 = (vo.UpgradeItem.NeedQuantity * eventdis);
			int c2 = (int)Math.Ceiling(c1);
			// Costs are checked in order: gold, then items, then rubies. The first shortfall opens
			// its shop or payment flow and no upgrade request is sent.
			if(vo.Gold < vo.NeedGold){
				Dictionary<string, object> pair = new Dictionary<string, object>();
				RequirementsVO requirement = new RequirementsVO();
				requirement.resources.Add("gold", Convert.ToInt32(vo.NeedGold));
				pair["res"] = requirement;
				pair["items"] = null;
				pair["noti"] = "update_troop_gold";
				this.DialogsProxy.OpenDialog("quick_shop_dialog", pair, false);
			}
			else if(vo.UpgradeItem.Owned < c2)
			{
				ItemDialogArgs args = new ItemDialogArgs();
				args.title = PrivetorUtilities.DI18n.T("info.troopupgrade.upgradeitemtitle");
				ItemProxy itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
				args.needQuantity = c2;
				args.item = itemProxy.GetShopItemByName(vo.UpgradeItem.item.name);
				args.buyAndUse = true;
				args.useHandler = delegate(ShopItemVO item) {
					this.ItemActionCallback(item,vo);
				};
				args.buyAndUseHandler = delegate(ShopItemVO item) {
					this.ItemActionCallback(item,vo);
				};
				args.multiSelect = false;
				this.DialogsProxy.OpenDialog("TROOP_UPGRADE_BUY_ITEM_DIALOG", args, false);
			}
			else if(PlayerProxy.Instance.PlayerVO.rubies < vo.NeedRuby)
			{
				SendNotification("requestPaymentList");
			}
			else
			{
				// Other controls are disabled and the endless spin and loop sound start before the
				// request. ErrorCallBack or the rotation closure undo this.
				this.DialogContentComponent.troopUnLock.DisableOther();
				this.DialogContentComponent.troopUnLock.troopPan.InfiniteLoop();
				this.sound_loop = SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_loop", null, 0, true);
				this.troopUpdateProxy.Upgrade(vo.troopType,vo.UpgradeItem.item.name,vo.selectLuckItem,c2,vo.upgradeTimes, (result) =>
				{
					UpgradeCallBack(result, vo);
				}, ErrorCallBack);
			}
			
		}
	}

	private void PopUpTipResetTime()
	{

	}

	private void ErrorCallBack()
	{
		// UI is touched only while the dialog is still open, but sounds are stopped either way.
		if(DialogOpened && this.DialogContentComponent != null)
		{
			this.DialogContentComponent.troopUnLock.EnableOther();
			this.DialogContentComponent.troopUnLock.troopPan.Disable();
		}
		StopAllSound();
	}

	private void LevelUpAniOKHandler(TroopUpgradeVO vo)
	{
		// Applies a finished level-up to the VO: unit, luck and hit values are refreshed, and the
		// luck timer and luck value are cleared. The unlock page is then rebound and the chosen
		// luck item reselected.
		vo.UpdateUpgradeUnitLuck();
		vo.UpdateUpgradeUnitHit();
		vo.UpdateUpgradeUnit();
		vo.luckyEndTime = 0;
		vo.luckValue = 0;

		DialogContentComponent.troopUnLock.Data = vo;
		DialogContentComponent.troopUnLock.SelectItemByItemName(vo.selectLuckItem);

		SendNotification("troopUpgradeDialogLevelUpComplete");
		// The handler is cleared so that a later animation does not apply the level-up again.
		DialogContentComponent.troopUnLock.troopLevelUp.PlayOverHandler = null;
	}

	private void StopAllSound () {
		SoundManager.Instance.StopSound(sound_loop);
		SoundManager.Instance.StopSound(sound_levelup);
		SoundManager.Instance.StopSound(sound_particle);
	}

	private void UpgradeCallBack(TroopUpgradeProxy.TroopUpgradeResult result, TroopUpgradeVO vo)
	{
		// A null result is treated as a failed request.
		if(result == null)
		{
			ErrorCallBack();
			return;
		}

		TroopUpgradeProxy.TroopUpgradeResult.Result response = result.response;
		vo.isSuccess = response.success;
		
		// With the dialog gone, the outcome is applied to the VO without animation. Success does
		// the same resets as LevelUpAniOKHandler; failure stores response.value as the luck value.
		if(this.DialogContentComponent == null)
		{
			//if troop upgrade page is not open save cash.
			if(vo != null)
			{
				if(response.success == true)
				{
					vo.UpdateUpgradeUnitLuck();
					vo.UpdateUpgradeUnitHit();
					vo.UpdateUpgradeUnit();

					vo.luckyEndTime = 0;
					vo.luckValue = 0;
				}
				else
				{
					vo.luckValue = response.value;
				}
			}
			return;
			
		}

		int powerIncrease = 0;
		powerIncrease = response.might;
		string powerDes = string.Empty;
		
		// The power text is built only for a positive might gain; otherwise it stays empty.
		if(powerIncrease > 0)
		{
			Dictionary<string,object> pair1=new Dictionary<string, object>();
			pair1["num"] = powerIncrease;
			powerDes = PrivetorUtilities.DI18n.T("toaster.troopupgradepowerdesc",pair1);
		}
		
		Dictionary<string,object> pair=new Dictionary<string, object>();
		// Toaster parameters: success passes the batch entry count as "times", failure passes inc
		// as "num".
		if(response.success == true)
		{
			pair["powerdesc"] = powerDes;
			pair["times"] = response.batch_upgrade_infos.Count;
		}
		else
		{
			pair["powerdesc"] = powerDes;
			pair["num"] = response.inc;
		}
		// The luck value comes from the first batch entry, so a response needs at least one entry.
		vo.luckValue = response.batch_upgrade_infos[0].value;
		
		roatationComplete = delegate() {
			// The last (or only) entry stops the spin and loop sound and re-enables the upgrade
			// button through a notification.
			if(response.batch_upgrade_infos.Count == 1)
			{
				DialogContentComponent.troopUnLock.troopPan.Disable();
				SoundManager.Instance.StopSound(sound_loop);
				SendNotification("troopUpgradeDialogUpgradeButtonEnabled");
				if(response.success == true)
				{
					this.troopUpdateProxy.ShowToaster(PrivetorUtilities.DI18n.T("toaster.troopupgradesuccess",pair));
					// Success chain: the water fills to 1.0, then WaterComplete plays the level-up
					// animation and sound. When that ends, PlayOverHandler applies the level-up
					// and sends an experience gain of level squared times 10, for example level 4
					// gives 160, read after LevelUpAniOKHandler has updated the VO.
					DialogContentComponent.troopUnLock.water.WaterComplete = delegate() {
						DialogContentComponent.troopUnLock.troopLevelUp.PlayOverHandler = delegate() {
							this.LevelUpAniOKHandler(vo);
							long xp = vo.level;
							this.SendNotification("PLAYER_EXP_GAIN", xp * xp * 10);
						};
						DialogContentComponent.troopUnLock.PlaySuccessAnimation();
						this.sound_levelup = SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_levelup", null, 0, false);
						DialogContentComponent.troopUnLock.water.WaterComplete = null;
					};
					
					DialogContentComponent.troopUnLock.water.SetHeight(1.0f, false, false);
				}
				else
				{
					DialogContentComponent.troopUnLock.water.WaterComplete = delegate() {
						// On failure, once the water animation ends, the unlock page is rebound to
						// the list's VO of the same troop type, carrying over upgradeTimes.
						TroopUpgradeVO vo_ = troops.Find(delegate(TroopUpgradeVO troop) {
							return troop.troopType == vo.troopType;
						});
						vo_.upgradeTimes = vo.upgradeTimes;
						DialogContentComponent.troopUnLock.Data = vo_;
						DialogContentComponent.troopUnLock.SelectItemByItemName(vo.selectLuckItem);
						DialogContentComponent.troopUnLock.water.WaterComplete = null;
					};
					DialogContentComponent.troopUnLock.PlayParticleAndWater(response.batch_upgrade_infos[0].level, response.batch_upgrade_infos[0].value);
					this.sound_particle = SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_particle", null, 0, false);
					troopUpdateProxy.ShowToaster(PrivetorUtilities.DI18n.T("toaster.troopupgradepowerup",pair));
				}
			}
			else
			{
				// With several entries, each water animation drops the head entry and spins again.
				// For example, with 3 entries, two runs chain through this branch and the third
				// ends in the single-entry branch above.
				DialogContentComponent.troopUnLock.water.WaterComplete = delegate() {
					response.batch_upgrade_infos.RemoveAt(0);
						playTroopPan(result);
						DialogContentComponent.troopUnLock.water.WaterComplete = null;
				};
				DialogContentComponent.troopUnLock.PlayParticleAndWater(response.batch_upgrade_infos[0].level, response.batch_upgrade_infos[0].value);
				this.sound_particle = SoundManager.Instance.PlaySound("SFX/TroopUpgrade/tu_particle", null, 0, false);
			}
		};

		// Starts the first spin; the pan later calls the closure built above.
		playTroopPan(result);
	}

	private void playTroopPan(TroopUpgradeProxy.TroopUpgradeResult result) {
		DialogContentComponent.troopUnLock.troopPan.roatationComplete = roatationComplete;
		// A single successful entry spins to 6; every other case spins to the head entry's level.
		if(result.response.success == true && result.response.batch_upgrade_infos.Count == 1)
		{
			DialogContentComponent.troopUnLock.troopPan.StartRotate(6);
		}
		else
		{
			DialogContentComponent.troopUnLock.troopPan.StartRotate(result.response.batch_upgrade_infos[0].level);
		}
	}

	/// <summary>
	/// Closing the dialog brings the main chrome UI back.
	/// </summary>
	protected override void OnDialogClosed(DialogVO dialog){
		
		SendNotification("show_mainchrome_ui");
	}
}
