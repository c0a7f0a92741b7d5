/*
 * Fills a developer menu dialog with buttons that act on the running app, such as closing or
 * reopening the socket, sending notifications, refreshing application data and opening another
 * dialog. Most entries first close this menu by the id "development_popu", the same string given
 * to the base constructor; FreshCity and NextDayCmd leave it open.
 */
using PureMVC.Interfaces;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DevelopmentMediator : DialogMediator<DevelopmentDialog>
{
	#region Constants
	public const string NAME = "development_dialog";
	#endregion
	
	#region Constructors
	public DevelopmentMediator() : base(DevelopmentMediator.NAME, "development_popu")
	{
	}
	#endregion
	
	#region Methods
	
	/// <summary>
	/// The base handler runs before any entries are added; each lambda runs only when its button is
	/// clicked, so the socket and proxies are read then, not when the dialog is created.
	/// </summary>
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		DialogContentComponent.Add("Disconnect Socket", ()=>{
			DialogsProxy.CloseDialogByID("development_popu");
			ApplicationFacade.Instance.MainContainer.socket.Close(true);
		});
		DialogContentComponent.Add("Reconnect Socket", ()=>{
			DialogsProxy.CloseDialogByID("development_popu");
			ApplicationFacade.Instance.MainContainer.socket.Connect();
		});
		DialogContentComponent.Add("LoginPopu", ()=>{
			DialogsProxy.CloseDialogByID("development_popu");
			ApplicationFacade.Instance.SendNotification("show_privetor_pop_login");
		});
		DialogContentComponent.Add("ActiveFromBg", ()=>{
			DialogsProxy.CloseDialogByID("development_popu");
			ApplicationFacade.Instance.SendNotification("applicationActive");
		});	
		DialogContentComponent.Add("FreshCity", ()=>{
			ApplicationProxy appProxy = Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
			appProxy.RefreshApplicationData();
		});
		DialogContentComponent.Add("Sanctuary", ()=>{
			DialogsProxy.CloseDialogByID("development_popu");
			DialogsProxy.OpenDialog("sanctuary_dialog", null, false);
		});	
		DialogContentComponent.Add("NextDayCmd", () =>
		{
			SendNotification("nextDayComeCmd");

		});
	}
    /// <summary>
    /// Adds no interests and defers to the base, so only notifications the base handles reach this
    /// mediator.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> since = base.ListNotificationInterests();
        return since;
    }
    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

    #endregion
}
