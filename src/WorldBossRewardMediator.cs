/*
 * Opens "WorldBossRewardDialog" under the mediator name "worldbossreward". Once the dialog is
 * created, the request's data, cast to WorldBossVO.Reward, is passed to the panel's UpdateContent.
 * Notification handling is left entirely to the base mediator.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;

public class WorldBossRewardMediator : DialogMediator<WorldBossRewardPanel>
{
    public new const string NAME = "worldbossreward";

    public WorldBossRewardMediator () : base(NAME, "WorldBossRewardDialog")
    {

    }

    protected override void OnDialogCreated (DialogOpeningRequestVO request)
    {
        base.OnDialogCreated (request);
        WorldBossVO.Reward rewards = request.Data as WorldBossVO.Reward;
        DialogContentComponent.UpdateContent (rewards);
    }

    public override IList<string> ListNotificationInterests ()
    {
        return base.ListNotificationInterests ();
    }
    
    public override void HandleNotification (INotification notification)
    {
        base.HandleNotification (notification);
    }
}
