/*
 * Opens the offer event dialog with the record held by the "offerevent" proxy. It wires the claim
 * and shop callbacks before SetData so that the rows receive the handler. A claim press with -1
 * requests the payment list filtered by the ruby package, 0 calls the proxy's Claim, and other
 * values do nothing. Notifications refresh the rows and daily text, tick the countdown, close the
 * dialog when the event ends, and clear today_joined on a new day.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class OfferEventMediator : DialogMediator<OfferEventDialog>
{
    public new const string NAME = "offereventmediator";

    OfferEventProxy eventProxy;
    int rubyPackage;

    public OfferEventMediator()
        : base("offereventmediator", "offer_event_dialog")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        eventProxy = ApplicationFacade.Instance.RetrieveProxy("offerevent") as OfferEventProxy;
        rubyPackage = eventProxy.EventVO.ruby_package;
        EventDialog.OnClickClaim = OnClickClaim;
        EventDialog.OnOpenRubyShop = OnOpenRubyShop;
        EventDialog.SetData(eventProxy.EventVO);
    }

    void OnClickClaim(int index, int claim)
    {
        if (claim == -1)
        {
            OnOpenRubyShop();
        }
        else if (claim == 0)
        {
            eventProxy.Claim(index);
        }
    }

    void OnOpenRubyShop()
    {
        SendNotification("requestPaymentListFilter", rubyPackage);
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        list.Add("offer_event_update");
        list.Add("heartBeatCmd");
        list.Add("offer_event_end");
        list.Add("nextDayComeCmd");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        var name = notification.Name;
        switch (name)
        {
            case "offer_event_update":
                EventDialog.UpdateRow();
                EventDialog.UpdateDailyStateDesc();
                break;
            case "heartBeatCmd":
                EventDialog.UpdateRemainTime();
                break;
            case "offer_event_end":
                DialogsProxy.CloseDialogByID("offer_event_dialog");
                break;
            case "nextDayComeCmd":
                // Guards against the notification arriving while eventProxy is still unset, before
                // the dialog has been created.
                if (eventProxy != null && eventProxy.EventVO != null)
                {
                    // Only the local flag is cleared; all_joined still takes precedence in the
                    // status text.
                    eventProxy.EventVO.today_joined = false;
                    EventDialog.UpdateDailyStateDesc();
                }
                break;
        }
    }

    private OfferEventDialog EventDialog
    {
        get { return DialogContentComponent; }
    }
}
