/*
 * Command that requests promotions, opens the login panel dialog, schedules protection and install
 * notifications, reports the tutorial to native tracking with the naid, then calls MainContainer
 * setup.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;


public class FTECompleteCommand : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		base.Execute(notification);

		PromotionsProxy promotionsProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		promotionsProxy.RequestPromotions(null);

		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("privetor_pop_login_panel", null, false, null);

		NotificationProxy notifications = Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
		notifications.ScheduleProtectionNotification();
		notifications.ScheduleInstallNotification();

		NativeCaller.TrackNanigansTutorial(ApplicationVO.naid.ToString());
		// Setup runs last, after every request, dialog and scheduling call above has been issued.
		MainContainer.Instance.Setup();
	}
}
