/*
 * Drives the march setup dialog as a PureMVC mediator over a MarchSwapPanel. HandleNotification
 * records the target terrain, campaign or alliance request for each kind of opening, sets
 * SelectMarchTypeContent.selected, and opens "marchDialog". OnDialogCreated then wires the panel's
 * callbacks back into this class. On confirm, MarchHandler may first save assistant slots; doMarch
 * then builds a March from a saved preset or the live selections and either sends it through
 * cityProxy.RequestMarch or shows a confirmation whose callback sends the stored marchVO later.
 * Troop presets live in TroopSavingProxy, and per-day suppression of warnings is kept in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using Newtonsoft.Json;
using PureMVC.Interfaces;
using UnityEngine;


/// <summary>
/// Holds the context of the latest opening in instance fields that later panel callbacks read.
/// Every handler uses the cached proxies, so OnRegister must have run before any notification or
/// panel event arrives.
/// </summary>
public class MarchMediator : DialogMediator<MarchSwapPanel>
{
	/// <summary>
	/// Each member's name is joined to GENERALWARN to form a PlayerPrefs key. Renaming a member
	/// therefore changes its key and drops any suppression the player already stored under the old
	/// name.
	/// </summary>
	public enum WarnPoint
	{
		GeneralEmptyWarn,
		GeneralDuolicateWarn
	}

	/// <summary>
	/// Registration name passed to the base class by the parameterless constructor, together with
	/// the "marchDialog" dialog id.
	/// </summary>
	public const string NAME = "marchMediator";

	/// <summary>
	/// Prefix for the PlayerPrefs keys. For example, GeneralEmptyWarn is stored under
	/// "GeneralwarnGeneralEmptyWarn".
	/// </summary>
	private const string GENERALWARN = "Generalwarn";

	protected CityProxy cityProxy;
	protected DialogsProxy dialogProxy;
	protected PlayerProxy playerProxy;
	protected GeneralProxy generalProxy;
	protected TroopSavingProxy tsProxy;

	protected String marchType;
	/// <summary>
	/// Built by doMarch and kept on the instance so ConfirmAttack and ConfirmBreakProtection can
	/// send the same march after a popup. cityDragon is kept for the same reason.
	/// </summary>
	protected March marchVO;
	protected GreatDragon cityDragon;
	/// <summary>
	/// Target context for the current opening. doMarch reads it to choose map coordinates or
	/// campaign data, and to decide whether any warning applies. Each opening notification
	/// overwrites the fields it is responsible for.
	/// </summary>
	protected MapTerrainVO mapSelectedTerrain;
	protected CampaignTaskVO campaign;
	protected AllianceRequestVO requestVO;
	protected IList<String> baseInterests;

	private Boolean attack_buffer;

	public MarchMediator(String name, String dialog)
		: base(name, dialog)
	{ }

	public MarchMediator() : this(NAME, "marchDialog")
	{ }

	/// <summary>
	/// Static, so the value is shared by every instance. OnDialogCreated sets it to false when the
	/// request already carries a fixed target or purpose, and to true otherwise.
	/// </summary>
	public static Boolean haveSelectMarchTypePage = true;

	/// <summary>
	/// Virtual so a subclass can supply a different troop saving proxy. It is called once in
	/// OnRegister and again at the start of TroopSavingHandler.
	/// </summary>
	protected virtual TroopSavingProxy TroopSavingProxyFactoryMethod()
	{
		return Facade.RetrieveProxy("TroopSavingProxy") as TroopSavingProxy;
	}

	public override void OnRegister()
	{
		base.OnRegister();

		// Proxies are looked up by registered name and cast with as, so a missing registration
		// leaves the field null rather than throwing here.
		cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		generalProxy = Facade.RetrieveProxy("GeneralProxy") as GeneralProxy;
		tsProxy = TroopSavingProxyFactoryMethod();
	}

	public override IList<String> ListNotificationInterests()
	{
		// Extends the base class's list in place; the opening and buff notification names added
		// below are handled in HandleNotification.
		IList<String> notifications = base.ListNotificationInterests();

		// The base names are copied into a new list before this class appends its own, so
		// baseInterests holds only the base class's names and not the same list instance.
		baseInterests = new List<String>();
		for (int i = 0; i < notifications.Count; i++)
		{
			baseInterests.Add(notifications[i]);
		}


		notifications.Add("openMarchDialog");
		notifications.Add("openAttackDialog");
		notifications.Add("openPvpTroopSettingDialog");
		notifications.Add("openWallDefenseTroopDialog");
		notifications.Add("openSpyDialog");
		notifications.Add("openReinforceDialog");
		notifications.Add("open_attack_campaign_dialog");
		notifications.Add("open_spy_campaign_dialog");

		notifications.Add("ITEM_UPDATED");
		notifications.Add("buffjobupdate");

		return notifications;
	}

	/// <summary>
	/// Connects panel events and lazy init callbacks to this mediator, then adapts the panel to the
	/// type of request.Data. The data can be terrain, a campaign, an arena troop, a defense troop
	/// or a world boss.
	/// </summary>
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// Runs before any tsProxy data below is read (Troops, TroopsUsedLastTime).
		tsProxy.DbInstance();

		DialogContentComponent.selectMarchType.openBookMarkHandler = OpenBookMarkDialog;
		DialogContentComponent.selectBoostList.useHandler += UseBoostHandler;
		DialogContentComponent.selectBoostList.buyAndUseHandler += BuyAndUseBoostHandler;

		SetGeneralMaxCapacity();

		// The general list is built lazily when the panel invokes initHandler, using whatever
		// SelectMarchTypeContent.selected holds at that moment.
		DialogContentComponent.selectGeneralList.initHandler = () =>
		{
			DialogContentComponent.selectGeneralList.CreateGeneralList(generalProxy.generals, SelectMarchTypeContent.selected);
		};

		DialogContentComponent.selectGeneralList.onPopupGeneralDetail = PopupGeneralDetail;

		// The cast only happens when the assistant feature is on. In that case the general list
		// must be a SelectAssistantGeneralList, or the cast throws InvalidCastException.
		if (GeneralProxy.Instance.IsAssistantSwitch)
		{
            ((SelectAssistantGeneralList)DialogContentComponent.selectGeneralList).onAssistantGeneralSlotUnLock = GeneralSlotUnLock;
		}

		DialogContentComponent.selectDragonList.initHandler = () =>
		{
			DialogContentComponent.selectDragonList.CreateDragonList(cityProxy.capital,
																	 SelectMarchTypeContent.selected);
		};

		DialogContentComponent.selectBoostList.CreateBuffList(cityProxy.City);

		DialogContentComponent.popupWarning += PopupWarning;
		DialogContentComponent.marchHandler += MarchHandler;
		DialogContentComponent.troopSavingHandler += TroopSavingHandler;
		DialogContentComponent.pvpHandler += PvpHandler;
		DialogContentComponent.wallDefenseHandler += wallDefenseHandler;
		DialogContentComponent.GeneralAttention = GeneralAttention;

		// Recomputes troop saving visibility. Last time's troops are restored only when all four
		// conditions hold: saving is visible (a plain attack), the saving option is on, troops
		// were stored, and the city still has at least that many of each unit.
		DialogContentComponent.selectTroopsList.troopSavingHandler = () =>
		{
			DialogContentComponent.selectTroopsList.troopSavingVisible = this.SetTroopSavingVisible();
			bool isVisible = SetTroopSavingVisible();
			if (isVisible &&
				tsProxy.SaveTroopsUsedLastTime &&
				tsProxy.TroopsUsedLastTime != null &&
				CityProxy.instance.City.IsTroopEnough(tsProxy.TroopsUsedLastTime))
			{
				DialogContentComponent.selectTroopsList.SaveTroopToggled = true;
				DialogContentComponent.selectTroopsList.InitTroops(tsProxy.TroopsUsedLastTime);
			}
		}; // end of DialogContentComponent.selectTroopsList.troopSavingHandler = () =>
			

		// Builds the troop list from the city and the current alliance request, then applies the
		// same restore rule as troopSavingHandler above.
		DialogContentComponent.selectTroopsList.initHandler = () =>
		{
			DialogContentComponent.selectTroopsList.CreateContent(cityProxy.City, requestVO);
			bool isVisible = SetTroopSavingVisible();
			if (isVisible &&
				tsProxy.SaveTroopsUsedLastTime &&
				tsProxy.TroopsUsedLastTime != null &&
				CityProxy.instance.City.IsTroopEnough(tsProxy.TroopsUsedLastTime))
			{
				DialogContentComponent.selectTroopsList.SaveTroopToggled = true;
				DialogContentComponent.selectTroopsList.InitTroops(tsProxy.TroopsUsedLastTime);
			}
		}; // end of DialogContentComponent.selectTroopsList.initHandler = () =>

		DialogContentComponent.selectGeneralList.clickWarningHandler = OpenGeneralDialog;
		DialogContentComponent.selectTroopsList.clickWarningHandler = OpenTroopDialog;

		DialogContentComponent.selectCustomTroopsList.newTroopHandler = NewTroop;
		DialogContentComponent.selectCustomTroopsList.dismissTroopHandler = DismissTroop;
		DialogContentComponent.selectCustomTroopsList.selectTroopHandler = SelectTroop;
		DialogContentComponent.selectCustomTroopsList.updateTroopHandler = UpdateTroop;

		// The second argument is false for campaign openings and true for every other request
		// type.
		DialogContentComponent.selectCustomTroopsList.SetData(tsProxy.Troops, !(request.Data is CampaignTaskVO));

		// These request types already determine the target or purpose, so the march type selection
		// page is skipped through setPage.
		if (request.Data is MapTerrainVO ||
			request.Data is CampaignTaskVO ||
			request.Data is ArenaProxy.ArenaTroopVO ||
			request.Data is CityDetail.DefenseTroop ||
			request.Data is WorldBossVO.Boss)
		{
			haveSelectMarchTypePage = false;
			DialogContentComponent.setPage();
		}
		else
		{
			haveSelectMarchTypePage = true;
		}


		// hide timer
		if (request.Data is CampaignTaskVO)
		{
			DialogContentComponent.selectTroopsList.TimerVisible = false;
		}

		// arena troop
		if (request.Data is ArenaProxy.ArenaTroopVO)
		{
			// The title shows a 1-based team number. For example, troop_index 2 gives the
			// "common.team" text followed by 3.
			this.Dialog.Title = PrivetorUtilities.DI18n.T( "common.team" ) + (ArenaProxy.Instance.GetBaseInfoVO().troop_index + 1);
			var troop = request.Data as ArenaProxy.ArenaTroopVO;
			// A general id of 0 means the arena troop has no saved setup, so the selectors are
			// left at their defaults.
			if (troop != null && troop.general != 0)
			{
				DialogContentComponent.selectGeneralList.SetCurrentSelectedGeneral(troop.general);
				DialogContentComponent.selectDragonList.SetCurrentSelectedDragon(troop.dragon, false);
				DialogContentComponent.selectTroopsList.InitTroops(troop.units, true);
			}
			DialogContentComponent.selectTroopsList.TimerVisible = false;
			this.DialogContentComponent.selectTroopsList.loadCapacity.gameObject.SetActive(false);
		}

		// garrison
		if (request.Data is CityDetail.DefenseTroop)
		{
			this.Dialog.Title = PrivetorUtilities.DI18n.T( "dialog.defensetroop" );
			// The is check above guarantees that this as cast yields a non-null troop.
			var troop = request.Data as CityDetail.DefenseTroop;
			if (troop.general != 0)
			{
				DialogContentComponent.selectGeneralList.SetCurrentSelectedGeneral(troop.general);
				DialogContentComponent.selectDragonList.SetCurrentSelectedDragon(troop.dragon, false);
				DialogContentComponent.selectTroopsList.InitTroops(troop.units, true);
			}
			DialogContentComponent.selectTroopsList.TimerVisible = false;
			this.DialogContentComponent.selectTroopsList.loadCapacity.gameObject.SetActive(false);
		}

		// workboss
		if (request.Data is WorldBossVO.Boss) {
			// World boss marches show the timer, with the time taken from WorldBossProxy.
			DialogContentComponent.selectTroopsList.TimerVisible = true;
			DialogContentComponent.selectTroopsList.timer.Time = WorldBossProxy.Instance.TroopTime;
		}

	}

	/// <summary>
	/// Saving is visible only when no campaign is set and the march button's label equals the
	/// localized "common." + ATTACK text. Both the panel's troopSavingVisible flag and the return
	/// value carry the result. A change to that label or its translation changes when saving
	/// appears.
	/// </summary>
	private Boolean SetTroopSavingVisible()
	{
		Boolean isVisible = false;
		// campaign is from cc or cc_adv, its MarchType is attack must be checked, campaign is from nemesis, its MarchType must also be check.
		// but check for nemesis is not supported yet, as list column MarchType is not provided
		if (this.campaign == null
		    && this.DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text ==
		    PrivetorUtilities.DI18n.T("common." + MarchType.ATTACK))
		{
			// common attack
			isVisible = true;
		}
		DialogContentComponent.selectTroopsList.troopSavingVisible = isVisible;
		return isVisible;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		// Each opening case stores its context fields and the selected march type before calling
		// OpenDialog, so the dialog's callbacks see the values for this request.
		switch (notification.Name)
		{
			case "openMarchDialog":
				mapSelectedTerrain = null;
				campaign = null;
				requestVO = null;
				SelectMarchTypeContent.selected = MarchType.ATTACK;
				dialogProxy.OpenDialog("marchDialog", null);
				break;
			case "openAttackDialog":
				mapSelectedTerrain = notification.Body as MapTerrainVO;
				campaign = null;
				requestVO = null;
				SelectMarchTypeContent.selected = MarchType.ATTACK;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				// setTargetPosition runs after OpenDialog so the target is written into the panel
				// opened for this request. If the body is not a MapTerrainVO, the argument is
				// null.
				DialogContentComponent.selectMarchType.setTargetPosition(notification.Body as MapTerrainVO);
				break;
			case "openSpyDialog":
				mapSelectedTerrain = notification.Body as MapTerrainVO;
				campaign = null;
				requestVO = null;
				SelectMarchTypeContent.selected = MarchType.SPY;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				DialogContentComponent.selectMarchType.setTargetPosition(notification.Body as MapTerrainVO);
				break;
			case "openPvpTroopSettingDialog":
				// The PVP and wall defense cases leave mapSelectedTerrain, campaign and requestVO
				// holding whatever the previous opening stored.
				SelectMarchTypeContent.selected = MarchType.PVP;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				break;
			case "openWallDefenseTroopDialog":
				SelectMarchTypeContent.selected = MarchType.WALL_DEFENSE;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				break;
			case "openReinforceDialog":
				// The body is either bare terrain or a dictionary with "terrain" and "request"
				// entries. The dictionary indexer throws KeyNotFoundException if either key is
				// missing. With any other body, the fields keep their earlier values.
				if (notification.Body is MapTerrainVO)
				{
					this.mapSelectedTerrain = notification.Body as MapTerrainVO;
					this.campaign = null;
					this.requestVO = null;
				}

				if (notification.Body is Dictionary<string, object>)
				{
					var obj = notification.Body as Dictionary<string, object>;
					this.mapSelectedTerrain = obj["terrain"] as MapTerrainVO;
					this.requestVO = obj["request"] as AllianceRequestVO;
					this.campaign = null;
				}
				SelectMarchTypeContent.selected = MarchType.REINFORCE;
				// Opens the dialog with the terrain rather than the raw notification body, even
				// when the body was a dictionary.
				dialogProxy.OpenDialog("marchDialog", mapSelectedTerrain);
				DialogContentComponent.selectMarchType.setTargetPosition(mapSelectedTerrain);
				break;
			case "ITEM_UPDATED":
				// The buff list is rebuilt only while the march dialog is the currently opened
				// dialog.
				if (dialogProxy.CurrentOpenedDialogID != null &&
					dialogProxy.CurrentOpenedDialogID == "marchDialog")
				{
					DialogContentComponent.selectBoostList.CreateBuffList(cityProxy.City);
				}
				break;
			case "buffjobupdate":
				// Guards against a buff update arriving before the panel exists, and then applies
				// the same open-dialog check as ITEM_UPDATED.
				if (DialogContentComponent != null)
				{
					if (dialogProxy.CurrentOpenedDialogID != null &&
						dialogProxy.CurrentOpenedDialogID == "marchDialog")
					{
                        DialogContentComponent.selectBoostList.UpdateBuff();
					}
				}
				break;
			case "open_attack_campaign_dialog":
				mapSelectedTerrain = null;
				requestVO = null;
				campaign = notification.Body as CampaignTaskVO;
				SelectMarchTypeContent.selected = MarchType.ATTACK;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				break;
			case "open_spy_campaign_dialog":
				mapSelectedTerrain = null;
				requestVO = null;
				campaign = notification.Body as CampaignTaskVO;
				SelectMarchTypeContent.selected = MarchType.SPY;
				dialogProxy.OpenDialog("marchDialog", notification.Body);
				break;
		}
	}

	private void UseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e)
	{
		// This buff is not used as an item here. doMarch instead copies its checkbox into the
		// march's attack_buff.
		if ("100AttackBuff" == e.vo.name)
        {
            return;
        }

        playerProxy.UseItem(e.vo.name);
	}

	private void BuyAndUseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e)
	{
		// Buys and immediately uses the item through the quick shop purchase type, with an empty
		// second argument.
		playerProxy.BuyAndUse(e.vo.name, String.Empty, StoreKitManager.TYPE_QUICK_SHOP);
	}

	public void PopupWarning(object sender, MarchSwapPanel.MarchEventArgs e)
	{
		// Shows the event's ConfirmationVO through the shared "showConfirmation" notification.
		SendNotification("showConfirmation", e.vo);
	}

	/// <summary>
	/// Saves the arena troop. GeneralIsOccupied returns one of three things: an empty string means
	/// it already showed a blocking warning; null means there is no conflict; any other text lists
	/// conflicting generals and needs confirmation first.
	/// </summary>
	private void PvpHandler(object sender, EventArgs e)
	{
		string dragon = DialogContentComponent.selectDragonList.CityDragon != null ? DialogContentComponent.selectDragonList.CityDragon.type : null;

		GeneralVO generalVO = DialogContentComponent.selectGeneralList.General;

		String occupiedGeneral = GeneralIsOccupied(generalVO);

		if (occupiedGeneral == string.Empty)
		{
			return;
		}

		// After the empty-string check above, this test is true only for null.
		if(String.IsNullOrEmpty(occupiedGeneral))
		{
			ArenaProxy.Instance.RequestSetTroops(ArenaProxy.Instance.GetBaseInfoVO().troop_index
			                                     , generalVO.id
			                                     , dragon
												 , DialogContentComponent.selectTroopsList.Troops
												 , generalVO.assistantSnap_List);

			dialogProxy.CloseCurrentDialog();
		}
		else
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();

			dic["general_name"] = occupiedGeneral;

			// GeneralAttention runs the save immediately if the duplicate warning was suppressed
			// today. Otherwise it asks first, with the conflicting names inserted into the tip.
			GeneralAttention(() =>
			{
				ArenaProxy.Instance.RequestSetTroops(ArenaProxy.Instance.GetBaseInfoVO().troop_index
				                                     , generalVO.id
				                                     , dragon
				                                     , DialogContentComponent.selectTroopsList.Troops
				                                     , generalVO.assistantSnap_List);
				
				dialogProxy.CloseCurrentDialog();
				},
				PrivetorUtilities.DI18n.T("assistantgeneral.duplicate.tips", dic),
				WarnPoint.GeneralDuolicateWarn);
		}

	}

	/// <summary>
	/// Saves the wall defense troop through CityProxy, using the same three-way result of
	/// GeneralIsOccupied as PvpHandler.
	/// </summary>
	private void wallDefenseHandler(object sender, EventArgs e)
	{
		string dragon = this.DialogContentComponent.selectDragonList.CityDragon != null
						? this.DialogContentComponent.selectDragonList.CityDragon.type
							: null;
		GeneralVO generalVO = this.DialogContentComponent.selectGeneralList.General;

		String occupiedGeneral = GeneralIsOccupied(generalVO);

		if (occupiedGeneral == string.Empty)
		{
			return;
		}

		if(String.IsNullOrEmpty(occupiedGeneral))
		{
			CityProxy.instance.setDefenseTroops(generalVO.id,
			                                    dragon,
			                                    this.DialogContentComponent.selectTroopsList.Troops,
			                                    generalVO.assistantSnap_List);
			this.dialogProxy.CloseCurrentDialog();
		}
		else
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			
			dic["general_name"] = occupiedGeneral;

			GeneralAttention(() => 
			{
				CityProxy.instance.setDefenseTroops
				(
					generalVO.id,
					dragon,
					this.DialogContentComponent.selectTroopsList.Troops,
					generalVO.assistantSnap_List
					);
				this.dialogProxy.CloseCurrentDialog();
			},
			PrivetorUtilities.DI18n.T("assistantgeneral.duplicate.tips", dic),
			WarnPoint.GeneralDuolicateWarn);
		}
	}

	

	/// <summary>
	/// Returns null whenever the assistant feature is off. When it is on, the method first blocks
	/// on busy assistants (warning plus empty string). It then collects names of assistants already
	/// attached to another general, plus the selected general's own name once for every general
	/// that lists it as an assistant.
	/// </summary>
	private String GeneralIsOccupied(GeneralVO generalVO)
	{
		if(generalProxy.IsAssistantSwitch)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();

			// Assistants are checked only for a non-null general whose IsNotCapacitateAssistant is
			// false. The first marched or AvA-busy assistant stops the check.
			if (null != generalVO && !generalVO.IsNotCapacitateAssistant)
			{
				// If any assistant is on a march or busy in AvA, a warning is shown and an empty
				// string is returned here.
				for (int i = 0; i < generalVO.assistantSnap_List.Count; i++)
				{
					GeneralVO assistant = GeneralProxy.Instance.GetGeneralById(generalVO.assistantSnap_List[i]);

					if (null == assistant)
					{
						continue;
					}

					if (assistant.is_marched || IsGeneralBusyInAvA(assistant.id))
					{
						dic["notice"] = DI18n.T("dialogs.general.assistant.button");

						ConfirmationVO vo = new ConfirmationVO(DI18n.T("dialogs.notmeettheconditions.popupnotic", dic), DI18n.T("common.warning"), true, 2u, string.Empty);

						PopupWarning(DialogContentComponent, new MarchSwapPanel.MarchEventArgs(vo));
						return string.Empty;
					}
				}
			}

			string warningGeneral = null;

			// Slot values 0 and -1 are skipped, so they never produce a name.
			for (int i = 0; i < generalVO.assistantSnap_List.Count; i++)
			{
				if(generalVO.assistantSnap_List[i] == 0 || generalVO.assistantSnap_List[i] == -1)
				{
					continue;
				}

				// The inner search stops at the first other general that lists this assistant, so
				// each slot adds at most one name.
				foreach(GeneralVO assistantedGeneralVO in generalProxy.generals.Values)
				{
					if(assistantedGeneralVO.id == generalVO.id)
					{
                        continue;
					}

					if(assistantedGeneralVO.assistantGeneralList.Contains(generalVO.assistantSnap_List[i]))
					{
						// Concatenating null onto a string appends nothing in C#. An assistant id
						// with no known general therefore adds no text.
						warningGeneral += generalProxy.GetGeneralById(generalVO.assistantSnap_List[i]) != null ? generalProxy.GetGeneralById(generalVO.assistantSnap_List[i]).name + ", " : null;
                        break;
					}
				}
			}

			foreach (GeneralVO assistantedGeneralVO in generalProxy.generals.Values)
			{
				if (assistantedGeneralVO.assistantGeneralList.Contains(generalVO.id))
				{
					warningGeneral += generalVO.name + ", ";
				}
			}

			if (warningGeneral != null)
			{
				// Only the last comma is removed. For example, "Ann, Bo, " becomes "Ann, Bo " with
				// the trailing space kept.
				warningGeneral = warningGeneral.Remove(warningGeneral.LastIndexOf(","), 1);
			}

			return warningGeneral;
		}

		return null;
	}

	/// <summary>
	/// Builds marchVO and cityDragon, applies protection and strength warnings for plain marches,
	/// and stores or clears last-used troops. It sends the march directly only when no warning
	/// popup took over.
	/// </summary>
	protected virtual void doMarch( object sender, EventArgs e )
	{
		marchVO = new March();
		if (DialogContentComponent.UsingCustomTroop)
		{
			// The custom preset index was set by CheckCustomTroop when the player picked the
			// preset. The key must still exist in tsProxy.Troops, or the indexer throws.
			marchVO.general_id = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].general;
			marchVO.units = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].units;
		}
		else
		{
			// With no general selected, general_id keeps the March default.
			if(DialogContentComponent.selectGeneralList.General != null)
			{
				marchVO.general_id = DialogContentComponent.selectGeneralList.General.id;
			}

			marchVO.units = DialogContentComponent.selectTroopsList.Troops;


		}

		if (campaign == null)
		{
			// Without a campaign, coordinates come from the march type page and the type from the
			// button label. "Attack" and "Reinforce" map to ATTACK_MARCH and "Spy" maps to
			// SPY_MARCH. Any other label leaves march_type unset.
			marchVO.x = DialogContentComponent.selectMarchType.xCoord;
			marchVO.y = DialogContentComponent.selectMarchType.yCoord;

			if(this.DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common."+MarchType.ATTACK)
				|| this.DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common."+MarchType.REINFORCE))
			{
				marchVO.march_type = MarchType.ATTACK_MARCH;
			}
			else if(this.DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common."+MarchType.SPY))
			{
				marchVO.march_type = MarchType.SPY_MARCH;
			}
		}
		else
		{
			// For campaigns, the campaign's own id and march type are used, and no coordinates are
			// set.
			marchVO.campaign_id = campaign.campaignId;
			marchVO.march_type = campaign.marchType;
		}

		// get checkbox info
		List<SelectBoostListItem> buffList = DialogContentComponent.selectBoostList.buffList;
		// attack_buff takes the checkbox state of the "100AttackBuff" entry. If that entry is
		// absent, the field stays at its default.
		for(int i=0; i< buffList.Count; i++)
		{
			if("100AttackBuff" == buffList[i].itemvo.name)
			{
				marchVO.attack_buff = buffList[i].checkBox.isChecked;
			}
		}

		if (DialogContentComponent.UsingCustomTroop)
		{
			cityDragon = cityProxy.City.GetDragonByType(tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].dragon);
		}
		else
		{
			cityDragon = DialogContentComponent.selectDragonList.CityDragon;
		}
		// When this flag is true, the march is not sent below; instead the confirmation popup's
		// callback sends it.
		Boolean warningThresholdHasMetForSomeThings = false;
		// red confirmation popups only for normal attack, not for campaign or REINFORCE
		if (campaign == null && requestVO == null)
		{
			ConfirmationVO confirmVO = null;

			// The safety boost counts as active while its expiry is later than the current server
			// time. This branch covers targets occupied by someone who is neither the player nor
			// an ally.
			if (mapSelectedTerrain != null &&
				playerProxy.PlayerVO.boosts.ContainsKey("safety") &&
				playerProxy.PlayerVO.boosts["safety"] > ApplicationVO.CurrentServerTime &&
				mapSelectedTerrain.IsOccupied &&
				!mapSelectedTerrain.IsOccupiedByPlayer &&
				!mapSelectedTerrain.IsAlliedToPlayer)
			{
				// A protected City or Outpost gets a notice built without a callback, so no march
				// is sent. Other targets get a confirmation whose Confirm calls
				// ConfirmBreakProtection.
				if (mapSelectedTerrain.bsafty && (mapSelectedTerrain.type == "City" || mapSelectedTerrain.type == "Outpost"))
				{
					confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("activerecord.errors.models.attack-march.attributes.base.destination-protected"), PrivetorUtilities.DI18n.T("common.warning"), true, 2u);
				}
				else
				{
					confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.break-protection.description"),
												   PrivetorUtilities.DI18n.T("common.warning"),
												   false,
												   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
												   PrivetorUtilities.DI18n.T("common.confirm"),
												   ConfirmBreakProtection);
				}

				// close current dialog first
				dialogProxy.CloseCurrentDialog();
				SendNotification("showConfirmation", confirmVO);
				warningThresholdHasMetForSomeThings = true;
			}
			else if (mapSelectedTerrain != null &&
				!mapSelectedTerrain.IsOccupied &&
				SelectMarchTypeContent.selected != MarchType.SPY)
			{
				// attack
				long might = DialogContentComponent.selectTroopsList.TroopsMight;
				if (DialogContentComponent.UsingCustomTroop)
				{
					might = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].TroopsMight;
				}

				if (mapSelectedTerrain.type == "AnthropusCamp")
				{
					// The threshold tables are indexed by level - 1, so a level 1 camp reads index
					// 0. The level must be at least 1 and within the table.
					if (might < MapConstants.ANTHROPUS_LEVEL_MIGHT[mapSelectedTerrain.level - 1])
					{
						// close current dialog first
						if (mapSelectedTerrain.level < 6)
						{
							// Levels 1 to 5 each have their own message key, for example
							// "confirm.attack-anthropus-level-3-warning.description". Level 6 and
							// above share the level 6 key.
							confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.attack-anthropus-level-" + mapSelectedTerrain.level + "-warning.description"),
														   PrivetorUtilities.DI18n.T("common.warning"),
														   false,
														   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
														   PrivetorUtilities.DI18n.T("common.confirm"),
														   ConfirmAttack);
						}
						else
						{
							confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.attack-anthropus-level-6-warning.description"),
														   PrivetorUtilities.DI18n.T("common.warning"),
														   false,
														   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
														   PrivetorUtilities.DI18n.T("common.confirm"),
														   ConfirmAttack);
						}
						dialogProxy.CloseCurrentDialog();
						SendNotification("showConfirmation", confirmVO);
						warningThresholdHasMetForSomeThings = true;
					}
				}
				else if (might < MapConstants.WILD_LEVEL_MIGHT[mapSelectedTerrain.level - 1])
				{
					// Same level split as the camp warning. For example, wild level 8 uses
					// "confirm.attack-wild-level-6-warning.description".
					if (mapSelectedTerrain.level < 6)
					{
						// close current dialog first
						confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.attack-wild-level-" + mapSelectedTerrain.level + "-warning.description"),
													   PrivetorUtilities.DI18n.T("common.warning"),
					                                   false,
					                                   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
					                                   PrivetorUtilities.DI18n.T("common.confirm"),
					                                   ConfirmAttack);
					}
					else
					{
						confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.attack-wild-level-6-warning.description"),
													   PrivetorUtilities.DI18n.T("common.warning"),
					                                   false,
					                                   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
					                                   PrivetorUtilities.DI18n.T("common.confirm"),
					                                   ConfirmAttack);
					}
					dialogProxy.CloseCurrentDialog();
					SendNotification("showConfirmation", confirmVO);
					warningThresholdHasMetForSomeThings = true;
				}
			}
			else if (playerProxy.PlayerVO.boosts.ContainsKey("safety") &&
					 playerProxy.PlayerVO.boosts["safety"] > ApplicationVO.CurrentServerTime)
			{
				dialogProxy.CloseCurrentDialog();
				confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.break-protection-uncertain.description"),
											   PrivetorUtilities.DI18n.T("common.warning"),
											   false,
											   ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
											   PrivetorUtilities.DI18n.T("common.confirm"),
											   ConfirmBreakProtection);
				SendNotification("showConfirmation", confirmVO);
				warningThresholdHasMetForSomeThings = true;
			}
		}

		// Last-used troops are remembered only for a plain Attack with saving visible. They are
		// stored when the save toggle is on and cleared when it is off.
		if(campaign == null
			&& this.DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common."+MarchType.ATTACK)
			&&DialogContentComponent.selectTroopsList.troopSavingVisible){
			if (this.DialogContentComponent.selectTroopsList.SaveTroopToggled == true)
			{
				tsProxy.TroopsUsedLastTime = this.DialogContentComponent.selectTroopsList.Troops;
			}
			else
			{
				tsProxy.TroopsUsedLastTime = null;
			}
		}


		// Sends immediately when no popup was raised. Every warning branch above requires
		// requestVO to be null, so a request march is never held back by a warning. The "false"
		// argument is the same one ConfirmAttack passes.
		if (!warningThresholdHasMetForSomeThings || requestVO != null)
		{
			cityProxy.RequestMarch(marchVO, cityDragon, "false", requestVO);

			// close current dialog
			dialogProxy.CloseCurrentDialog();
		}
	}

	/// <summary>
	/// Chooses the general from the custom preset or the current selection; id 0 means none. The
	/// march is refused with a warning if any of that general's assistants is marching or busy in
	/// AvA.
	/// </summary>
	private void MarchHandler(object sender, EventArgs e)
	{
		int generalId = 0;

		if (DialogContentComponent.UsingCustomTroop)
		{
			generalId = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].general;
		}
		else if (DialogContentComponent.selectGeneralList.General != null)
		{
			generalId = DialogContentComponent.selectGeneralList.General.id;
		}
		GeneralVO generalVO = generalProxy.GetGeneralById(generalId);

		if (null != generalVO)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();

			for (int i = 0; i < generalVO.assistantSnap_List.Count; i++)
			{
				GeneralVO assistant = GeneralProxy.Instance.GetGeneralById(generalVO.assistantSnap_List[i]);

				if(null == assistant)
				{
					continue;
				}

				if (assistant.is_marched || IsGeneralBusyInAvA(assistant.id))
				{
					dic["notice"] = DI18n.T("dialogs.general.assistant.button");

					ConfirmationVO vo = new ConfirmationVO(DI18n.T("dialogs.notmeettheconditions.popupnotic", dic), DI18n.T("common.warning"), true, 2u, string.Empty);

					PopupWarning(DialogContentComponent, new MarchSwapPanel.MarchEventArgs(vo));

					return;
				}

			}
		}
        

		// With the assistant feature on, assistant slots are saved first while the loading screen
		// shows. doMarch runs only in the success callback; the failure callback just hides the
		// loading screen.
		if (generalProxy.IsAssistantSwitch && null != generalVO && !generalVO.IsNotCapacitateAssistant)
		{
			MainContainer.Instance.screenLoading.Visible = true;

			generalProxy.AssistantGeneralSaveSlot(generalVO.id, generalVO.assistantSnap_List,
			() =>
			{

				MainContainer.Instance.screenLoading.Visible = false;
				doMarch(sender, e);
			},
			() =>
			{
				MainContainer.Instance.screenLoading.Visible = false;
			},
			false);
		}
		else
		{
			doMarch(sender, e);
		}
	}

	/// <summary>
	/// Called from the strength warnings. It sends the march built by doMarch with "false" as the
	/// third argument.
	/// </summary>
	private void ConfirmAttack()
	{
		cityProxy.RequestMarch(marchVO, cityDragon, "false", requestVO);
	}

	/// <summary>
	/// Called from the protection warnings. It differs from ConfirmAttack only by passing "true" as
	/// the third argument.
	/// </summary>
	private void ConfirmBreakProtection()
	{
		cityProxy.RequestMarch(marchVO, cityDragon, "true", requestVO);
	}

	/// <summary>
	/// Does nothing without an OfficerQuarter. Otherwise it closes every dialog, sets jumpTab on
	/// that building, and opens the general dialog for it.
	/// </summary>
	private void OpenGeneralDialog()
	{
		var building = CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter");
		if (building == null)
		{
			return;
		}

		dialogProxy.CloseAllDialogs();

		building.jumpTab = true;
		dialogProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
	}

	/// <summary>
	/// All dialogs are closed whether or not a Garrison exists. Without one, the player gets only a
	/// warning.
	/// </summary>
	protected virtual void OpenTroopDialog()
	{
		BuildingVO building = CityProxy.GetInstance().City.GetBuildingByType("Garrison");

		// close all dialog and show garrison dialog
		dialogProxy.CloseAllDialogs();

		if (building != null)
		{
            building.jumpTab = true;
			dialogProxy.OpenDialog("troopDialog", building);
		}
		else
		{
			SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("confirm.have-no-garrison.description"), DI18n.T("common.warning"), true, 2u));
		}
	}

	/// <summary>
	/// Closes every dialog, including this one, before opening the bookmark dialog.
	/// </summary>
	private void OpenBookMarkDialog()
	{
		dialogProxy.CloseAllDialogs();
		dialogProxy.OpenDialog("bookmark", null);
	}

	void PopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge)
	{
		// Uses a local proxy lookup that shadows the dialogProxy field; both retrieve the proxy
		// registered as "dialogs".
		DialogsProxy dialogProxy = null;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogProxy.OpenDialog("GNEERAL_DETAIL"
		                       , new GeneralDetail.OpenRequest ()
		                       {
			hasUpgradeAndMerge = upgradeAndMerge,
			general = vo
		}
		);
	}

    /// <summary>
    /// Forwards to generalProxy.AssistantGeneralSlotSwap with the same arguments.
    /// </summary>
    void GeneralSlotSwap(int id, int slotid, int general_id, Action callback = null)
	{
		generalProxy.AssistantGeneralSlotSwap(id, slotid, general_id, callback);
	}

	/// <summary>
	/// Forwards to generalProxy.AssistantGeneralSlotRemove with the same arguments.
	/// </summary>
	void GeneralSlotRemove(int id, int slotid, Action callback = null)
	{
		generalProxy.AssistantGeneralSlotRemove(id, slotid, callback);
	}

	void GeneralSlotUnLock(string item_name, int generalId, int slotid, Action callback = null)
	{
		// Sends the general id and slot index as strings with the item use. The callback is
		// invoked on the response without a null check, so callers must supply one.
		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("general_id", "" + generalId);
        postData.Add("index", "" + slotid);

		playerProxy.UseItem(item_name,
		                    postData, (ItemResponse vo) => {
                                
           					callback();
						}, null);
	}

	/// <summary>
	/// Sets the general list capacity from the OfficerQuarter level. Without a city or that
	/// building, the capacity is left unchanged.
	/// </summary>
	private void SetGeneralMaxCapacity()
	{
		GeneralManifestProxy generalManifestProxy = Facade.RetrieveProxy("GeneralManifestProxy") as GeneralManifestProxy;
		CityDetail city = CityProxy.instance.City;
		if(city == null)
		{
			return;
		}
		BuildingVO building = city.GetBuildingByType("OfficerQuarter");
		if(building == null)
		{
			return;
		}
		DialogContentComponent.selectGeneralList.SetCapacity(generalManifestProxy.GetOfficerQuarterCapacity(building.level));
	}

	/// <summary>
	/// Virtual so a subclass can change where owned unit counts come from. CheckCustomTroop
	/// compares preset units against this value.
	/// </summary>
	protected virtual int GetTroopNum(string type)
	{
		return cityProxy.City.GetTroopNum(type);
	}

	/// <summary>
	/// True when the general leads an AvA march, or is in the assistant list of a general who leads
	/// one. False when the proxy, its battle delegate or its march list is missing.
	/// </summary>
	public bool IsGeneralBusyInAvA(int generalId)
	{
		AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		List<AvABattleDelegate.AvAMarch> marches = null;
		if(avaProxy != null && avaProxy.BattleDelegate != null  )
		{
			marches = avaProxy.BattleDelegate.AvAMarches;
			if(marches != null)
			{
				for (int i = 0; i < marches.Count; i++)
				{
					if (marches[i].general_id == generalId)
					{
						return true;
					}
					GeneralVO vo = GeneralProxy.Instance.GetGeneralById(marches[i].general_id);
					if(vo!= null && vo.assistantGeneralList.Contains(generalId))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Validates a saved preset before use. It also stores troopIdx as the current selection, which
	/// doMarch and MarchHandler read later. Returns an empty string when the preset is fine,
	/// "prompt" when the only issue is an empty assistant slot, or else a localized message.
	/// </summary>
	private string CheckCustomTroop(int troopIdx)
	{
		bool flag = false;
		Dictionary<string, object> dicNotice = new Dictionary<string, object>();

		// The index is stored before validation, so it changes even when the preset is rejected.
		tsProxy.CurrentSelectedTroopIndex = troopIdx;
		ArenaProxy.ArenaTroopVO troopVO = tsProxy.Troops.ContainsKey(troopIdx) ? tsProxy.Troops[troopIdx] : null;
		if (!flag && troopVO == null)
		{
			flag = true;
			dicNotice["notice"] = DI18n.T("common.troops");
			return DI18n.T("dialogs.notmeettheconditions.popupnotic", dicNotice);
		}

		Dictionary<int, GeneralVO> generals = generalProxy.generals;
		// troopVO is non-null here, since a missing preset returned above.
		GeneralVO generalVO = generals.ContainsKey(troopVO.general) ? generals[troopVO.general] : null;

		if (!flag && generalVO == null)
		{
			flag = true;
			dicNotice["notice"] = DI18n.T("common.generalshow");
		}

		// flag records that a problem was found; after the first one, later checks no longer
		// overwrite dicNotice["notice"].
		if (!flag)
		{
			if (generalVO.is_marched
			    || generalVO.is_arena
			    || generalVO.is_assigned
			    || generalVO.is_defense
			    || IsGeneralBusyInAvA(generalVO.id))
			{
				flag = true;
				dicNotice["notice"] = DI18n.T("common.generalshow");
			}
		}

		// assistant general

		if (GeneralProxy.Instance.IsAssistantSwitch && null != generalVO && !generalVO.IsNotCapacitateAssistant)
		{
			for (int i = 0; i < generalVO.assistantSnap_List.Count; i++)
			{
				// Any slot holding 0 marks the preset with "prompt". The check does not depend on
				// i, so every pass of the loop gives the same result.
				if (generalVO.assistantSnap_List.Contains(0))
				{
                    dicNotice["prompt"] = "prompt";
				}

				GeneralVO assistant = GeneralProxy.Instance.GetGeneralById(generalVO.assistantSnap_List[i]);

				if(null == assistant)
				{
					continue;
				}

				if(!flag && (assistant.is_marched || IsGeneralBusyInAvA(assistant.id)))
				{
					flag = true;
					dicNotice["notice"] = DI18n.T("dialogs.general.assistant.button");
				}
			}
		}


		if(!string.IsNullOrEmpty(troopVO.dragon))
		{
			GreatDragon dragonVO = cityProxy.City.GetDragonByType(troopVO.dragon);

			if (!flag && dragonVO == null)
			{
				flag = true;
				dicNotice["notice"] = DI18n.T("common.dragon");
			}

			if (!flag)
			{
				if (!cityProxy.Dragon_deployable(dragonVO) || !dragonVO.is_in_city)
				{
					flag = true;
					dicNotice["notice"] = DI18n.T("common.dragon");
				}
			}
		}
		int totoalTroops = troopVO.TroopsTotal;

		// The troop count checks return their own message only when no earlier problem was
		// flagged. Otherwise the flagged notice is returned below.
		if (!flag && totoalTroops == 0)
		{
			return DI18n.T("confirm.no-selected-troops.description");
		}

		if (!flag && totoalTroops > cityProxy.Get_MarchMaxTroops(generalVO))
		{
			return DI18n.T("confirm.attack-cannot-exceed-maximum.description");
		}

		foreach (KeyValuePair<string, int> pair in troopVO.units)
		{
			if (GetTroopNum(pair.Key) < troopVO.units[pair.Key] && !flag)
			{
				flag = true;
				dicNotice["notice"] = DI18n.T("troops." + pair.Key + ".name");
				break;
			}
		}

		// A notice takes priority over the empty slot prompt. For example, a preset whose general
		// is marching and which also has an empty slot returns the notice message, not "prompt".
		if (dicNotice.ContainsKey("notice"))
		{
			return DI18n.T("dialogs.notmeettheconditions.popupnotic", dicNotice);
		}
		else if(dicNotice.ContainsKey("prompt"))
		{
			return dicNotice["prompt"].ToString();
		}

		return string.Empty;
	}

	/// <summary>
	/// Acts on the three kinds of result from CheckCustomTroop. "prompt" leads to the skippable
	/// empty slot warning, other text to a plain warning, and an empty result proceeds straight to
	/// selectTroopAndMarch.
	/// </summary>
	private void SelectTroop(int troopIdx)
	{
		string notice = CheckCustomTroop(troopIdx);
		if (!string.IsNullOrEmpty(notice))
		{
			if (notice == "prompt")
			{
				GeneralAttention(DialogContentComponent.selectTroopAndMarch,
				                 DI18n.T("assistantgeneral.empty.tips"),
				                 WarnPoint.GeneralEmptyWarn);
				return;
			}

			ConfirmationVO vo = new ConfirmationVO(notice, DI18n.T("common.warning"), true, 2u, string.Empty);
			SendNotification("showConfirmation", vo);
		}
		else
		{
			DialogContentComponent.selectTroopAndMarch();
		}
	}

	/// <summary>
	/// Runs action immediately if this warning point was turned off today. Otherwise it shows a
	/// confirmation whose Confirm runs action and whose checkbox saves or clears the suppression.
	/// </summary>
	private void GeneralAttention(Action action, String tips, WarnPoint point)
	{
		// Despite its name, needPopu is true when the popup is suppressed.
		bool needPopu = IsTodayPopuOff(point);

		if (needPopu)
		{
			if (null != action)
			{
				action();
			}
			return;
		}

		ConfirmationVO comfirmation;

		// Receives the checkbox state. Checked stores today's date for this point; unchecked
		// clears it, so the warning returns next time.
		ConfirmationVO.CheckCallback checkHandler = ((bool check) => 
		{
			if (check == true)
			{
				SaveNotPopuWarn(point);
			}
			else
			{
				SaveNeedPopuWarn(point);
			}
		});

		String rightLabel = DI18n.T("rubybuy.detail2");
		
		comfirmation = new ConfirmationVO(
																		tips,
																		DI18n.T("common.warning"),
																		true,
																		ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
																		string.Empty,
											
																		() => 
																		{
																			if (null != action)
																			{
																				action();
																			}
																		},
																		
																		() => 
																		{
																			GATA.SetEvent("ruby_warn_cancel");
																		},
																		false,
																		false,
																		string.Empty,
																		checkHandler,
																		rightLabel
																		);

		ApplicationFacade.Instance.SendNotification("showConfirmation", comfirmation);
	}

	private bool IsTodayPopuOff(WarnPoint point)
	{
		// Dates are compared as UTC yyyy-MM-dd strings. A value saved earlier the same UTC day
		// matches; after the UTC date changes, it no longer matches and the popup shows again.
		DateTime dt = DateTime.UtcNow;
		string today = dt.ToString("yyyy-MM-dd");

		string popuday = PlayerPrefs.GetString(GENERALWARN + point);
		if (today != popuday)
		{
			return false;
		}

		return true;
	}

	private void SaveNotPopuWarn(WarnPoint point)
	{
		// Stores today's UTC date under the point's key and flushes PlayerPrefs at once.
		DateTime dt = DateTime.UtcNow;
		string today = dt.ToString("yyyy-MM-dd");

		PlayerPrefs.SetString(GENERALWARN + point, today);
		PlayerPrefs.Save();

        GATABI.Log("ruby_warn_not_pupu_today", string.Empty);
    }

	private void SaveNeedPopuWarn(WarnPoint point)
	{
		// Overwrites the stored date so IsTodayPopuOff no longer matches today.
		PlayerPrefs.SetString(GENERALWARN + point, String.Empty);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads a saved preset into the selectors for editing. It records the preset index and the
	/// march state to return to, then switches the state to TROOP_UPDATING. Unit counts are
	/// pre-filled only if the city still has enough of each unit.
	/// </summary>
	private void UpdateTroop(int troopIdx)
	{
		if (!tsProxy.Troops.ContainsKey(troopIdx))
		{
			return;
		}
		ArenaProxy.ArenaTroopVO vo = tsProxy.Troops[troopIdx];
		DialogContentComponent.selectGeneralList.SetCurrentSelectedGeneral(vo.general);
		DialogContentComponent.selectDragonList.SetCurrentSelectedDragon(vo.dragon, true);
		Dictionary<string, int> troops = new Dictionary<string, int>();
		// Copies the preset's units into a new dictionary before it is passed to the troop list.
		foreach (KeyValuePair<string, int> pair in vo.units)
		{
			troops.Add(pair.Key, pair.Value);
		}
		tsProxy.CurrentTroopSavingIndex = troopIdx;
		tsProxy.MarchStateBeforeNewTroop = SelectMarchTypeContent.selected;
		DialogContentComponent.selectTroopsList.ResetTroop();
		SelectMarchTypeContent.selected = MarchType.TROOP_UPDATING;
		if (CityProxy.instance.City.IsTroopEnough(troops))
		{
			DialogContentComponent.selectTroopsList.InitTroops(troops);
		}
		ForwardToAdjustTroop();
	}

	private void ForwardToAdjustTroop()
	{
		//temp add for troop setting special back
		DialogContentComponent.backFromTroopSettingHandler -= BackFromTroopSettingHandler;
		DialogContentComponent.backFromTroopSettingHandler += BackFromTroopSettingHandler;
		
		// The troop adjustment step is expected to be the page right after the current one.
		DialogContentComponent.OpenPageAt(DialogContentComponent.CurrentPageIndex + 1);
		DialogContentComponent.CheckTip();
	}

	/// <summary>
	/// Starts a new preset at troopIdx with cleared selectors. It remembers the current march state
	/// so that saving or backing out can restore it.
	/// </summary>
	private void NewTroop(int troopIdx)
	{
		tsProxy.CurrentTroopSavingIndex = troopIdx;
		tsProxy.MarchStateBeforeNewTroop = SelectMarchTypeContent.selected;
		SelectMarchTypeContent.selected = MarchType.TROOP_SAVING;
		DialogContentComponent.selectGeneralList.Reset();
		DialogContentComponent.selectDragonList.Reset();
		DialogContentComponent.selectTroopsList.ResetTroop();
		ForwardToAdjustTroop();
	}

	/// <summary>
	/// Ignores unknown indexes. Removal happens only after the player confirms, and then the preset
	/// list is refreshed.
	/// </summary>
	private void DismissTroop(int troopIdx)
	{
		if (!tsProxy.Troops.ContainsKey(troopIdx))
		{
			return;
		}
		ConfirmationVO confirmVO = new ConfirmationVO(DI18n.T("dialogs.troopssavingdelete.popupnotic"),
		                                              DI18n.T("common.warning"),
		                                              false,
		                                              ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
		                                              DI18n.T("common.ok"),
		                                              delegate
		                                              {
			tsProxy.RmvTroop(troopIdx);
			DialogContentComponent.selectCustomTroopsList.SetData(tsProxy.Troops, campaign == null);
		});

		SendNotification("showConfirmation", confirmVO);
	}

	/// <summary>
	/// Saves the current selections as a preset at CurrentTroopSavingIndex, restores the march
	/// state held before editing, and returns to the custom troop list page. A general must be
	/// selected, since its id is read without a null check.
	/// </summary>
	private void TroopSavingHandler(object sender, EventArgs e)
	{
		tsProxy = TroopSavingProxyFactoryMethod();
		ArenaProxy.ArenaTroopVO troop = new ArenaProxy.ArenaTroopVO();
		troop.general = DialogContentComponent.selectGeneralList.General.id;

		if (generalProxy.IsAssistantSwitch && !DialogContentComponent.selectGeneralList.General.IsNotCapacitateAssistant)
		{
			// With assistants enabled, the preset is stored only after the assistant slots save
			// successfully. There is no failure callback here.
			generalProxy.AssistantGeneralSaveSlot(DialogContentComponent.selectGeneralList.General.id,
				DialogContentComponent.selectGeneralList.General.assistantSnap_List,
				() =>
				{
					// The dragon and units are read when the save callback runs, not when the
					// button was pressed.
					if (DialogContentComponent.selectDragonList.CityDragon != null)
					{
						troop.dragon = DialogContentComponent.selectDragonList.CityDragon.type;
					}

					// Units are copied into a new dictionary owned by the preset.
					troop.units = new Dictionary<string, int>();
					foreach (KeyValuePair<string, int> pair in DialogContentComponent.selectTroopsList.Troops)
					{
						troop.units.Add(pair.Key, pair.Value);
					}

					tsProxy.AddTroop(tsProxy.CurrentTroopSavingIndex, troop);

					DialogContentComponent.selectCustomTroopsList.SetData(tsProxy.Troops, campaign == null);
					SelectMarchTypeContent.selected = tsProxy.MarchStateBeforeNewTroop;
					int dialogIndex = DialogContentComponent.GetPageIndex("selectCustomTroopsList");
					DialogContentComponent.OpenPageAt(dialogIndex);
					DialogContentComponent.CheckTip();
				},
				null,
				true
			);
		}
		else
		{
			if (DialogContentComponent.selectDragonList.CityDragon != null)
			{
				troop.dragon = DialogContentComponent.selectDragonList.CityDragon.type;
			}

			troop.units = new Dictionary<string, int>();
			foreach (KeyValuePair<string, int> pair in DialogContentComponent.selectTroopsList.Troops)
			{
				troop.units.Add(pair.Key, pair.Value);
			}

			tsProxy.AddTroop(tsProxy.CurrentTroopSavingIndex, troop);

			DialogContentComponent.selectCustomTroopsList.SetData(tsProxy.Troops, campaign == null);
			SelectMarchTypeContent.selected = tsProxy.MarchStateBeforeNewTroop;
			int dialogIndex = DialogContentComponent.GetPageIndex("selectCustomTroopsList");
			DialogContentComponent.OpenPageAt(dialogIndex);
			DialogContentComponent.CheckTip();
		}
	}

	//temp add for troop setting special back
	private void BackFromTroopSettingHandler(object sender, EventArgs e)
	{
		// Restores the march state saved by NewTroop or UpdateTroop. It then unsubscribes itself,
		// so it runs once for each entry into troop adjustment.
		SelectMarchTypeContent.selected = tsProxy.MarchStateBeforeNewTroop;
		DialogContentComponent.backFromTroopSettingHandler -= BackFromTroopSettingHandler;
	}
}
