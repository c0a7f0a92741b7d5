/*
 * Opens the sanctuary speed-up dialog for one job and keeps it current. OnDialogCreated takes the
 * job from the request, subscribes to the dialog's events and fills it; the heartbeat notification
 * then refreshes the bar without animation, but only when no highlight tween is running. Buying or
 * using an item goes to RustProxy, and its callback refreshes the dialog with the highlight
 * animation.
 */
using System;
using PureMVC.Interfaces;


using System.Collections.Generic;
using job;

public class SanctuarySpeedMediator : DialogMediator<SanctuarySpeedDialog>
{
    public const string NAME = "SanctuarySpeedUp";

    private job.Job currentJobVo;
    public job.Job CurrentJobVo
    {
        get { return currentJobVo; }
        set { currentJobVo = value; }
    }
    
    
    public SanctuarySpeedMediator()
        : base(NAME, "sanctuary_speedup_dialog")
    {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The request's Data must be a job.Job; the cast throws for any other type.
        CurrentJobVo = (job.Job)request.Data;
        this.DialogContentComponent.BuyAndUseItemHandler += HandleBuyAndUseItem;
        this.DialogContentComponent.UseItemHandler += HandleUseItem;
        // The handlers are attached before the first refresh, since RefreshJob can raise
        // CloseDialogHandler at once when the bar is already full.
        this.DialogContentComponent.CloseDialogHandler += CloseDialog;
        UpdateSanctuarySpeedData();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("heartBeatCmd");
        return notifications;
    }

    void UpdateSanctuarySpeedData(bool ishighLight = false)
    {
        this.DialogContentComponent.UpdateSpeedJobData();
        this.DialogContentComponent.RefreshJob(CurrentJobVo, ishighLight);
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "heartBeatCmd":
                // Skipping while a tween runs keeps the heartbeat from overwriting the animated
                // bar.
                if (currentJobVo != null && DialogContentComponent != null && IsTweenComplete())
                {
                    this.DialogContentComponent.RefreshJob(CurrentJobVo, false);
                }
                break;
            default:
                break;
        }
    }

    private bool IsTweenComplete()
    {
        return DialogContentComponent != null && DialogContentComponent.isTweenComplete;
    }

    private void HandleBuyAndUseItem(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs arg = e as ListItem.ItemEventArgs;
        ShopItemVO item = arg.body as ShopItemVO;

        // Too few rubies for the sale price opens the payment list instead of buying.
        if (PlayerProxy.Instance.PlayerVO.rubies < item.sale_price)
        {
            ApplicationFacade.Instance.SendNotification("requestPaymentList", StoreKitManager.TYPE_CHROME);
        }
        else
        {
            RustProxy.Instance.BuyAndSpeedupJob(currentJobVo.id, item.name, item.sale_price, (obj) => { UpdateSanctuarySpeedData(true); });
        }
    }

    private void HandleUseItem(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs arg = e as ListItem.ItemEventArgs;
        ShopItemVO item = arg.body as ShopItemVO;
        RustProxy.Instance.SpeedupJob(currentJobVo.id, item.name, (obj) => { UpdateSanctuarySpeedData(true); });
    }

    private void CloseDialog(object sender = null, EventArgs args = null)
    {
        // Closes by the same dialog id passed to the base constructor.
        this.DialogsProxy.CloseDialogByID("sanctuary_speedup_dialog");
    }
}
