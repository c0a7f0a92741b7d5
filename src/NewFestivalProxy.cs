/*
 * Holds the festivals from the "activities" CSV that are active at the current server time. The
 * proxy is reached through the PureMVC facade under NAME. LoadConfig fills the list, marks it
 * initialised and then sends one of two notifications, depending on whether the festival named by
 * Festival is active. Three of the query methods check that same festival through IsEnjoy. The
 * other query methods return false unconditionally.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NewFestivalVO
{
	public string name;
	public int start;
	public int end;
	
	public bool IsEnjoying(int curTimestamp)
	{
		// Both bounds are exclusive, so a time exactly equal to start or end counts as not active.
		return curTimestamp < end && curTimestamp > start;
	}
}

public class NewFestivalProxy : PureMVC.Patterns.Proxy
{
	new public const string NAME = "NewFestivalDay";
    public const string Festival = "anniversary5th";
    private Dictionary<string, NewFestivalVO> festivalList;
    private static NewFestivalProxy _instance;
    
	private bool bInited;

    public bool IsInitCompleted { 
		get{
			return this.bInited;
		}
		}

    public static NewFestivalProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                // Resolved lazily from the facade; if the proxy is not registered yet, this stays
                // null and is looked up again on the next access.
                _instance = ApplicationFacade.Instance.RetrieveProxy(NAME) as NewFestivalProxy;
            }
            return _instance;
        }
    }

    public NewFestivalProxy():base(NAME)
    {
        festivalList = new Dictionary<string, NewFestivalVO>();
        bInited = false;
    }

    public void LoadConfig(string gds_group)
    {
        // Clearing first means a reload replaces the list rather than adding to it.
        festivalList.Clear();
        CSVReader.ReadCSV<CSV_NewFestival>("activities", gds_group, 
            delegate (KBN.DataTable.DataTable table){
                table.Each(delegate (KBN.DataTable.IDataItem item){

                CSV_NewFestival entry = item as CSV_NewFestival;
                
                string start = entry.start;
                string end = entry.end;
                int startTimeStamp = ToTimeStamp(start);
                int endTimeStamp = ToTimeStamp(end);

                // Only rows active right now, strictly between start and end, are kept. Rows that
                // are expired or not yet started are dropped at load time and never re-checked.
                if (ApplicationVO.CurrentServerTime < endTimeStamp && ApplicationVO.CurrentServerTime > startTimeStamp)
                {
                    NewFestivalVO vo = new NewFestivalVO();
                    vo.name = entry.name;
                    vo.start = startTimeStamp;
                    vo.end = endTimeStamp;
                    
                    // Dictionary.Add throws on a repeated name, so two active rows with the same
                    // name abort the rest of the callback.
                    festivalList.Add(vo.name, vo);
                }
            });
            
            // Set only after every row is parsed; a malformed time string throws earlier and
            // leaves IsInitCompleted false.
            bInited = true;

            // Exactly one notification is sent per load, chosen by whether the Festival entry is
            // active.
            if (IsEnjoyingFestival())
            {
                this.SendNotification("new_christmas_enjoying");
            }
            else
            {
                this.SendNotification("add_normal_dummy_shop");
            }

        }
        , null, true, new int[] { 0 }
        );

    }

    /// <summary>
    /// Expects five dash-separated integers: year, month, day, hour and minute. They are read as
    /// UTC with zero seconds, and the result is the whole seconds since the Unix epoch, cast to
    /// int. A missing field throws IndexOutOfRangeException, and a non-numeric one throws
    /// FormatException.
    /// </summary>
    private int ToTimeStamp(string customFormateTime)
    {
        string[] timeArray = customFormateTime.Split('-');
		
		int year = Int32.Parse(timeArray[0]);
		int month = Int32.Parse(timeArray[1]);
		int day = Int32.Parse(timeArray[2]);
		int hour = Int32.Parse(timeArray[3]);
		int min = Int32.Parse(timeArray[4]);
		
        DateTime tt1 = new DateTime(year, month, day, hour, min, 0, DateTimeKind.Utc);
        DateTime tt2 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        int timeStamp = (int)(tt1 - tt2).TotalSeconds;
        return timeStamp;
    }

    public NewFestivalVO GetFestival(string name)
    {
        if (festivalList.ContainsKey(name))
        {
            return festivalList[name];
        }

        return null;
    }
    
	public bool IsEnjoyingFestival()
    {
		return this.IsEnjoy();
    }
	
	/// <summary>
	/// Always false, regardless of the loaded list.
	/// </summary>
	public bool IsEnjoyingDragonKeep()
    {
		return false;
    }
	
	public bool IsEnjoyingFortress()
    {
		return false;
    }
	
	public bool IsEnjoyingCityBg()
    {
		return false;
    }
	
	public bool IsEnjoyingDummy()
    {
        return false;
    }
	
	public bool IsEnjoyingMainChromeUI()
    {
		return this.IsEnjoy();
    }
	
	public bool IsEnjoyingFestivalAndNewDailyLoginUI()
    {
		return this.IsEnjoy();
    }
	
	private bool IsEnjoy()
    {
        // Returns false when the Festival entry was not loaded or was filtered out as inactive.
        NewFestivalVO vo = this.GetFestival(NewFestivalProxy.Festival);
        if (vo != null)
        {
            return vo.IsEnjoying(ApplicationVO.CurrentServerTime);
        }

        return false;
    }
}
