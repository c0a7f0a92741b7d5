/*
 * Connects the sign-in view to the rest of the app. At registration it gives the view two
 * callbacks: one packs the sign-in fields into a "getServer" notification, and the other sets
 * FTEFlowCommand.FTEEnabled. A "deleteLogView" notification hides the view's game object.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class SignInViewMediator : Mediator
{	
	public new const string NAME = "signInViewMediator";
	
	public SignInViewMediator(SignInView view):base(NAME, view)
	{
		
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		signView.signInByNaidHandler = SignInByNaidHandler;
		signView.skipFTEHandler = SkipFTEHandler;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("deleteLogView");
		return list;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);
		switch( notification.Name )
		{
			case "deleteLogView":
				signView.gameObject.SetActive(false);
				break;
		}
	}
	
	private void SignInByNaidHandler(string mobileId, string naId, string admin, string adminPassword)
	{
		// The check reads the view's device id input rather than the mobileId argument. An empty
		// field raises a retry dialog and sends nothing.
		if(signView.deviceIdInput.text == string.Empty)
		{
			ConfirmationVO confirmVO = new ConfirmationVO("ID can not be empty.", "Warning", true, ConfirmationVO.CONFIRM_BIT, string.Empty, null);
			SendNotification("openRetryDialog", confirmVO);
			return;
		}
		Dictionary<string, string> bodyInfo = new Dictionary<string, string>();
		bodyInfo.Add("naId", naId);
		bodyInfo.Add("mobileId", mobileId);
		bodyInfo.Add("admin", admin);
		bodyInfo.Add("password", adminPassword);
		
		// Server and language come straight from the view's current list selections, not from the
		// handler's arguments.
		bodyInfo.Add("server", signView.serverList.selection);
		bodyInfo.Add("language", signView.languageList.selection);
		
		SendNotification("getServer", bodyInfo);
	}
	
	public SignInView signView
	{
		get {return (ViewComponent as SignInView);}
	}
	
	private void SkipFTEHandler(bool skipped)
	{
		FTEFlowCommand.FTEEnabled = !skipped;
	}
}
