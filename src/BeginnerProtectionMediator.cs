/*
 * Runs the beginner-protection dialog. When the dialog is created, it gets the dialogs and
 * beginner-protection proxies, hooks up the dialog's later and purchase events, and shows the
 * price and state from the proxy. Purchase goes to the proxy, and the dialog closes on "later" or
 * when the payment-success notification arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeginnerProtectionMediator : DialogMediator<BeginnerProtectionDialog> {
    public new const string NAME = "beginnerProtectionDialog";
    private DialogsProxy dialogsProxy;
    private BeginnerProtectionProxy feProxy;
    public BeginnerProtectionMediator()
        : base(BeginnerProtectionMediator.NAME, "beginner_protection_dialog") {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // The handlers below use these fields, so they only work after OnDialogCreated has run.
        dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        feProxy = Facade.RetrieveProxy("beginnerproxy") as BeginnerProtectionProxy;

        DialogContentComponent.OnLaterHandler += HandleOnLaterHandler;
        DialogContentComponent.OnPurchaseHandler += HandleOnPurchaseHandler;

        DialogContentComponent.SetPrice(feProxy.Price);

        DialogContentComponent.SetPromot(feProxy.state);

        // This runs once per dialog creation, and only when the player flag is set.
        if (PlayerProxy.Instance.PlayerVO.be_attacked_after_beginner_protection)
        {
            PlayerProxy.Instance.ClearBeginnerProtectionExtension();
        }
    }

    void HandleOnPurchaseHandler(object sender, System.EventArgs e)
    {
        // This only starts the purchase; the dialog stays open until the success notification
        // closes it.
        feProxy.Purchase();
    }



    void HandleOnLaterHandler(object sender, System.EventArgs e)
    {
        dialogsProxy.CloseDialogByID("beginner_protection_dialog");
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        // Without registering this name, HandleDialogNotification would never see the
        // payment-success case.
        list.Add("beginner_protection_payment_sucess");
        return list;
    }
    public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
    { base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "beginner_protection_payment_sucess":
                dialogsProxy.CloseDialogByID("beginner_protection_dialog");
                break;

            default:
                break;

        }


    }
}
