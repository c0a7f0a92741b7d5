/*
 * Keeps the state of a growth event and the experience the player has earned in it, loaded from
 * two server endpoints. The event state (expBackVO) is fetched by GetExpBackSts or passed in
 * through SetExpBackData. GetCurrentExpBackValue reads that state to build its request, so it
 * needs expBackVO set first. Results land in public fields, and only SetExpBackData and
 * GetCurrentExpBackValue announce them with notifications. Instance caches the proxy found in the
 * facade until Clear drops it.
 */
using System.Collections.Generic;
using PureMVC.Patterns;

public class ExpBackActivityProxy : Proxy
{
    public new const string NAME = "expBackActivityProxy";

    public ExpBackVO expBackVO;
    public CurrentRewardExpVO currentRewardExpVO;

    /// <summary>
    /// Lazily filled by Instance; Clear sets it back to null.
    /// </summary>
    private static ExpBackActivityProxy _expBackGrownProxy;
    public ExpBackActivityProxy() : base(ExpBackActivityProxy.NAME)
    {
    }
    public static ExpBackActivityProxy Instance
    {
        get
        {
            // If the facade has no proxy under NAME, the lookup yields null, and the next call
            // looks it up again.
            if (ExpBackActivityProxy._expBackGrownProxy == null)
            {
                ExpBackActivityProxy._expBackGrownProxy = ApplicationFacade.Instance.RetrieveProxy(ExpBackActivityProxy.NAME) as ExpBackActivityProxy;
            }
            return ExpBackActivityProxy._expBackGrownProxy;
        }
    }

    /// <summary>
    /// 5.7 成长活动-当前活动状态
    /// </summary>
    public void GetExpBackSts()
    {
        string key = "growth_events/current.json";
        // Only stores the response; unlike SetExpBackData, it sends no notification.
        DServerConnection.instance.Get<ExpBackVO>(key, (response) =>
        {
            this.expBackVO = response;
        }, null, false);
    }

    /// <summary>
    /// 5.7 成长活动-当前活动状态
    /// </summary>
    public void SetExpBackData(ExpBackVO response)
    {
        expBackVO = response;
        SendNotification("growth_event_reward");
    }

    /// <summary>
    /// 5.10 当前已获得经验值
    /// </summary>
    public void GetCurrentExpBackValue()
    {
        string key = "growth_events/me.json";
        // A null expBackVO throws here. For type "general", the event target is sent as the "name"
        // parameter; any other type sends no parameters. Both branches store the response and send
        // "grown_exp_current".
        if (expBackVO.type == "general")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("name", expBackVO.target.ToString());
            DServerConnection.instance.Get<CurrentRewardExpVO>(key, param, (response) =>
            {
                currentRewardExpVO = response;
                SendNotification("grown_exp_current");
            });
        }
        else
        {
            DServerConnection.instance.Get<CurrentRewardExpVO>(key, (response) =>
            {
                currentRewardExpVO = response;
                SendNotification("grown_exp_current");
            });
        }
    }

    public ExpBackVO GetExpBackVO()
    {
        return expBackVO;
    }

    public CurrentRewardExpVO GetCurrentRewardExpVO() { return this.currentRewardExpVO; }
    

   public static void Clear()
    {
        // The next Instance read looks the proxy up in the facade again.
        ExpBackActivityProxy._expBackGrownProxy = null;
    }

    public class CurrentRewardExpVO: BaseVO
    {
        public int total;
        public int general_template_id;
        public CurrentRewardExpVO() { }
    }
}
