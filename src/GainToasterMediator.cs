/*
 * Turns PLAYER_EXP_GAIN notifications into a localized experience toaster, shown only when the
 * separate-power feature flag is set.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
using UnityEngine;

public class GainToasterMediator : Mediator
{
	public new const string NAME = "GainToasterMediator";
	
	public GainToasterMediator() : base(NAME)
	{
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		
		notificationInterests.Add("PLAYER_EXP_GAIN");
		
		return notificationInterests;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
		case "PLAYER_EXP_GAIN":
			
			// A null body counts as 0; any other body must be a boxed long, or the cast throws.
			long exp = notification.Body == null ? 0 : (long)notification.Body;
			// Appending string.Empty turns the number into its decimal text for the message
			// parameter.
			ShowGainExpMediator(exp + string.Empty);
			
			break;
		}
	}
	
	private void ShowGainExpMediator(string exp)
	{
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
		{
			Dictionary<string, object> parameter = new Dictionary<string, object>();
			parameter["number"] = exp;
			ToasterProxy.Instance.ShowMessage(DI18n.T("experience.gain.toaster", parameter), "toaster_i", true);
		}
	}
}
