/*
 * Shows an experience-return activity panel with a countdown to its end, driven by the proxy's
 * activity VO and the server clock. On creation it asks the proxy for status and current value,
 * loads the VO into the panel, and draws the time left. Each heartbeat then refreshes the clock,
 * closes the dialog once end_at is reached, and redraws the countdown.
 */
#region

using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

#endregion

public class ExpBackActivityMediator : DialogMediator<ExpBackActivityPanel>
{
    public new const string NAME = "expBackActivity";

    private ExpBackActivityPanel _panel;
    /// <summary>
    /// bt, et and now are server-time values; countdowntime holds the last computed remaining time.
    /// </summary>
    private int bt;
    private int et;
    private int now;
    private int countdowntime;

    public ExpBackActivityMediator() : base(NAME, EnumDialogType.expBackActivity){}

    private ExpBackActivityProxy expBackActivityProxy { get { return Facade.RetrieveProxy("expBackActivityProxy") as ExpBackActivityProxy; } }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _panel = DialogContentComponent;
        expBackActivityProxy.GetExpBackSts();
        expBackActivityProxy.GetCurrentExpBackValue();
        _panel.Data = expBackActivityProxy.GetExpBackVO();
        InitData();
    }

    private void InitData()
    {
        now = ApplicationVO.CurrentServerTime;
        UpdateLeftTime();
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        list.Add("heartBeatCmd");
        list.Add("grown_exp_current");
        return list;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "heartBeatCmd":
                if (null != _panel)
                {
                    // now is refreshed here on every heartbeat.
                    now = ApplicationVO.CurrentServerTime;
                    // The dialog closes when end_at minus now is zero or less, e.g. end_at 5000
                    // and now 5000.
                    if ((expBackActivityProxy.GetExpBackVO().end_at - now) <= 0)
                    {
                        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                        dialogsProxy.CloseDialogByID(NAME); 
                    }
                    UpdateLeftTime(); 
                }
                break;
            case "grown_exp_current":
                _panel.VO = expBackActivityProxy.currentRewardExpVO;
                break;
            case "growth_event_reward":
                _panel.Data = expBackActivityProxy.expBackVO;
                break;
        }
    }

    private void UpdateLeftTime()
    {
        bt = expBackActivityProxy.GetExpBackVO().begin_at;
        et = expBackActivityProxy.GetExpBackVO().end_at;
        // The countdown is recomputed only strictly inside the window: bt 1000, et 5000 and now
        // 3000 give 2000. At or outside either bound, countdowntime keeps its previous value,
        // which is zero if it was never set.
        if (now > bt && now < et)
            countdowntime = et - now;
        string ltimeStr = StringFormatter.FormatTime6(countdowntime, 2);
        _panel.timeDownShow.text = ltimeStr;
    }
}
