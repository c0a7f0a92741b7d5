/*
 * Opens the soul buff popup, hands the int from the opening request to the panel, and closes the
 * popup when the panel reports an OK click.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
public class SoulBuffPopuMediator : DialogMediator<SoulBuffPopuPanel>
{
    public new const string NAME = "soulbuffpopumediator";

    public SoulBuffPopuMediator() : base("soulbuffpopumediator", "soul_buff_popu")
	{
	}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // Unboxing cast: request.Data must be a boxed int or this throws; the panel takes it as
        // the minimum soul level.
        var tdata = (int)request.Data;

        DialogContentComponent.onClickOkBtn = OnClickOk;
        DialogContentComponent.SetData(tdata);
    }

    public override IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

    void OnClickOk()
    {
        DialogsProxy.CloseDialogByID("soul_buff_popu");
    }


}
