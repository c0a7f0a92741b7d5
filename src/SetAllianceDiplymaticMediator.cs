/*
 * Lets the player set their alliance's diplomatic status toward another alliance through a popup
 * dialog. OnDialogCreated takes the target AllianceVO from the opening request, looks up the
 * dialog and alliance proxies, titles the popup with the alliance name, fills the content
 * component and subscribes to its save event. On save, the chosen status is sent through the
 * alliance proxy. Its completion callback closes the dialog, shows a toaster and broadcasts
 * update_diplymatic.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
public class SetAllianceDiplymaticMediator : DialogMediator<SetDiplomaticPanel>
{
    #region Statics

    public const string NAME = "setAllianceDiplymaticMediator";
    /// <summary>
    /// These three fields are assigned in OnDialogCreated and read by the save handler and its
    /// callback, so saving relies on the dialog having been created first.
    /// </summary>
    AllianceProxy allianceProxy;
    DialogsProxy dialogProxy;
    AllianceVO allianceVO;
    #endregion

    #region Constructors

    public SetAllianceDiplymaticMediator()
        : base("setAllianceDiplymaticMediator", "setDiplymaticdialog")
    {

    }

    void HandleDialogContentComponentSaveHandler(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs endArgs = e as ListItem.ItemEventArgs;
        // The chosen status arrives as the event body and is converted to an int.
        int status = Convert.ToInt32(endArgs.body);
        // The player's own alliance id comes first and the target alliance's id second.
        allianceProxy.ChangeDiplomaticStatus(PlayerProxy.Instance.PlayerVO.alliance.id,allianceVO.id, status,
            delegate
            {
                dialogProxy.CloseCurrentDialog();
                // Listeners of update_diplymatic receive the other alliance's id and the new
                // status.
                Dictionary<string, int> old = new Dictionary<string, int>();
                old["id"] = allianceVO.id;
                old["status"] = status;
                ShowToaster();
                SendNotification("update_diplymatic", old);
            });
    }

    void ShowToaster()
    {
        // The toaster proxy is fetched on every call instead of being kept in a field.
        var proxy = Facade.RetrieveProxy("toaster") as ToasterProxy;

        proxy.ShowMessage(DI18n.T("toaster.setalliancediplymatic"), "toaster_i",false);
    }
    #endregion

    #region Action Methods

    #region Overrides of MediatorBase

    public override void OnRegister()
    {
        base.OnRegister();
    }
    #endregion

    #region Overrides of SimpleDialogMediator

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The dialog must be opened with an AllianceVO as its data; its name becomes the title.
        allianceVO = request.Data as AllianceVO;
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
        (Dialog as PopupDialog).Title = allianceVO.name;
       

        DialogContentComponent.UpdateContent(allianceVO);
        // The subscription is made after the content is filled, so the handler can rely on
        // allianceVO and both proxies being set.
        DialogContentComponent.SaveHandler += HandleDialogContentComponentSaveHandler;
    }

    public override IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

  
}
    #endregion
#endregion
