/*
 * Puts ruby spending behind a confirmation: CheckAndExecute runs the action at once when the cost
 * is under 200 rubies or the active warning style is switched off, and otherwise shows a dialog
 * whose confirm button runs it. The HUANWEN style adds a checkbox that, when ticked, stores
 * today's UTC date in PlayerPrefs for that WarnPoint, so that point skips the dialog for the rest
 * of the day. The LIUJINU style asks every time. The style is a static field set by Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class RubyWarn {
	public enum WarnType {
		HUANWEN, LIUJINU
	}

	public enum WarnPoint {
		Default,
		InstantTrain,
		InstantUpgrade,
		InstantFinish_March,
		InstantFinish_Hosptial,
		InstantFinish_Research,
		InstantFinish_Building,
		InstantFinish_Troop,
		InstantFinish_Dragon,
		InstantResearch,
		InstantRecovery
	}

	private const int RubyWarnThreshold = 200;

	private const string RUBYWARN = "rubywarn";

	public WarnType Type {
		get { return warnType; }
	}

	/// <summary>
	/// Shared by all callers; it starts as HUANWEN, the first enum value, and Init(true) changes it
	/// to LIUJINU.
	/// </summary>
	private static WarnType warnType;

	public static bool HUANWEN_ON = true;
	public static bool LIUJINU_ON = false;

	public static void Init(bool check) {
		if(!check)
			return;
		warnType = WarnType.LIUJINU;
	}

	public static void CheckAndExecute(WarnPoint point, int rubies, Action action) {
		// A cost of 199 runs the action directly; 200 goes through the warning.
		if(rubies < RubyWarnThreshold) {
			if(action != null)
				action();
			return;
		}
		switch (warnType) {
			case WarnType.HUANWEN:
				if(HUANWEN_ON) {
					HandleHuangwen(rubies, point, action);
				} else {
					if(action != null)
						action();
                }
				break;
			case WarnType.LIUJINU:
				if(LIUJINU_ON) {
					PopuWarnDialog(rubies, action);
                } else {
					if(action != null)
						action();
				}
				break;
		}
	}

	private static void HandleHuangwen(int rubies, WarnPoint point, Action action) {
		// True only when the stored date equals today's UTC date; a missing key returns an empty
		// string, so the dialog shows.
		bool popped = IsTodayPopuOff(point);
		if(popped) {
			if(action != null)
				action();
        } else {
			var detail1 = DI18n.T("rubybuy.detail1");
			var detail2 = DI18n.T("rubybuy.detail2");
			var detail3 = DI18n.T("rubybuy.detail3", new Dictionary<string, object> { { "price", rubies.ToString() } });
			var detail = detail1 + "\n" + detail3;
			ConfirmationVO.ConfirmCallback confirm = delegate { if(action != null) action(); };
			ConfirmationVO.CancelCallback cancel = delegate { GATA.SetEvent("ruby_warn_cancel"); };
			// Ticking suppresses the dialog for today; unticking clears the stored date so it
			// shows again.
			ConfirmationVO.CheckCallback onCheck = delegate(bool check) {
				if(check)
					SaveNotPopuWarn(point);
				else
					SaveNeedPopuWarn(point);
			};
			var vo = new ConfirmationVO(
				detail, string.Empty, false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
				String.Empty, confirm, cancel, false, false, string.Empty, onCheck, detail2);
			ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
        }
	}

	private static bool IsTodayPopuOff(WarnPoint point) {
		DateTime date = DateTime.UtcNow;
		string dayStr = date.ToString("yyyy-MM-dd");
		// The key is "rubywarn" plus the enum name, such as "rubywarnInstantTrain", so each point
		// is tracked separately.
		string popDay = PlayerPrefs.GetString(RUBYWARN + point);
		if(dayStr != popDay)
			return false;
		return true;
	}

	public static void SaveNotPopuWarn(WarnPoint point) {
		DateTime date = DateTime.UtcNow;
		string dayStr = date.ToString("yyyy-MM-dd");
		PlayerPrefs.SetString(RUBYWARN + point, dayStr);
		PlayerPrefs.Save();

		GATABI.Log("ruby_warn_not_pupu_today", string.Empty);
	}

	public static void SaveNeedPopuWarn(WarnPoint point) {
		// An empty value never equals a date string, so the next check shows the dialog.
		PlayerPrefs.SetString(RUBYWARN + point, string.Empty);
		PlayerPrefs.Save();
	}

	private static void PopuWarnDialog(int rubies, Action action) {
		var detail1 = DI18n.T("rubybuy.detail1");
		var detail3 = DI18n.T("rubybuy.detail3", new Dictionary<string, object> { { "price", rubies.ToString() } });
		var detail = detail1 + "\n" + detail3;
		ConfirmationVO.ConfirmCallback confirm = delegate { if(action != null) action(); };
		ConfirmationVO.CancelCallback cancel = delegate { GATA.SetEvent("ruby_warn_cancel"); };
		var vo = new ConfirmationVO(
			detail, string.Empty, false, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			String.Empty, confirm, cancel, false, false, string.Empty, null, string.Empty);
		ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
	}
}
