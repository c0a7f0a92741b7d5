/*
 * Drives the fortress building dialog. On creation it fills the conquests panel from the player's
 * data, hooks the abandon and go-to-position handlers, and sets the title to the building's
 * localized name and level. City updates, resource rate changes and completed jobs re-read the
 * Fortress building to retitle the dialog and send UPDATE_FORTRESS. When the content component is
 * null they only send UPDATE_FORTRESS. A successful abandon rebuilds the conquests panel.
 */
#region

using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

#endregion

public class FortressDialogMediator : DialogMediator<FortressDialog>
{
    #region constants & readonlys

    public new const string NAME = "buildingFortressDLG";

    #endregion

    #region methods

    public FortressDialogMediator()
        : base(FortressDialogMediator.NAME, "fortressDlg")
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
        // Cached here so that GoPositionHandler can close all dialogs.
        this.dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        DialogContentComponent.ConquestsPanel.CreateContent(PlayerProxy.Instance.PlayerVO);
        DialogContentComponent.ConquestsPanel.abandonHandler += this.AbandonHandler;
        DialogContentComponent.ConquestsPanel.goPositionHandler += this.GoPositionHandler;
        // The request data must be a BuildingVO, or the cast throws InvalidCastException.
        BuildingVO vo = (BuildingVO)request.Data;
        // Example: level 3 gives the localized building name followed by " (", the localized level
        // abbreviation, "3" and ")".
        this.Dialog.Title = DI18n.T("buildings." + vo.type + ".name") + " (" + DI18n.T("common.level-abbreviation") +
                                  vo.level +
                                  ")";
    }

    #endregion

    #region properties

    private CityProxy city_proxy
    {
        get { return CityProxy.GetInstance(); }
    }

    #endregion

    #region notifications

    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        interests.Add(NotificationConstants.RESOURCE_RATE_CHANGED);
        interests.Add(NotificationConstants.ABANDON_TERRAIN_SUCCESS);
        interests.Add(NotificationConstants.CITY_UPDATED);
        interests.Add(NotificationConstants.JOB_COMPLETED);
        return interests;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case NotificationConstants.CITY_UPDATED:
            case NotificationConstants.RESOURCE_RATE_CHANGED:
                if (this.DialogContentComponent != null)
                {
                    this.UpdateFortress();
                }
                else
                {
                    this.SendNotification(NotificationConstants.UPDATE_FORTRESS);
                }
                break;
            case NotificationConstants.ABANDON_TERRAIN_SUCCESS:
                if (this.DialogContentComponent != null)
                {
                    DialogContentComponent.ConquestsPanel.CreateContent(PlayerProxy.Instance.PlayerVO);
                }
                break;
            case NotificationConstants.JOB_COMPLETED:
                if (this.DialogContentComponent != null)
                {
                    this.UpdateFortress();
                }
                else
                {
                    this.SendNotification(NotificationConstants.UPDATE_FORTRESS);
                }
                break;
        }
    }

    /// <summary>
    /// Takes the title from the city's current Fortress building rather than from the request that
    /// opened the dialog, so it shows the level after an upgrade.
    /// </summary>
    private void UpdateFortress()
    {
        BuildingVO fortress = null;
        fortress = CityProxy.GetInstance().City.GetBuildingByType("Fortress");

        this.Dialog.Title = DI18n.T("buildings." + fortress.type + ".name") + " (" + DI18n.T("common.level-abbreviation") +
                                  fortress.level +
                                  ")";
        this.SendNotification(NotificationConstants.UPDATE_FORTRESS);
    }

    private void AbandonHandler(System.Object sender, ListItem.ItemEventArgs e)
    {
        // ABANDON_WILD is sent only when AbandonTerrain calls back, and it carries the same
        // terrain object.
        CityProxy.GetInstance().AbandonTerrain(e.body as MapTerrainVO, delegate ()
        {
            SendNotification(NotificationConstants.ABANDON_WILD, e.body as MapTerrainVO);
        });
    }

    private void GoPositionHandler(System.Object sender, ListItem.ItemEventArgs e)
    {
        // Dialogs are closed before MAP_COMMAND is sent, with the terrain's coordinates under the
        // keys "x" and "y".
        dialogProxy.CloseAllDialogs();
        MapTerrainVO mapTerrain = e.body as MapTerrainVO;
        Dictionary<string, int> info = new Dictionary<string, int>();
        info.Add("x", mapTerrain.x);
        info.Add("y", mapTerrain.y);
        this.SendNotification(NotificationConstants.MAP_COMMAND, info);
    }
    #endregion

    #region privates

    private DialogsProxy dialogProxy;

    #endregion
}
