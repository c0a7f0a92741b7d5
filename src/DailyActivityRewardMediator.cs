/*
 * Fills the daily activity reward dialog from DailyActivityProxy. The daily_activity config and
 * the daily task list go to Init when the dialog opens, and to Reload whenever
 * dailyactivitydatachanged arrives. If dailyacitivitymanifestloaded reports the feature disabled
 * while this dialog is open, the current dialog is closed and a warning confirmation is shown.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;

public class DailyActivityRewardMediator : DialogMediator<DailyActiveReward>
{
	public new const string NAME = "DailyActiveReward";

	public DailyActivityRewardMediator() : base(NAME, "dailyactivityreward")
	{  }

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override void OnRemove()
	{
		base.OnRemove();
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// Init and Reload receive the same two values, read fresh from the proxy each time.
		DialogContentComponent.Init(DailyActivityProxy.Instance.GetTreasureQuestVO().daily_activity, DailyActivityProxy.Instance.DailyTasks);
	}

	protected override void OnDialogClosed(DialogVO dialog)
	{
		base.OnDialogClosed(dialog);
	}

	public override IList<string> ListNotificationInterests()
	{
		var list = base.ListNotificationInterests();
		list.Add("dailyactivitydatachanged");
		list.Add("dailyacitivitymanifestloaded");

		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
			case "dailyactivitydatachanged":
				DialogContentComponent.Reload(DailyActivityProxy.Instance.GetTreasureQuestVO().daily_activity, DailyActivityProxy.Instance.DailyTasks);
				break;

			case "dailyacitivitymanifestloaded":
				// Only a disabled daily_activity leads to the close. When the feature is enabled,
				// the manifest notification changes nothing here.
				if (!DailyActivityProxy.Instance.GetTreasureQuestVO().daily_activity.enabled)
				{
					DialogsProxy dialogsProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
					// The open check keeps the confirmation from appearing when this dialog is not
					// shown. CloseCurrentDialog closes whichever dialog is current.
					if (dialogsProxy.IsDialogOpened("dailyactivityreward"))
					{
						dialogsProxy.CloseCurrentDialog();
						ConfirmationVO data = new ConfirmationVO(DI18n.T("dailyquest.popup.updatenotice"), title: DI18n.T("common.warning"), flags: 2u);
						SendNotification("showConfirmation", data);
					}
				}
				break;
		}
	}
}
