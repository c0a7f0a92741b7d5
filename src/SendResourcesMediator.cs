/*
 * Drives the dialog for sending resources to an alliance member. An "openTransportDialog"
 * notification stores the target member and an optional request, then opens "sendResourcesDialog".
 * When the dialog is created, its content is built from the current city and those stored values,
 * and its transport and warning callbacks are wired back here. A valid send becomes a transport
 * march requested through the city proxy; otherwise a warning confirmation is shown.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class SendResourcesMediator : DialogMediator<SendResourcesContent>
{
	public const string NAME = "sendResourcesMediator";

	private DialogsProxy dialogProxy;
	
	private CityProxy cityProxy;
	
	private AllianceMemberVO memberVO;
	
	private AllianceRequestVO requestVO;
	
	public SendResourcesMediator () : base (NAME, "sendResourcesDialog")
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister ();
		
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("openTransportDialog");
		return list;
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);

		// memberVO and requestVO hold whatever the last openTransportDialog notification stored,
		// and requestVO is null when that body was a bare member.
		DialogContentComponent.CreateContent(cityProxy.City, memberVO, requestVO);
		DialogContentComponent.transportHandler += SendResourcesHandler;
		DialogContentComponent.clickWarningHandler = OpenTroopDialog;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		
		switch( notification.Name )
		{
			case "openTransportDialog":
				// A bare member body clears requestVO, so a request from an earlier opening is not
				// carried into this march. A dictionary body needs both "member" and "request"
				// keys, since the dictionary indexer throws on a missing key. Any other body
				// leaves the previous values in place and still opens the dialog.
				if(notification.Body as AllianceMemberVO != null)
				{
					memberVO = notification.Body as AllianceMemberVO;
					requestVO = null;
				}
				if(notification.Body as Dictionary<string, object> != null)
				{
					Dictionary<string, object> body = notification.Body as Dictionary<string, object>;
					memberVO = body["member"] as AllianceMemberVO;
					requestVO = body["request"] as AllianceRequestVO;
				}
				dialogProxy.OpenDialog("sendResourcesDialog", null, false);
				break;
		}
	}
	
	private void SendResourcesHandler()
	{
		// Sends only when the total is positive and fits the carrying capacity of the chosen
		// troops. For example, 500 resources with a load of 400 fails the check and shows the
		// over-capacity warning.
		if(DialogContentComponent.ResourcesTotal > 0 && DialogContentComponent.ResourcesTotal <= CityProxy.instance.TroopsLoad(DialogContentComponent.Troops, null))
		{
			March march = new March();
			march.x = memberVO.x;
			march.y = memberVO.y;
			march.units = DialogContentComponent.Troops;
			march.resources = DialogContentComponent.Resource;
			march.march_type = MarchType.TRANSPORT_MARCH;
			cityProxy.RequestMarch(march, null, "false", requestVO);
			dialogProxy.CloseCurrentDialog();
		}
		else
		{
			if(DialogContentComponent.ResourcesTotal == 0)
			{
				ConfirmationVO confirmVO = new ConfirmationVO(DI18n.T("dialogs.send-resource-zero.tip"), DI18n.T("common.warning"), true, 2, string.Empty, null);
				SendNotification("showConfirmation", confirmVO);
			}
			else
			{
				ConfirmationVO confirmVO = new ConfirmationVO(DI18n.T("dialogs.send-resource-over.tip"), DI18n.T("common.warning"), true, 2, string.Empty, null);
				SendNotification("showConfirmation", confirmVO);
			}
		}
	}
	
	private void OpenTroopDialog()
	{
		dialogProxy.CloseAllDialogs();
		
		BuildingVO buildingVO = CityProxy.GetInstance().City.GetBuildingByType("Garrison");
		if(buildingVO != null)
		{
			buildingVO.jumpTab = true;
			dialogProxy.OpenDialog("troopDialog", buildingVO, false);
		}
		else
		{
			SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("confirm.have-no-garrison.description"), DI18n.T("common.warning"), true, 2, string.Empty, null));
		}
	}
}
