/*
 * Mediator for the item list dialog that hands the opening request's data, as a list of
 * offer-event items, to the dialog's Init; it listens for no notifications of its own.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;

public class ItemListMediator : DialogMediator<ItemListDialog>
{
    public new const string NAME = "itemlistdialog";

    public ItemListMediator()
        : base("itemlistdialog", "item_list_dialog")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The as cast yields null if Data holds any other type.
        var items = request.Data as List<OfferEventItemVO>;
        DialogContentComponent.Init(items);
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        var name = notification.Name;
        switch (name)
        {
        }
    }

}
