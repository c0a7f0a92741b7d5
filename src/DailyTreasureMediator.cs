/*
 * Runs the daily treasure panel, which offers one claim in each of two daily time windows. On
 * creation it reads the window bounds from the daily_treasure config, asks the proxy for the claim
 * status and forwards the panel's claim event to the proxy. Notifications then keep the panel in
 * step. The heartbeat updates the current time, the countdown and the button. The status
 * notification sets the two claimed flags. The claim result marks the window just claimed and
 * shows a toast.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;

public class DailyTreasureMediator : DialogMediator<DailyTreasurePanel>
{
	public new const string NAME = "dailyTreasure";

	private DailyTreasurePanel _panel;
	/// <summary>
	/// Window bounds and the current time are kept as time of day only. Dates are dropped, so the
	/// windows repeat every day. now is refreshed on each heartbeat and read by the other handlers.
	/// </summary>
	private TimeSpan bt1, et1, bt2, et2, now;

	public DailyTreasureMediator() : base(NAME, "dailyTreasure")
	{  }

	private DailyActivityProxy dailyActivityProxy
	{
		get
		{
			return Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
		}
	}

	private DailyTreasureProxy dailyTreasureProxy
	{
		get
		{
			return Facade.RetrieveProxy("dailyTreasureProxy") as DailyTreasureProxy;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		_panel = DialogContentComponent;
		var daily = dailyActivityProxy.GetTreasureQuestVO().daily_treasure;
		_panel.Data = daily;
		bt1 = daily.first_begin_at.FromUnixTime().TimeOfDay;
		et1 = daily.first_end_at.FromUnixTime().TimeOfDay;
		bt2 = daily.second_begin_at.FromUnixTime().TimeOfDay;
		et2 = daily.second_end_at.FromUnixTime().TimeOfDay;

		// The status arrives later through dailytreaturests, which sets the flags and the button.
		dailyTreasureProxy.GetClaimSts();

		_panel.RewardClaimed += HandleRewardClaimed;
	}

	private void HandleRewardClaimed(object sender, EventArgs e)
	{
		dailyTreasureProxy.Claim();
	}

	public override IList<string> ListNotificationInterests()
	{
		var list = base.ListNotificationInterests();
		list.Add("heartBeatCmd");
		list.Add("dailytreaturests");
		list.Add("dailytreaturersl");

		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case "heartBeatCmd":
				// _panel is set only in OnDialogCreated, so notifications that arrive before the
				// dialog opens are skipped.
				if (null != _panel)
				{
					now = ApplicationVO.CurrentServerTime.FromUnixTime().TimeOfDay;

					UpdateLeftTime();

					UpdateClaimBtnSts();

				}
				break;

			case "dailytreaturests":
				if (null != _panel)
				{
					// Status is read as two bits. 0 means nothing claimed, 1 the first window, 2
					// the second window and 3 both.
					if (dailyTreasureProxy.Status == 0)
					{
						_panel.flag1.gameObject.SetActive(false);
						_panel.flag2.gameObject.SetActive(false);
					}
					else if (dailyTreasureProxy.Status == 1)
					{
						_panel.flag1.gameObject.SetActive(true);
						_panel.flag2.gameObject.SetActive(false);
					}
					else if (dailyTreasureProxy.Status == 2)
					{
						_panel.flag1.gameObject.SetActive(false);
						_panel.flag2.gameObject.SetActive(true);
					}
					else if (dailyTreasureProxy.Status == 3)
					{
						_panel.flag1.gameObject.SetActive(true);
						_panel.flag2.gameObject.SetActive(true);
					}

					UpdateClaimBtnSts();
				}
				break;

			case "dailytreaturersl":
				if (null != _panel)
				{
					// The window that contains now decides which claim is recorded. Each window
					// excludes its start and includes its end: with bt1 at 08:00, 08:00 itself
					// falls outside the first window.
					if (now > bt1 && now <= et1)
					{
						dailyTreasureProxy.Status |= (int)DailyTreasureProxy.DailyTreasureStatus.FirstClaim;
						_panel.flag1.gameObject.SetActive(true);
					}
					else if (now > bt2 && now <= et2)
					{
						dailyTreasureProxy.Status |= (int)DailyTreasureProxy.DailyTreasureStatus.SecondClaim;
						_panel.flag2.gameObject.SetActive(true);
					}

					UpdateClaimBtnSts();

					ToasterProxy toasterProxy = (ToasterProxy)Facade.RetrieveProxy("toaster");
					// The toast text is the first treasure's amount joined to the panel's reward
					// title.
					string reward = _panel.Data.treasures[0].amount + " X " + _panel.rewardtitle.text;
					Dictionary<string, object> args = new Dictionary<string, object>();
					args["reward"] = reward;
					toasterProxy.ShowMessage(DI18n.T("dialogs.dailyreward.toaster", args), "toaster_i", false);
				}
			break;
		}
	}

	private void UpdateLeftTime()
	{
		// The countdown is hidden exactly when a claim is possible, using the same condition as
		// UpdateClaimBtnSts.
		if (now > bt1 && now <= et1 && dailyTreasureProxy.Status == 0 || now > bt2 && now <= et2 && dailyTreasureProxy.Status < 2)
		{
			_panel.lefttime.gameObject.SetActive(false);
		}
		else
		{
			_panel.lefttime.gameObject.SetActive(true);
		}

		TimeSpan leftTime;
		// Counts down to the next window start. With bt1 08:00, bt2 20:00 and now 21:00, leftTime
		// is 24:00 - 21:00 + 08:00 = 11:00.
		if (now <= bt1)
		{
			leftTime = bt1 - now;
		}
		else if (now > bt1 && now <= bt2)
		{
			// With now at 12:00 and bt2 at 20:00, leftTime is 08:00.
			leftTime = bt2 - now;
		}
		else
		{
			TimeSpan day = new TimeSpan(24, 0, 0);
			leftTime = day - now + bt1;
		}

		string sTime = StringFormatter.FormatTime6((int)leftTime.TotalSeconds, 2);

		// Colour codes in brackets make the time red and the following text black.
		string t = "[ff0000]" + sTime;
		_panel.lefttime.text = t + "[000000]" + DI18n.T("dialogs.dailyreward.toclaim");
	}

	private void UpdateClaimBtnSts()
	{
		// The first window allows a claim only at Status 0. The second window allows one at Status
		// 0 or 1, that is, while the second claim is not taken. For example, now at 20:30 inside
		// the second window enables the button at Status 1 but not at Status 3.
		if (now > bt1 && now <= et1 && dailyTreasureProxy.Status == 0 || now > bt2 && now <= et2 && dailyTreasureProxy.Status < 2)
		{
			_panel.claimBtn.isEnabled = true;
		}
		else
		{
			_panel.claimBtn.isEnabled = false;
		}
	}
}
