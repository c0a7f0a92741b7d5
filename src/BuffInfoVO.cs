/*
 * Display entry for one buff, holding its type, icon, sub items, remaining time and duration. For
 * the build_queue and troop_train types, FormattedRemainningTime recomputes buffTime from the
 * RubymineProxy slots before formatting, so the stored value changes on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BuffInfoVO
{
    public bool canClick = true;
    public int index;
    public string type;
    public List<string> subItems;
    public long buffTime;
    public long duration;
    public string dragonBuffLevelDesc = string.Empty;
    public string imgName;

    public string title;
    public string desc;

    /// <summary>
    /// Fetched once per instance from the application facade when the object is built.
    /// </summary>
    RubymineProxy rubymineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;

    public BuffInfoVO(string type, string imageName, List<string> items, int index, long buffTime = 0)
    {
        this.index = index;
        subItems = items;
        this.type = type;
        this.buffTime = buffTime;
        imgName = imageName;
    }

    public bool Buffing
    {
        get { return buffTime > 0; }
    }

    public string FormattedRemainningTime()
    {
        List<long> list = new List<long>(); 
        List<long> resultList = new List<long>();
        if (type == "build_queue" || type == "troop_train")
        {
            // Each slot's time is its TimeLeft minus the current server time plus 3; slot 0 counts
            // as 0 when it exceeds 31 days in seconds.
            int time0 = rubymineProxy.TimeLeft(0) - ApplicationVO.CurrentServerTime + 3;
            if (time0 > 31 * 24 * 3600)
            {
                time0 = 0;
            }

            long time1 = rubymineProxy.TimeLeft(1) - ApplicationVO.CurrentServerTime + 3;
            long time2 = rubymineProxy.TimeLeft(2) - ApplicationVO.CurrentServerTime + 3;
            long time3 = buffTime;
            list.Add(time0);

            list.Add(time1);
            list.Add(time2);
            list.Add(time3);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] > 0)
                {
                    resultList.Add(list[i]);
                }
            }

            // buffTime becomes the smallest positive value, or 0 when there is none; for example,
            // 120, -5, 300 and 200 give 120.
            if (resultList.Count == 0)
            {
                buffTime = 0;
            }
            else
            {
                buffTime = resultList.Min();
            }

        }

        return StringFormatter.FormatTime(buffTime);
    }

    public int Progress()
    {
        // A zero duration returns 1 before the division is reached.
        if (duration == 0)
        {
            return 1;
        }

        return (int)(1 - (buffTime / duration));
    }
}
