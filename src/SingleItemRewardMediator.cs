/*
 * Shows a one-item reward dialog under either of two dialog IDs and reports the claim and the
 * dialog's closing back to the caller. The caller fills a SingleItemRewardArgs and passes it as
 * the opening request's data. OnDialogCreated copies the title to the dialog, hands the whole args
 * to the content component, and keeps the item and both callbacks. When the content component
 * raises OnClaim, HandleClaim closes whichever variant is open and then passes the stored item to
 * the claim callback. Closing the dialog invokes the close callback.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class SingleItemRewardArgs
{
	public string title;

	public ItemManifestVO item;

	/// <summary>
	/// Passed to the content component with the rest of the args; this mediator never reads it.
	/// </summary>
	public int num;

	public Action<ItemManifestVO> claimHandler;

	public Action closeHandler;
}

public class SingleItemRewardMediator : DialogMediator<SingleItemReward>
{
	public new const string NAME = "DragonQuestRewardMediator";

	private ItemManifestVO item;

	public Action<ItemManifestVO> OnClaim;

	public Action onCloseHandler;

    /// <summary>
    /// Both dialog IDs are served by this one mediator, so HandleClaim checks and closes each.
    /// </summary>
    public SingleItemRewardMediator() : base("DragonQuestRewardMediator", new List<string>{"single_item_reward_dialog_with_chest_anim", "single_item_reward_dialog"})
	{
	}

    public override IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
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

        DialogContentComponent.lblClaim.text = PrivetorUtilities.DI18n.T("common.claim-reward");

        // request.Data must be a SingleItemRewardArgs; the as-cast gives null otherwise and the
        // next line throws.
        SingleItemRewardArgs tdata = request.Data as SingleItemRewardArgs;
        Dialog.Title = tdata.title;

        DialogContentComponent.UpdateState(tdata);
        onCloseHandler = tdata.closeHandler;

        OnClaim = tdata.claimHandler;
        item = tdata.item;
        DialogContentComponent.OnClaim += HandleClaim;
    }

    protected override void OnDialogClosed(DialogVO dialogVO)
    {
        if (onCloseHandler != null)
        {
            onCloseHandler();
        }
    }

    private void HandleClaim(object sender, EventArgs e)
    {
        DialogsProxy proxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        if (proxy.IsDialogOpened("single_item_reward_dialog_with_chest_anim"))
        {
            proxy.CloseDialogByID("single_item_reward_dialog_with_chest_anim");
        }
        if (proxy.IsDialogOpened("single_item_reward_dialog"))
        {
            proxy.CloseDialogByID("single_item_reward_dialog");
        }
        if (OnClaim != null)
        {
            OnClaim(item);
        }
    }
}
