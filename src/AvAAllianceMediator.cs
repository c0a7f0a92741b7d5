/*
 * Hosts the alliance dialog as a shell over three child mediators that it registers when it is
 * registered itself and removes when it is removed. When the dialog is created, it sends that
 * dialog's content to the children through notifications. It then forwards each tab switch as the
 * notification for that tab. The static first flag is true only while the initial info-tab
 * notification is dispatched, and only when the opening request's data is the string "first". An
 * "allianceDismiss" notification closes every dialog while this dialog's content exists.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class AvAAllianceMediator : DialogMediator<AvAAllianceDialog>
{
	public const string NAME = "ava_allianceMediator";
	
	public static bool first = false;
	
	private DialogsProxy dialogProxy = null;

	 
	public AvAAllianceMediator() : base(NAME, "AvA_AllianceDialog")
	{
		
	}

	public override void OnRemove()
	{
		base.OnRemove();

		Facade.RemoveMediator("AVA_allianceInfoMediator");
		Facade.RemoveMediator(AvAAllianceMembersMediator.NAME);
		Facade.RemoveMediator(AvAAllianceReportsMediator.NAME);
	}
	
	/// <summary>
	/// Creating the children here, before any dialog is built, means they are already listening
	/// when OnDialogCreated sends its open notifications.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();
		
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

		Facade.RegisterMediator(new AvAAllianceInfoMediator());
		Facade.RegisterMediator(new AvAAllianceMembersMediator());
		Facade.RegisterMediator(new AvAAllianceReportsMediator());
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// The members and reports mediators store the dialog from the two following notifications
		// and subscribe their own listeners, so these sends must come before any tab is opened.
		SendNotification("openAVAAllianceDialog", DialogContentComponent);

		SendNotification("openAllianceMemberDialog", DialogContentComponent);
		SendNotification("openAllianceReportsDialog", DialogContentComponent);

		DialogContentComponent.tabPanel.PageOpened += changeTabHandler;

		// The flag is set just before the info tab is opened and cleared right after. PureMVC
		// delivers notifications synchronously, so only handlers of that one send can see it as
		// true.
		if (request.Data is string && (request.Data as string) == "first")
		{
			first = true;
		}
		
		SendNotification("openAllianceInfoTab" , DialogContentComponent.infoSwapPanel);
		
		first = false;
	}

	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		
		notifications.Add("allianceDismiss");
		
		return notifications;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch (notification.Name)
		{
			case "allianceDismiss":
				if (DialogContentComponent != null)
				{
					// The proxy closes all dialogs, not only this one.
					dialogProxy.CloseAllDialogs();
				}
				break;
		}
	}

	void changeTabHandler (object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		switch (e.PageID)
		{
			case "AllianceInfo":
				SendNotification("openAllianceInfoTab" , DialogContentComponent.infoSwapPanel);
				break;
			
			case "AllianceMember":
				SendNotification("open_alliance_member_tab", DialogContentComponent.allianceMember);
				break;
			
			// This page exists in the tab panel but sends no notification.
			case "AllAlliances":
				break;
			
			case "AllianceReports":
				SendNotification("open_alliance_reports_tab", DialogContentComponent.reportswapPanel);
				break;
		}
	}
}
