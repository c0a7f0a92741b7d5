/*
 * Runs the world-boss march dialog on top of the common march mediator. It uses the world-boss
 * troop-saving proxy and adds two notifications: one opens the dialog in attack mode, and the
 * other closes it when the boss state becomes "over". doMarch takes the general, units and dragon
 * from the selected saved troop or from the dialog's lists. It then updates the last-used troops,
 * sends the attack through WorldBossProxy and closes the dialog.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections;
using comm;
using static March;
using PrivetorUtilities;

public class WorldBossMarchMediator : MarchMediator
{
    /// <summary>
    /// new hides the base class's NAME.
    /// </summary>
    new public const string NAME = "worldBossMarchMediator";

    public WorldBossMarchMediator() : base (NAME, "worldbossMarchDialog")
    {
    }
    protected override TroopSavingProxy TroopSavingProxyFactoryMethod()
    {
        // The as cast gives null if the proxy under that name is another type.
        return Facade.RetrieveProxy("WorldBossTroopSavingProxy") as WorldBossTroopSavingProxy;
    }

    public override IList<string> ListNotificationInterests()
    {
        // The base call fills baseInterests, and the two names are then added to that list.
        base.ListNotificationInterests();
        IList<string> baseInterests = base.baseInterests;
        baseInterests.Add("openWorldBossAttackDailog");
        baseInterests.Add("world_boss_statechanged");//activity cookie&world_boss:not start,started,over
        return baseInterests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "openWorldBossAttackDailog":
                // Campaign and request are cleared and attack is selected, so the dialog opens
                // fresh. The body is passed on as it is.
                this.campaign = null;
                this.requestVO = null;
                SelectMarchTypeContent.selected = MarchType.ATTACK;
                this.dialogProxy.OpenDialog("worldbossMarchDialog", notification.Body, false);
                break;
            case "world_boss_statechanged":
                if (notification.Body != null)
                {
                    string value = notification.Body as string;
                    // Only "over" closes the dialog. A body that is not a string reads as null and
                    // is ignored.
                    if (value == "over")
                    {
                        this.dialogProxy.CloseDialogByID("worldbossMarchDialog");
                    }
                }
                break;
        }
    }
    protected override void doMarch(object sender, EventArgs e)
    {
        int generalId = 0;
        Dictionary<string, int> troopUnits;
        // With a custom troop, the general and units come from the selected saved troop. Otherwise
        // they come from the dialog lists, and the general is 0 if none is chosen.
        if (DialogContentComponent.UsingCustomTroop)
        {
            generalId = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].general;
            troopUnits = tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].units;
        }
        else
        {
            if (null != DialogContentComponent.selectGeneralList.General)
            {
                generalId = DialogContentComponent.selectGeneralList.General.id;
            }
            troopUnits = DialogContentComponent.selectTroopsList.Troops;
        }
        
        if (DialogContentComponent.UsingCustomTroop)
        {
            cityDragon = cityProxy.City.GetDragonByType(tsProxy.Troops[tsProxy.CurrentSelectedTroopIndex].dragon);
        }
        else
        {
             cityDragon = DialogContentComponent.selectDragonList.CityDragon;
        }
        // Last-used troops change only when the button reads the localized attack text and troop
        // saving is shown. The toggle being off clears them.
        if (DialogContentComponent.marchButton.transform.Find("Label").GetComponent<UILabel>().text == DI18n.T("common." + MarchType.ATTACK) && DialogContentComponent.selectTroopsList.troopSavingVisible)
        {
            if (DialogContentComponent.selectTroopsList.SaveTroopToggled)
            {
                tsProxy.TroopsUsedLastTime = DialogContentComponent.selectTroopsList.Troops;
            }
            else
            {
                tsProxy.TroopsUsedLastTime = null;
            }
        }
        // A dragon id of 0 is sent when no dragon is chosen.
        WorldBossProxy.Instance.RustAttack(troopUnits, generalId, cityDragon != null ? DragonConstants.DRAGON_IDS[cityDragon.type] : 0);
        dialogProxy.CloseCurrentDialog();
    }
    
}
