using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// Mediator for the allianceStoreDialog dialog. After the base creates the dialog, it puts the
/// store proxy's base info into the dialog's Data and the history into the list prefab's
/// HistoryInfo.
/// </summary>
public class AllianceStoreMediator : DialogMediator<AllianceStoreDialog>
{

    public new const string NAME = "allianceStoreDialog";
    private AllianceStoreDialog allianceStoreListPanel;

    public AllianceStoreMediator(): base(NAME, NAME) { }

    private AllianceStoreProxy allianceStoreProxy
    {
        // The proxy is looked up by name on each access.
        get { return Facade.RetrieveProxy("AllianceStoreProxy") as AllianceStoreProxy; }
    }
    public override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {

       
        base.OnDialogCreated(request);


        // Read after base.OnDialogCreated, which runs first in this method.
        allianceStoreListPanel = this.DialogContentComponent;
        // Through the dialog's Data setter, this also reaches its details page.
        allianceStoreListPanel.Data = allianceStoreProxy.BaseInfo();
        allianceStoreListPanel.StoreListPrefab.HistoryInfo = allianceStoreProxy.BaseHistoryInfo();
   
    }



}
