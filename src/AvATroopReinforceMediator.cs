/*
 * Assigns troops in AvA. On creation the selected troops are handed to the view, and its reinforce
 * event posts the troop name and the typed count to "ava/me/assign_troops". When the reply comes
 * back, the mediator broadcasts "AvA_troopsNumChanged" with the response and closes the dialog.
 */
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections.Generic;

public class AvATroopReinforceMediator : DialogMediator<AvATroopReinforce>
{
    public const string NAME = "AvATroopReinforceDialogMediator";

    public AvATroopReinforceMediator()
        : base(NAME, "AvA_troop_assignment")
    {
        
    }
    
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        DialogContentComponent.SetData(request.Data as SelectedTroopsVO);
        DialogContentComponent.ReinforceHandler += HandleReinforceHandler;
    }

    private void HandleReinforceHandler(object sender, System.EventArgs e)
    {
        IDictionary<string, IDictionary<string, string>> param = new Dictionary<string, IDictionary<string, string>>();
        IDictionary<string, string> unitData = new Dictionary<string, string>();
        // The count is sent as the input field's raw text, keyed by troop name under "units", for
        // example units → {troop name → "50"}.
        unitData[DialogContentComponent.troopVO.troop_name] = DialogContentComponent.inputTroopNum.text;
        param["units"] = unitData;

        ((DefaultServerConnection)DServerConnection.instance).Post(
            "ava/me/assign_troops", param,
           new System.Action<AvAProxy.TroopReinforceResponse>((response) =>
           {
               // The response is passed on as it is, and the dialog is then closed by its id.
               SendNotification("AvA_troopsNumChanged", response);
               DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
               dialogsProxy.CloseDialogByID("AvA_troop_assignment");
           }));
    }
}
