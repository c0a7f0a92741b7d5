/*
 * Runs gameplay setup once the tutorial flow is finished: it requests promotions without a
 * callback, schedules two local notifications, reports tutorial completion natively, then sets up
 * the main container and gives the logger the session id.
 */
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class AfterFTEGameplayInitCommand : SimpleCommand
{
	public AfterFTEGameplayInitCommand()
    {
		
	}
	
	public override void Execute (INotification notification)
    {
		base.Execute(notification);

		// Proxies are fetched by their registered names, and a failed lookup would throw on the
		// next line.
		PromotionsProxy promotionsProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		promotionsProxy.RequestPromotions(null, false);
		NotificationProxy notificationProxy = Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
		notificationProxy.ScheduleProtectionNotification();		
		notificationProxy.ScheduleInstallNotification();
		NativeCaller.TrackNanigansTutorial(ApplicationVO.naid.ToString());

		MainContainer.Instance.Setup();
		AltatixLogger.UserId = ApplicationVO.sessionId;
	}
}
