/*
 * Passes NAME and "defaultDialog" to the base constructor and adds no behaviour of its own when
 * the dialog is created.
 */
using PureMVC.Interfaces;

public class DefaultMessageDetailsMediator : DialogMediator<DefaultMessageDetails>
{
    public const string NAME = "defaultMessageDetailDialog";

    public DefaultMessageDetailsMediator() : base(NAME, "defaultDialog")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

    }

}
