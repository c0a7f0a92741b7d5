/*
 * Tracks the wild boss event: whether it is active, whether a round is running, where the boss
 * appears on the map, and how many fights the player has left. HTTP requests and socket pushes
 * (open, close, attack counts) all write into the shared fieldBossVO. The socket handlers create
 * fieldBossVO and its Result when missing, so they work even before any HTTP response has arrived.
 * Map checks return true only while status and in_round are both set.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;

public class FieldBossProxy : Proxy
{
    public new const string NAME = "fieldBossProxy";

    private static FieldBossProxy _fieldBossProxy;
    public FieldBossVO fieldBossVO;
    public FieldBossAvailableTimeVO fieldBossAvailableTimes;
    
    public FieldBossProxy() : base(NAME)
    {
    }

    public static FieldBossProxy Instance
    {
        get
        {

            if (_fieldBossProxy == null)
            {
                _fieldBossProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as FieldBossProxy;

            }
            return _fieldBossProxy;
        }

        
    }

  public void GetAllFieldBossInfo(bool retry = true,bool autoRetry = false)
    {
        string key = "wild_bosses/info";
         
        DServerConnection.instance.Get<FieldBossVO>(key, (response) =>
        {
            // The first response, or a null response, replaces the whole object. Otherwise only
            // status and result are copied in, so code holding the current fieldBossVO sees the
            // update.
            if (this.fieldBossVO == null || response == null)
            {
                this.fieldBossVO = response;
            }
            else
            {
                this.fieldBossVO.status = response.status;
                this.fieldBossVO.result = response.result;
            }

        },null,
            false, retry, autoRetry);
    }

    public void ReqWildBossAvailableTimes()
    {
        // No request is sent while no event is active. The returned count is copied into
        // result.times only if result exists.
        if (this.fieldBossVO == null || !this.fieldBossVO.status) return;
        string key = "wild_bosses/player_availabe_time";

        DServerConnection.instance.Get<FieldBossAvailableTimeVO>(key, (response) =>
        {
            this.fieldBossAvailableTimes = response;
            if (this.fieldBossVO != null && this.fieldBossVO.result!=null)
            {
                this.fieldBossVO.result.times = fieldBossAvailableTimes.times;
            }
        }, null, false);
    }

    /// <summary>
    /// Only the DayOfYear of the two dates is compared; the year is not checked. On a match, the
    /// available times are fetched again.
    /// </summary>
    private void IsToday(int timestamp)
    {
        DateTime t = Utils.FromUnixTime(timestamp).Date;
        DateTime serverTimeDate = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).Date;
        if (t.DayOfYear == serverTimeDate.DayOfYear)
        {
            this.ReqWildBossAvailableTimes();
        }
    }

    /// <summary>
    /// 5.10 野外首领信息
    /// </summary>
    public void RequestFieldBossPanelInfo(MapTerrainVO vo, Action<FieldBossInfoVO> callback)
    {
        string key = "wild_bosses/boss";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("x", vo.x.ToString());
        param.Add("y", vo.y.ToString());
        // The callback is passed straight through; nothing is stored on this proxy.
        DServerConnection.instance.Get<FieldBossInfoVO>(key, param, callback);
    }


    public bool WhetherFieldBossRunning()
    {
        if (this.fieldBossVO != null && this.fieldBossVO.status)
        {
            return this.fieldBossVO.result.in_round;
        }

        return false;
    }
    
    public bool JudgeFieldBossForCurrentMap(int x, int y)
    {
        if (this.WhetherFieldBossRunning())
        {
            // Map keys are x values as strings, and each maps to an array of y values. With
            // {"12":[3,7]}, (12,7) gives true, while (12,5) and (4,3) give false.
            if (this.fieldBossVO.result.map.ContainsKey(x.ToString()))
            {
                for (int i = 0; i < this.fieldBossVO.result.map[x.ToString()].Length; i++)
                {
                    if (y == this.fieldBossVO.result.map[x.ToString()][i])
                        return true;
                }
            }

        }
        return false;

    }

    public void UpdateFieldBossOpenInfo(SocketData data)
    {
        if (this.fieldBossVO == null)
        {
            this.fieldBossVO = new FieldBossVO();
        }

        if (this.fieldBossVO.result == null)
        {
            this.fieldBossVO.result = new FieldBossVO.Result();
        }

        // Any other appear_type leaves status and in_round as they were, but the fields below are
        // still overwritten.
        switch (data.data["appear_type"].ToString())
        {
            case "activity":
                this.fieldBossVO.status = true;
                this.fieldBossVO.result.in_round = false;
                break;
            case "round":
                this.fieldBossVO.status = true;
                this.fieldBossVO.result.in_round = true;
                break;
        }

        this.fieldBossVO.result.name = data.data["name"].ToString();
        this.fieldBossVO.result.picture = data.data["picture"].ToString();
        this.fieldBossVO.result.roundtime = data.data["roundtime"].ToString();
        // int.Parse throws if the pushed value is not integer text.
        this.fieldBossVO.result.lasttime = int.Parse(data.data["lasttime"].ToString());
        this.fieldBossVO.result.max_times = int.Parse(data.data["max_times"].ToString());
        this.fieldBossVO.result.colddowntime = int.Parse(data.data["colddowntime"].ToString());

        this.fieldBossVO.result.end_at = int.Parse(data.data["end_at"].ToString());
        // The as casts give null when the payload is not of that array type, both here and for
        // each map entry below.
        this.fieldBossVO.result.items = data.data["items"] as string[];

        Dictionary<string, int[]> temp = new Dictionary<string, int[]>();
        Dictionary<string, object> obj = data.data["map"] as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> kvp in obj)
        {
            temp.Add(kvp.Key, kvp.Value as int[]);
        }
        
        
        // Called after status is set above, so for "activity" or "round" pushes its guard passes
        // and the request goes out.
        this.ReqWildBossAvailableTimes();
        // The map is replaced as a whole, not merged with earlier entries.
        this.fieldBossVO.result.map = temp;

    }

    /// <summary>
    /// 更新玩家可战斗次数
    /// </summary>
    /// <param name="data"></param>
    public void UpdateFieldBossAvailableAttackTimes(SocketData data)
    {
        if (this.fieldBossVO == null)
        {
            this.fieldBossVO = new FieldBossVO();
        }

        if (this.fieldBossVO.result == null)
        {
            this.fieldBossVO.result = new FieldBossVO.Result();
        }

       
        this.fieldBossVO.result.times = int.Parse(data.data["times"].ToString());
        this.fieldBossVO.result.max_times = int.Parse(data.data["max_times"].ToString());
        // The timestamp decides whether the server count is fetched again; the pushed counts are
        // stored either way.
        this.IsToday(int.Parse(data.data["timestamp"].ToString()));
    }

    public void UpdateFieldBossCloseInfo(SocketData data)
    {
        if (this.fieldBossVO == null)
        {
            this.fieldBossVO = new FieldBossVO();
        }

        if (this.fieldBossVO.result == null)
        {
            this.fieldBossVO.result = new FieldBossVO.Result();
        }

        // "activity" ends the whole event, which also makes WhetherFieldBossRunning return false,
        // because it checks status first. "round" ends only the current round. Any other value
        // changes nothing.
        switch (data.data["disappear_type"].ToString())
        {
            case "activity":
                this.fieldBossVO.status = false;
                break;
            case "round":
                this.fieldBossVO.result.in_round = false;
                break;
        }
    }
}

/// <summary>
/// Shape of the wild_bosses/info response. status tells whether the event is active, and result
/// holds its details.
/// </summary>
public class FieldBossVO:BaseVO
{
    public Result result;
    public class Result
    {
        
        public string name;
        public string picture;//当前boss头像
        
        public int times; //玩家战斗次数
        public int max_times;//最大战斗次数
        public string roundtime;//首领活动开始时间,如：2016-01-23 22:20
        public int lasttime;//首领活动持续时间单位/秒
        public int colddowntime; //fight_in_round=false时进行战斗需要等待时间,boss死亡后重生等待时间,单位/秒
        public Dictionary<string, int[]> map; //        活动时会出现bosis的map信息。{“xvalue”:[y1,y2,y3]}
        public string[] items; //显示奖励
        public int begin_at;
        public int end_at;
        public bool in_round; //是否在活动中

    }

    public bool status;
}

/// <summary>
/// Shape of the reply to RequestFieldBossPanelInfo, handed to that method's callback unchanged.
/// </summary>
public class FieldBossInfoVO : BaseVO
{
    public Result result;


    public bool status;
    public class Result
    {
        public long cd;
        public Dictionary<string, int> troops; 

    }
}

/// <summary>
/// Reply from the available-times request; times is copied into fieldBossVO.result.times.
/// </summary>
public class FieldBossAvailableTimeVO
{
    public int times;
}
