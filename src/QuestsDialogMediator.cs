/*
 * Mediates the quests dialog. When the dialog is created, it subscribes to the component's
 * OpenCampaignMap event with a handler that shows a localized toaster message and then sends
 * "openCampaignMap". openCampaignMapDirectly switches the tab panel to page index 1.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class QuestsDialogMediator : DialogMediator<QuestsDialog>
{
    #region Constants
    public new const string NAME = "questsDialog";
    #endregion

    public QuestsDialogMediator() : base(NAME, "quests")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        this.DialogContentComponent.OpenCampaignMap += delegate
        {
            ToasterProxy proxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
            proxy.ShowMessage(DI18n.T("dialogs.campaign.toaster"), "toaster_i", false);
            SendNotification("openCampaignMap");
        };
    }

    /// <summary>
    /// Uses DialogContentComponent, so it only works while the dialog is built.
    /// </summary>
    public void openCampaignMapDirectly()
    {
        DialogContentComponent.tabPanel.OpenPageAt(1);
    }
}
