/*
 * Shows a reward-claim dialog. When the dialog is created, the request data, read as
 * ClaimRewardArgs, goes to the content component, and the mediator subscribes to the component's
 * OnClaim event. A claim closes the current dialog through the "dialogs" proxy.
 */
using PureMVC.Interfaces;
using System;
using System.Collections.Generic;

public class ClaimRewardArgs {
	public string title;
	public string icon;
	public long num;
}

public class ClaimRewardMediator : DialogMediator<ClaimReward>
{
    public new const string NAME = "ClaimRewardMediator";

    public ClaimRewardMediator()
        : base(NAME, "CLAIM_REWARD_DIALOG")
    {

    }


    public override IList<string> ListNotificationInterests()
    {
        IList<String> notificationList = base.ListNotificationInterests();
        return notificationList;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The `as` cast gives null when the request data is of any other type, and that null is
        // passed on as it is.
        ClaimRewardArgs args =  request.Data as ClaimRewardArgs;
        DialogContentComponent.UpdateState(args);
        DialogContentComponent.OnClaim += HandleClaim;
    }

    protected override void OnDialogClosed(DialogVO dialogVO)
    {
    }

    private void HandleClaim(object sender, EventArgs e)
    {
        // The proxy is fetched by name at each claim, not cached.
        DialogsProxy dialogsProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
        dialogsProxy.CloseCurrentDialog();
    }
}
