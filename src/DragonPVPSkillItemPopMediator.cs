/*
 * Mediator that opens the dragon_pvp_skill_pop dialog with a DragonPVPSkillItemPop and keeps it
 * current. The request data given at creation becomes the popup's Data. After that, the change
 * notification replaces that Data and runs the full setter again, while the update notification
 * only re-renders with the slot and texts the popup already holds.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class DragonPVPSkillItemPopMediator : DialogMediator<DragonPVPSkillItemPop>
{
    public new const string NAME = "DragonPVPSkillItemPop";
    public DialogsProxy dialogProxy ;


    public DragonPVPSkillItemPopMediator()
        : base(NAME, "dragon_pvp_skill_pop")
    {

    }
    public override IList<string> ListNotificationInterests()
    {
        IList<string> retVal = base.ListNotificationInterests();
        // Both names are added to the base list, so the base class's own notifications are still
        // handled.
        retVal.Add("dragonpvpskillupgradeinfochange");
        retVal.Add("dragonpvpskillupgradeinfoupdate");
        return retVal;
    }
    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragonpvpskillupgradeinfochange":
                if (DialogContentComponent != null)
                {
                    DialogContentComponent.Data = notification.Body;
                }
                break;

            case "dragonpvpskillupgradeinfoupdate":
                DialogContentComponent.RefreshData();
                break;
          
        }
    }
    public override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        DialogContentComponent.Data = request.Data;
    }
}
