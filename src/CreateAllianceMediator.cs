/*
 * Runs the create-alliance panel. On creation it caches the dialogs and player proxies,
 * initialises the panel and listens for the panel's create event. That event logs a step, reads
 * the name and description fields and asks PlayerProxy to create the alliance. All dialogs are
 * then closed, either from the completion callback or when createAllianceSucess arrives.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class CreateAllianceMediator : DialogMediator<CreateAlliancePanel>
{
    public const string NAME = "CreateAllianceMediator";
    /// <summary>
    /// Both proxies are set in OnDialogCreated, and the handlers below use them.
    /// </summary>
    public DialogsProxy dialogProxy;
    public PlayerProxy playerProxy;

	public CreateAllianceMediator() : base(NAME, "createAlliancePanel")
	{  }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        dialogProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
        playerProxy = (PlayerProxy)Facade.RetrieveProxy("PlayerProxy");
        DialogContentComponent.InitUI();
        DialogContentComponent.OnCreateAllianceHandler += HandleDialogContentComponentOnCreateAllianceHandler;
    }

    void HandleDialogContentComponentOnCreateAllianceHandler(object sender, EventArgs e)
    {
        AllianceProxy allianceProxy = (AllianceProxy)Facade.RetrieveProxy("AllianceProxy");
        allianceProxy.SaveAllianceStepLogs("request_create_alliance");
        string allianceName = DialogContentComponent.txtName.text;
        string allianceDescription = DialogContentComponent.txtDesc.text;
        // The lambda passed here closes every open dialog once the creation completes.
        playerProxy.CreateAlliance(allianceName, allianceDescription, () =>
        {
            dialogProxy.CloseAllDialogs();
        }
        );
    }

    public override IList<string> ListNotificationInterests()
    {
        var lst = base.ListNotificationInterests();
        lst.Add("createAllianceSucess");
        return lst;
    }

    /// <summary>
    /// This mediator handles its notification in HandleNotification rather than in
    /// HandleDialogNotification. It relies on dialogProxy having been set in OnDialogCreated.
    /// </summary>
    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "createAllianceSucess":
                dialogProxy.CloseAllDialogs();
                break;
        }
    }
}
