using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// Goes on with the sign-in (ApplicationProxy.complteHandler) once the player has accepted the
/// terms of service that the sign-in answer asked for ("tosAccepted").
/// </summary>
public class TosDialogMediator : Mediator
{
	public new const string NAME = "TosDialogMediator";

	public TosDialogMediator() : base(NAME)
	{
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("tosAccepted");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case "tosAccepted":
				ApplicationProxy applicationProxy = Facade.RetrieveProxy(ApplicationProxy.NAME) as ApplicationProxy;
				applicationProxy.complteHandler(notification.Body as SignInVO);
				break;
		}
	}
}
