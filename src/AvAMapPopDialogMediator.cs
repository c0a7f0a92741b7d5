/*
 * Specializes the shared map tile popup for the AvA map. It refuses warps while the player has AvA
 * marches out. Camp tiles are titled with the camp owner's name. A finished charted warp moves the
 * local player record before the proxy is told. Spy, attack, reinforce, abandon and view actions
 * become notifications instead of direct requests. The base class calls these overrides, and the
 * "AvA_Tile" ID given to it is the same one used to close the popup.
 */
using System;
using PrivetorUtilities;

public class AvAMapPopDialogMediator : MapPopDialogMediator
{
	public new const string NAME = "avaMapPopDialogMediator";

	public AvAMapPopDialogMediator() : base(NAME, "AvA_Tile")
	{
	}

	#region Override methods

	/// <summary>
	/// Shows a one-button warning and returns false while the march list holds at least one entry.
	/// A null list counts as no marches.
	/// </summary>
	override protected bool CanWarp()
	{
		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

		if (proxy.BattleDelegate.AvAMarches != null && proxy.BattleDelegate.AvAMarches.Count > 0)
		{
			ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(
				DI18n.T("activerecord.errors.models.city.attributes.base.currently-marching"),
				DI18n.T("common.warning"),
				false,
				ConfirmationVO.CONFIRM_BIT,
				DI18n.T("common.confirm")));

			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns true only for "Camp" tiles, telling the caller the title was set here. If no camp is
	/// found at the tile's coordinates, the title becomes empty. For any other type it returns
	/// false and leaves the title untouched.
	/// </summary>
	override protected bool CheckAndHandleCityTitle(MapTerrainVO vo, ref string title)
	{
		if (vo.type == "Camp")
		{
			AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

			AvABattleDelegate.Player camp = proxy.BattleDelegate.TilesTiles.GetCamp(vo.x, vo.y);
			title = camp != null ? camp.name : string.Empty;
			return true;
		}

		return false;
	}

	override protected string KeyPrefix()
	{
		return "ava.map.";
	}

	override protected string GetChartWarpName()
	{
		return "AvaChartedWarpDevice";
	}

	override protected void UpdateTerrain(MapTerrainVO terrain)
	{
		// The player's coordinates are written before OnChartedWarpComplete, so the proxy already
		// sees the destination tile.
		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		AvABattleDelegate.Player playerPlayer = proxy.BattleDelegate.PlayerPlayer;
		playerPlayer.x = terrain.x;
		playerPlayer.y = terrain.y;

		proxy.OnChartedWarpComplete(playerPlayer);

		dialogProxy.CloseDialogByID("singleItemUsage");
	}

	public override void HandleMapPopCloseHandler(object sender, EventArgs e)
	{
		dialogProxy.CloseDialogByID("AvA_Tile");
	}

	override protected void mixinTroopRecommended(MapTerrainVO vo)
	{
		// remove recommonded for ava
	}

	/// <summary>
	/// The spy, attack and reinforce handlers all work the same way. Each casts the event to
	/// TileEventArgs, forwards the tile VO in a notification, then closes the AvA tile popup.
	/// </summary>
	override protected void onHandleSpyOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEvent = e as MapPop.TileEventArgs;
		SendNotification("openAvASpyDialog", tileEvent.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	override protected void onHandleAttackOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEvent = e as MapPop.TileEventArgs;
		SendNotification("openAvAAttackDialog", tileEvent.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	override protected void onHandleReinforceOperation(EventArgs e)
	{
		MapPop.TileEventArgs tileEvent = e as MapPop.TileEventArgs;
		SendNotification("openAvAReinforceDialog", tileEvent.vo);
		HandleMapPopCloseHandler(this, EventArgs.Empty);
	}

	/// <summary>
	/// Only sends the notification and leaves the popup open. AvAMeditor turns it into a
	/// BattleDelegate.Abandon call with the tile's coordinates.
	/// </summary>
	override protected void DoAbandon(MapPop.TileEventArgs args)
	{
		SendNotification("ava_abandon_wild", args.vo);
	}

	override protected void DoView(EventArgs e)
	{
		MapPop.TileEventArgs tileEvent = e as MapPop.TileEventArgs;
		SendNotification("ava_view_wild", tileEvent.vo);
	}

	#endregion
}
