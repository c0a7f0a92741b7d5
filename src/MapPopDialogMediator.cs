/*
 * Drives the map tile popup. When the dialog is created it wires handlers to the MapPop view's
 * events, keeps the tapped tile in vo, builds a title and fills in recommended troops. It then
 * passes the tile, with city, player and bookmark data, to the view. Most button handlers turn the
 * tile into a notification or another dialog and then close this popup through
 * HandleMapPopCloseHandler. The proxies are fetched in OnRegister and are null until it runs; the
 * stored tile is reused when alliance status notifications arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapPopDialogMediator : DialogMediator<MapPop>
{
	public const string NAME = "mapPopDialogMediator";

	protected DialogsProxy dialogProxy;

	private CityProxy cityProxy;

	private PlayerProxy playerProxy;

	private BookmarkProxy bookMarkProxy;

	private AllianceProxy allianceProxy;

	private MapTerrainVO vo;

	private static Dictionary<string, int> bml;

	public MapPopDialogMediator(string name, string dialogID) : base(name, dialogID)
	{
	}

	/// <summary>
	/// Registers under the same string as NAME, with the dialog ID mapPopDialog; that is the ID
	/// HandleMapPopCloseHandler and the field boss notification close.
	/// </summary>
	public MapPopDialogMediator()
		: base("mapPopDialogMediator", "mapPopDialog")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
		allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
		playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		bookMarkProxy = Facade.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
	}

	/// <summary>
	/// Picks the manifest table by tile type and level, and a field boss at the tile's coordinates
	/// overrides both. If neither branch matches, RecommendedTroops is left as it was.
	/// </summary>
	protected virtual void mixinTroopRecommended(MapTerrainVO vo)
	{
		ManifestProxy manifestProxy = Facade.RetrieveProxy("ManifestProxy") as ManifestProxy;
		// Only unowned tiles of a combat type get PVE suggestions; an AnthropusCamp uses the
		// ANTHROPUS_CAMP table and every other type uses WILD.
		if (!vo.HasPlayer && vo.type != "Bog" && vo.type != "Fog" && vo.type != "Plain" && vo.type != "Reserved")
		{
			ManifestVO.PVEType type = ((vo.type == "AnthropusCamp") ? ManifestVO.PVEType.ANTHROPUS_CAMP : ManifestVO.PVEType.WILD);
			int level = vo.level;
			// Example: an unowned level 5 wild tile that holds the field boss queries WILDBOSS at
			// level 0 instead of WILD at level 5.
			if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
			{
				type = ManifestVO.PVEType.WILDBOSS;
				level = 0;
			}
			IList<PVERecommendedTroopVO> pVERecommendedTroops = manifestProxy.GetPVERecommendedTroops(type, level);
			DialogContentComponent.RecommendedTroops = pVERecommendedTroops;
		}
		else if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
		{
			ManifestVO.PVEType type = ManifestVO.PVEType.WILDBOSS;
			int level = 0;
			IList<PVERecommendedTroopVO> pVERecommendedTroops = manifestProxy.GetPVERecommendedTroops(type, level);
			DialogContentComponent.RecommendedTroops = pVERecommendedTroops;
		}
	}

	/// <summary>
	/// Prefix for the localization keys used in titles. With "map.", a type of AnthropusCamp looks
	/// up "map.anthropuscamp.name".
	/// </summary>
	protected virtual string KeyPrefix()
	{
		return "map.";
	}

	/// <summary>
	/// Returns true after building the title from city name and level for City and Outpost tiles.
	/// It returns false with title untouched, so the caller builds the title itself.
	/// </summary>
	protected virtual bool CheckAndHandleCityTitle(MapTerrainVO vo, ref string title)
	{
		if (vo.type == "City" || vo.type == "Outpost")
		{
			title = vo.cityName + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + vo.level + ")";
			return true;
		}
		return false;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// The handlers are subscribed before the data check, so the events are wired even when the
		// request carries no tile.
		MapPop.AttackHandler += HandleMapPopAttackHandler;
		MapPop.SpyHandler += HandleMapPopSpyHandler;
		MapPop.ReinForceHandler += HandleMapPopReinForceHandler;
		MapPop.SupplyHandler += HandleMapPopSupplyHandler;
		MapPop.ViewHandler += HandleMapPopViewHandler;
		MapPop.AbondanHandler += HandleMapPopAbondanHandler;
		MapPop.RelocateHandler += HandleMapPopRelocateHandler;
		MapPop.OutPostHandler += HandleMapPopOutPostHandler;
		MapPop.EmailHandler += HandleMapPopEmailHandler;
		MapPop.BookMarkHandler += HandleMapPopBookMarkHandler;
		MapPop.SaveBookMarkHandler += HandleMapPopSaveBookMarkHandler;
		MapPop.OpenAllianceHandler += HandleMapPopOpenAllianceHandler;
		vo = request.Data as MapTerrainVO;
		// If the request data is not a MapTerrainVO, the method leaves the title, drop list and
		// view data unset.
		if (!(vo != null))
		{
			return;
		}
		string title = string.Empty;
		if (!CheckAndHandleCityTitle(vo, ref title))
		{
			// Plain and Bog share the Plain name without a level only while the feature flag is
			// on. With the flag off they fall through to the generic branch, which appends the
			// level.
			if ((vo.type == "Plain" || vo.type == "Bog") && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
			{
				title = PrivetorUtilities.DI18n.T(KeyPrefix() + "Plain.name");
			}
			else if (vo.type == "Reserved")
			{
				// Reserved tiles use the bog key, for example "map.bog.name", and show no level.
				title = PrivetorUtilities.DI18n.T(KeyPrefix() + "Bog".ToLower() + ".name");
			}
			else
			{
				title = PrivetorUtilities.DI18n.T(KeyPrefix() + vo.type.ToLower() + ".name") + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + vo.level + ")";
			}
			// A field boss title replaces any title built for a non-city tile.
			if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
			{
				title = PrivetorUtilities.DI18n.T(FieldBossProxy.Instance.fieldBossVO.result.name);
			}
		}
		(Dialog as PopupDialog).Title = title;
		// AvA tiles skip the drop list setup; every tile still gets troops and view data.
		if (!(vo is AvAMapTerrainVO))
		{
			CurrentDropListItem(vo);
		}
		mixinTroopRecommended(vo);
		ShowMapPop(vo);
		SendNotification("TOGGLE_JOB_VIEW");
	}

	private void CurrentDropListItem(MapTerrainVO vo)
	{
		DialogContentComponent.CurrentDropItem();
		DialogContentComponent.droplistitem.updateShowListitem(vo, MapPop.GetItemPopuBounds());
		DialogContentComponent.droplistitem.GetCurrentColdTime(vo);
	}

	/// <summary>
	/// Loads the alliance data asynchronously, then completes the returned VO from the tile. The
	/// name comes from the tile's alliance info, or is empty when that is missing. The friend flag
	/// is "1" if the id is in the friend list, "0" if it is in the foe list, and null otherwise.
	/// </summary>
	private void HandleMapPopOpenAllianceHandler(object sender, EventArgs e)
	{
		MapPop.TileEventArgs args = e as MapPop.TileEventArgs;
		allianceProxy.LoadAllianceData(args.vo.allianceId, delegate(AllianceVO vo)
		{
			if (args.vo.allianceInfo == null)
			{
				vo.name = string.Empty;
			}
			else
			{
				vo.name = args.vo.allianceInfo.name;
			}
			int key = args.vo.allianceId;
			// The details dialog opens only when post-login data is present; otherwise the
			// callback changes the VO and shows nothing.
			if (ApplicationVO.postLoginData != null && ApplicationVO.postLoginData.result != null)
			{
				if (ApplicationVO.postLoginData.result.alliance_friend_ids.Contains(key))
				{
					vo.friend = "1";
				}
				else if (ApplicationVO.postLoginData.result.alliance_foe_ids.Contains(key))
				{
					vo.friend = "0";
				}
				else
				{
					vo.friend = null;
				}
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters["vo"] = vo;
				AllianceProxy.CurrentJoinAllianceBI = 4;
				dialogProxy.OpenDialog("allianceDetailsInfo", parameters);
			}
		});
	}

	private void ShowMapPop(MapTerrainVO vo)
	{
		// Also called from UpdateCurrentAlliance to redraw the same tile. The custom bookmark is
		// looked up by the tile's coordinates.
		MapPop.SetData(vo, cityProxy.City, playerProxy.PlayerVO, bookMarkProxy.GetCustomizeBookmark(vo.x, vo.y), ButtonState.ATTACK_SPY);
	}

	private void HandleMapPopSaveBookMarkHandler(object sender, ListItem.ItemEventArgs e)
	{
		BookmarksVO.CustomBookmarkVO vo = e.body as BookmarksVO.CustomBookmarkVO;
		// Once the proxy reports the bookmark saved, the view returns to page 0 and the popup
		// closes.
		bookMarkProxy.AddCustomBookmark(vo, delegate
		{
			MapPop.swapPanel.OpenPageAt(0);
			HandleMapPopCloseHandler(this, EventArgs.Empty);
		});
	}

	/// <summary>
	/// Page 1 of the swap panel is the bookmark editor; the back button is shown so the user can
	/// return.
	/// </summary>
	private void HandleMapPopBookMarkHandler(object sender, ListItem.ItemEventArgs e)
	{
		MapPop.btnBackHome.gameObject.SetActive(true);
		MapPop.swapPanel.OpenPageAt(1);
	}

	private void HandleMapPopEmailHandler(object sender, ListItem.ItemEventArgs e)
	{
		MapTerrainVO mapTerrainVO = e.body as MapTerrainVO;
		SendMessageVO sendMessageVO = new SendMessageVO();
		// Only opens the compose dialog when the tile has a player, addressed to that player's
		// name.
		if (mapTerrainVO != null && mapTerrainVO.playerInfo != null)
		{
			sendMessageVO.to = mapTerrainVO.playerInfo.player_name;
			dialogProxy.OpenDialog("composeMessageDialog", sendMessageVO);
		}
	}

	private void HandleMapPopOutPostHandler(object sender, EventArgs e)
	{
	}

	protected virtual string GetChartWarpName()
	{
		return "ChartedWarpDevice";
	}

	protected virtual bool CanWarp()
	{
		return true;
	}

	/// <summary>
	/// CanWarp lets subclasses block relocation. The popup closes before the item dialog for the
	/// warp item named by GetChartWarpName opens.
	/// </summary>
	private void HandleMapPopRelocateHandler(object sender, EventArgs e)
	{
		if (!CanWarp())
		{
			return;
		}
		MapPop.TileEventArgs args = e as MapPop.TileEventArgs;
		HandleMapPopCloseHandler(this, EventArgs.Empty);
		ShopItemVO item = ItemProxy.getInstance().GetShopItemByName(GetChartWarpName(), string.Empty);
		ItemDialogArgs itemDialogArgs = new ItemDialogArgs();
		itemDialogArgs.title = PrivetorUtilities.DI18n.T("dialogs.title.warp");
		itemDialogArgs.okString = PrivetorUtilities.DI18n.T("common.warp");
		// The use and buy-and-use paths send the same target coordinates and current city id. Both
		// call UpdateTerrain only after the proxy reports success.
		itemDialogArgs.useHandler = delegate
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary["x"] = args.vo.x.ToString();
			dictionary["y"] = args.vo.y.ToString();
			dictionary["city_id"] = CityProxy.GetInstance().City.id.ToString();
			playerProxy.UseItem(item.name, dictionary, delegate
			{
				UpdateTerrain(args.vo);
			});
		};
		itemDialogArgs.buyAndUseHandler = delegate
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary["x"] = args.vo.x.ToString();
			dictionary["y"] = args.vo.y.ToString();
			dictionary["city_id"] = CityProxy.GetInstance().City.id.ToString();
			playerProxy.BuyAndUse(item.name, dictionary, "WarpDialog", StoreKitManager.TYPE_QUICK_SHOP, delegate
			{
				UpdateTerrain(args.vo);
			});
		};
		itemDialogArgs.item = item;
		dialogProxy.OpenDialog("singleItemUsage", itemDialogArgs);
	}

	/// <summary>
	/// Sends mapcommand with the new coordinates, moves the locally held city to the tile and
	/// closes the item usage dialog.
	/// </summary>
	protected virtual void UpdateTerrain(MapTerrainVO terrain)
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		dictionary.Add("x", terrain.x);
		dictionary.Add("y", terrain.y);
		SendNotification("mapcommand", dictionary);
		CityProxy.GetInstance().City.x = terrain.x;
		CityProxy.GetInstance().City.y = terrain.y;
		dialogProxy.CloseDialogByID("singleItemUsage");
	}

	protected virtual void DoAbandon(MapPop.TileEventArgs args)
	{
		cityProxy.AbandonTerrain(args.vo, delegate
		{
			SendNotification("abandon_wild", args.vo);
		});
	}

	/// <summary>
	/// The popup closes at once, but abandonment happens only if the user confirms. DoAbandon then
	/// sends abandon_wild after the proxy completes.
	/// </summary>
	private void HandleMapPopAbondanHandler(object sender, EventArgs e)
	{
		MapPop.TileEventArgs args = e as MapPop.TileEventArgs;
		ConfirmationVO body = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.abondan.desc"), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.abandon"), delegate
		{
			DoAbandon(args);
		}, null);
		SendNotification("showConfirmation", body);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	/// <summary>
	/// Overridable so subclasses can change what viewing does; the default sends citycommand and
	/// closes the popup.
	/// </summary>
	protected virtual void DoView(EventArgs e)
	{
		SendNotification("citycommand");
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	private void HandleMapPopViewHandler(object sender, EventArgs e)
	{
		DoView(e);
	}

	private void HandleMapPopSupplyHandler(object sender, EventArgs e)
	{
		MapPop.TileEventArgs tileEventArgs = e as MapPop.TileEventArgs;
		// The transport dialog gets a member VO carrying only the tile coordinates as the
		// destination.
		AllianceMemberVO allianceMemberVO = new AllianceMemberVO();
		allianceMemberVO.x = tileEventArgs.vo.x;
		allianceMemberVO.y = tileEventArgs.vo.y;
		SendNotification("openTransportDialog", allianceMemberVO);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	/// <summary>
	/// Reinforce, spy and attack go through virtual onHandle methods, so subclasses can redirect
	/// them. Each default sends the tile in a named notification and closes the popup.
	/// </summary>
	private void HandleMapPopReinForceHandler(object sender, EventArgs e)
	{
		onHandleReinforceOperation(e);
	}

	private void HandleMapPopSpyHandler(object sender, EventArgs e)
	{
		onHandleSpyOperation(e);
	}

	private void HandleMapPopAttackHandler(object sender, EventArgs e)
	{
		onHandleAttackOperation(e);
	}

	protected virtual void onHandleSpyOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEventArgs = e as MapPop.TileEventArgs;
		SendNotification("openSpyDialog", tileEventArgs.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	protected virtual void onHandleAttackOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEventArgs = e as MapPop.TileEventArgs;
		SendNotification("openAttackDialog", tileEventArgs.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	protected virtual void onHandleReinforceOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEventArgs = e as MapPop.TileEventArgs;
		SendNotification("openReinforceDialog", tileEventArgs.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	public virtual void HandleMapPopCloseHandler(object sender, EventArgs e)
	{
		dialogProxy.CloseDialogByID("mapPopDialog");
	}

	public MapPop MapPop
	{
		get
		{
			return base.DialogContentComponent;
		}
	}

	/// <summary>
	/// Adds two notifications to the base interests; HandleDialogNotification acts on them.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("update_diplymatic");
		list.Add("show_fieldboss");
		return list;
	}

	public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "update_diplymatic":
			if (MapPop != null)
			{
				// The body must be a dictionary with both "id" and "status" keys.
				Dictionary<string, int> dictionary = notification.Body as Dictionary<string, int>;
				UpdateCurrentAlliance(dictionary["id"], dictionary["status"]);
			}
			break;
		case "show_fieldboss":
			// Closes the popup when the view's field boss info reports a true status.
			if (MapPop != null && MapPop.fieldBossInfoVO != null && MapPop.fieldBossInfoVO.status)
			{
				dialogProxy.CloseDialogByID("mapPopDialog");
			}
			break;
		}
	}

	/// <summary>
	/// Status 0 adds the alliance as a friend, 1 as neutral and 2 as an enemy, but only when it is
	/// the current tile's alliance. Other values change nothing, and the view is redrawn either
	/// way. Example: if the tile belongs to alliance 42 and the body is {id 42, status 2}, it is
	/// added as an enemy and then redrawn.
	/// </summary>
	private void UpdateCurrentAlliance(int allianceId, int status)
	{
		if (vo == null)
		{
			return;
		}
		if (vo.HasAlliance && vo.allianceId == allianceId)
		{
			switch (status)
			{
			case 0:
				ApplicationVO.postLoginData.AddFriendAlliance(allianceId);
				break;
			case 1:
				ApplicationVO.postLoginData.AddNeutralAlliance(allianceId);
				break;
			case 2:
				ApplicationVO.postLoginData.AddEnemyAlliance(allianceId);
				break;
			}
		}
		ShowMapPop(vo);
	}
}
