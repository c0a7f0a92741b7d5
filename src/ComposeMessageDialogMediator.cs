/*
 * Hosts a message-composing dialog. It is pre-filled from a SendMessageVO passed as request data.
 * On send, "BATTLE" and "ALLIANCE1" messages go through AvAMailProxy and all other types through
 * MessageProxy. A successful send closes the dialog registered under NAME. A failed send leaves
 * the dialog open with its content unchanged.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;

public class ComposeMessageDialogMediator : DialogMediator<ComposeMessageDialog>
{
    public const string NAME = "composeMessageDialog";
    private DialogsProxy dialogProxy;


    public ComposeMessageDialogMediator() : base(NAME, NAME)
    {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

        if (request.Data != null)
        {
            // Data of any other type reaches UpdateContent as null through the as cast.
            DialogContentComponent.UpdateContent(request.Data as SendMessageVO);
        }
  

        // Plain assignment replaces any earlier handler instead of adding another one.
        DialogContentComponent.SendButtonPressed = HandleSendButtonPressed;
        DialogContentComponent.cancelHandler = HandleDialogContentComponentCancelButtonPressed;
    }

    private void HandleDialogContentComponentCancelButtonPressed()
    {
        dialogProxy.CloseCurrentDialog();
    }

    public override IList<string> ListNotificationInterests()
    {
        // No interests are added beyond those of the base mediator.
        IList<string> notes = base.ListNotificationInterests();

        return notes;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

    private void HandleSendButtonPressed(SendMessageVO vo)
    {
        if (vo.type == "BATTLE" || vo.type == "ALLIANCE1")
        {
            AvAMailProxy avaProxy = AvAMailProxy.GetInstance();
            avaProxy.SendMail(vo, () =>
                              {
                // Closes this dialog by its NAME rather than whichever dialog is current.
                dialogProxy.CloseDialogByID(NAME);
            }, () =>
            {
                if (DialogContentComponent != null)
                {
                    //On Failed to send Message
                    //do Nothing
                }
           
            });
        }
        else
        {
            MessageProxy msgProxy = MessageProxy.GetInstance();
            msgProxy.SendMessage(vo, () =>
                                 {
                dialogProxy.CloseDialogByID(NAME);
                },
                () =>
                {
                if (DialogContentComponent != null)
                {
                    //On Failed to send Message
                    //do Nothing
                }
            });
        }


    }
}
