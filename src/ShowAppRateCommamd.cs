/*
 * Shows the native app-rating prompt unless the stored rate status rules it out. The statuses
 * "8.3.0_1" and "8.3.0_3" always suppress it. The status "8.3.0_2" suppresses it while the Unix
 * time elapsed since GetPopRaterTime is under 259200. Otherwise the notification body is stored as
 * the entry point, the localized alert is opened and the body is logged.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;


public class ShowAppRateCommamd : SimpleCommand
{
	public ShowAppRateCommamd ()
    {
	
	}

	public override void Execute (INotification notification)
	{
        base.Execute (notification);
        string state = GameSettings.GetRateStatus();
        if (state == "8.3.0_1"|| state == "8.3.0_3")
        {
            return;
        }
        else if (state == "8.3.0_2" && Utils.ToUnixTime(DateTime.Now) - GameSettings.GetPopRaterTime() < 259200)
        {
            return;
        }
        
        // A body that is not a string is stored and logged as null.
        ApplicationVO.enter_app_rater = notification.Body as string;
        NativeCaller.OpenRaterAlert(DI18n.T("common.apprater.title"),
                                    DI18n.T("common.apprater.content"),
                                    DI18n.T("common.apprater.now"),
                                    DI18n.T("common.apprater.later"),
                                    DI18n.T("common.apprater.no"),
                                    "YOUR_APP_STORE_ID",
                                    GameSettings.GetAppRateKey(),
                                    true);
        PlayerProxy.Instance.SaveLogs(notification.Body as string, null);
	}
}
