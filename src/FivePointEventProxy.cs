/*
 * Holds the current five-point event record and keeps its scores in step with the server. Init
 * stores the record and announces the start only while the record's end time is after server time.
 * Donate and GetFivePointScoreResponse both call the server with the event id, copy the returned
 * player and realm scores into that same record and broadcast it as PointEventUpdated. Both read
 * the record's id, so Init must have stored a record first.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;

public class FivePointEventProxy : Proxy
{
    public new const string NAME = "fivePointEventProxy";

    /// <summary>
    /// Cached result of the facade lookup; Clear resets it so the next Instance access looks the
    /// proxy up again.
    /// </summary>
    private static FivePointEventProxy _fivePointEventProxy;

    public FivePointVo fivePointVo;
    public FivePointResponseVO fiveEventResponseVO;

    public FivePointEventProxy() : base(NAME)
    {  
    }

    public static FivePointEventProxy Instance
    {
        get
        {
            // The lookup runs only while nothing is cached; if no proxy is registered under NAME,
            // the result stays null and the lookup repeats on the next access.
            if (_fivePointEventProxy == null)
            {
                _fivePointEventProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as FivePointEventProxy;
            }

            return _fivePointEventProxy;
        }
    }

    public void Init(FivePointVo vo)
    {
        fivePointVo = vo;

        if (IsFestivalOpened())
        {
            SendNotification("PointEventStart");
        }
        
    }

    public bool IsFestivalOpened()
    {
        if(fivePointVo == null)
        {
            return false;
        }
        // The event is open only strictly before end_at, so at equal times it counts as closed.
        return fivePointVo.end_at > ApplicationVO.CurrentServerTime;
    }  

    public void Donate(System.Collections.Generic.Dictionary<string,string> donateDic)
    {
        var postJSON = new System.Collections.Generic.Dictionary<string,System.Collections.Generic.IDictionary<string,string>>();
        // The caller's fields are wrapped so the request body nests them under a single donate
        // key.
        postJSON.Add("donate",donateDic);

        DServerConnection.instance.Post<DonateResponse>("point_events/" + fivePointVo.id + "/donate", postJSON,
        (DonateResponse response)=>
        {
            fivePointVo.player_score = response.player_score;
            fivePointVo.realm_score = response.realm_score;

            System.Collections.Generic.Dictionary<string,object> dict = new System.Collections.Generic.Dictionary<string, object>();

            // The donated score fills the point placeholder in the localized toaster text.
            dict["point"] = response.score;

            ToasterProxy.ShowToaster(PrivetorUtilities.DI18n.T("pointevent.donate.toaster",dict),"toaster_i");

            // Listeners get the updated record first, then the raw donate response.
            SendNotification("PointEventUpdated",fivePointVo);

            SendNotification("PointEventDonate",response);
            
        });
    }

    public void GetFivePointScoreResponse(System.Action callback = null, bool retry = true, bool autoRetry = false)
    {
        DServerConnection.instance.Get<ScoreResponse>("point_events/" + fivePointVo.id + "/score",(ScoreResponse response)=>{

            fivePointVo.player_score = response.player_score;
            fivePointVo.realm_score = response.realm_score;

            // The caller's callback runs before PointEventUpdated is sent, so it sees the new
            // scores ahead of that notification's listeners.
            if(callback!=null)
            {
                callback();
            }
            
            SendNotification("PointEventUpdated",fivePointVo);

        },null,true,retry,autoRetry);
    }

    public static void Clear()
    {
        _fivePointEventProxy = null;
    }
}
