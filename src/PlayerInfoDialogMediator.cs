/*
 * Shows the player's profile dialog and keeps it current. On creation it caches the city proxy and
 * content component and binds a dictionary of player, city, might and account values built by
 * GetDetailData. It also sets the level-up chest animation and hooks the help button to open the
 * PVP info panel. Resource, item, player and name notifications rebuild and rebind the whole
 * dictionary, login notifications refresh the login status, and haveLevelUpChest reapplies the
 * chest animation. UpdateMapCity packs the city position and names into a MapTerrainVO for the
 * update_terrain_data notification.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class PlayerInfoDialogMediator : DialogMediator<PlayerInfoDialog>
{
	public const string NAME = "playerInfoDialog";
	/// <summary>
	/// Assigned in OnDialogCreated only when Dialog exists. The notification handler relies on the
	/// same Dialog check before using it.
	/// </summary>
	private PlayerInfoDialog playerInfoDialog;
	/// <summary>
	/// Reads the singleton on every access, so each rebuild sees the current PlayerVO.
	/// </summary>
	private PlayerVO playerVO{
		get { return PlayerProxy.Instance.PlayerVO;}
	}
	private CityProxy cityProxy;

	public PlayerInfoDialogMediator() :
		base(NAME, "playerInfo")
    {
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
	{
		base.OnDialogCreated(dialogRequest);

		// When Dialog is null, nothing is cached or bound, and no help handler is attached.
		if (Dialog != null)
		{
			cityProxy = CityProxy.GetInstance();
			playerInfoDialog = DialogContentComponent;
			playerInfoDialog.BindDetailData(GetDetailData());

            SetLevelUpChestAnimation();

            playerInfoDialog.playerInfoDetail.pvoInfoBtn.OnHelpHandler += HandleOnHelpHandler;
		}
	}

    private void HandleOnHelpHandler(object sender, EventArgs e)
    {
        Debuger.Log("HandleOnHelpHandler");
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("PVPInfoPanel", "PVPInfoPanel", false, null, false, false);
    }

	private void UpdateMapCity()
	{
		MapTerrainVO mapTerrainVO = new MapTerrainVO();
		mapTerrainVO.x = cityProxy.City.x;
		mapTerrainVO.y = cityProxy.City.y;
		mapTerrainVO.playerName = PlayerProxy.Instance.PlayerVO.name;
		mapTerrainVO.cityName = cityProxy.City.name;
		this.SendNotification("update_terrain_data", mapTerrainVO);
	}

	private Dictionary<string, object> GetDetailData()
	{
		//-----------Player game data ---------------
		Dictionary<string, object> detailData = new Dictionary<string, object>();		
		detailData.Add("player_name", playerVO.name);
		detailData.Add("player_level",playerVO.level.ToString());		
		detailData.Add("player_title",playerVO.PlayerTitle);
		
		// ----------City ----------------
		detailData.Add("city_name",cityProxy.City.name);
		detailData.Add("city_id", cityProxy.City.id.ToString());
		detailData.Add("city_x",cityProxy.City.x);
		detailData.Add("city_y",cityProxy.City.y);
		
		// ----------- Player  level ----------
		detailData.Add("exp",playerVO.exp );
		// ---------------------
		detailData.Add("might",playerVO.might );
		// need_might is read for the next level, capped at the level_for_mights count; at player
		// level 4 it reads entry 5.
		int nextLevel = Math.Min(ManifestProxy.manifestVO.level_for_mights.Count, playerVO.level+1);
		detailData.Add("need_might",ManifestProxy.manifestVO.level_for_mights[nextLevel]);

		// ---------------------
		detailData.Add("rename_item_price",ItemProxy.getInstance().GetShopItemByName("GeneralRename", string.Empty, false).price.ToString() );
        detailData.Add("glory", playerVO.glory);
		// ---------------------
		detailData.Add("user_id",ApplicationVO.sessionId);
		detailData.Add("realm_id",playerVO.realm_id);
		return detailData;
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("RESOURCE_RATE_CHANGED");
		list.Add("RESOURCE_CHANGED");
        list.Add("ITEM_UPDATED");
		list.Add("PLAYER_UPDATED");
		//update player city name
		list.Add("CITY_NAME_CHANGED");
		list.Add("PLAYER_NAME_CHANGED");
		list.Add("login_gamecenter_success");
        list.Add("login_gamecenter_fail");
        list.Add("haveLevelUpChest");
		return list;
	}

	/// <summary>
	/// Each of the six data notifications rebuilds the entire detail dictionary rather than
	/// patching one field.
	/// </summary>
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
			case "RESOURCE_RATE_CHANGED":
		    case "RESOURCE_CHANGED":		
            case "ITEM_UPDATED":
		    case "CITY_NAME_CHANGED":		
		    case "PLAYER_NAME_CHANGED":		
            case "PLAYER_UPDATED":
				if (Dialog != null)
				{
					playerInfoDialog.BindDetailData(GetDetailData());
				}
				break;
			// A successful or failed login both trigger the same status refresh.
			case "login_gamecenter_success":
				if (Dialog != null && DialogContentComponent != null)
				{
					playerInfoDialog.playerInfoDetail.UpdateGameCenterStatus();
				}
				break;
			case "login_gamecenter_fail":
				if (Dialog != null && DialogContentComponent != null)
				{
					playerInfoDialog.playerInfoDetail.UpdateGameCenterStatus();
				}
				break;
            case "haveLevelUpChest":
                if (DialogContentComponent != null)
                {
                    SetLevelUpChestAnimation();
                }
                break;
        }
    }

    private void SetLevelUpChestAnimation()
    {
        // Both chest flags come straight from PlayerVO, so the icon shows the state as of the last
        // player update.
        DialogContentComponent.playerInfoDetail.SetChestIconAnimation(playerVO.has_completed_chest, playerVO.claimed_all_chest);
    }
}
