/// <summary>
/// PureMVC proxy that requests ava_glory_towers/flagpole and, when the reply names an alliance,
/// marks it shown and sends "leadertop". Instance asks the facade for the registered proxy until a
/// lookup returns one, then keeps it.
/// </summary>
public class AvALeaderTopProxy : PureMVC.Patterns.Proxy
{
    public const string NAME = "avaleadertop";
    private static AvALeaderTopProxy _avaLeaderTopProxy;
    public bool isshow;
    public bool isfeature = true;
    public AllianceTopFlagResponse flagResponse;
    public AvALeaderTopProxy() : base (NAME) { }

    public static AvALeaderTopProxy Instance
    {
        get
        {
            if (_avaLeaderTopProxy == null)
            {
                _avaLeaderTopProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as AvALeaderTopProxy;
            }
            return _avaLeaderTopProxy;
        }
    }
    /// <summary>
    /// 获取到联盟旗子消息
    /// </summary>
    public void GetAllianceFlag()
    {
        // isshow is cleared first and is set again only by a reply with an alliance name, so it
        // stays false on an Es server or when the flagpole is empty.
        isshow = false;
        if (ApplicationVO.IsEsServer()) {
            return;
        }
        string url = "ava_glory_towers/flagpole";
        DServerConnection.instance.Get<AllianceTopFlagResponse>(url, delegate (AllianceTopFlagResponse response)
        {
            flagResponse = response;
            // flagResponse is stored even when no alliance name comes back.
            if(response.result.flagpole.alliance_name != null)
            {
                isshow = true;
                isfeature = true;
                flagResponse = response;
                SendNotification("leadertop");
            }
        }, null, false, true, false);
    }

    public class AllianceTopFlagResponse : BaseVO
    {
        public Result result;

        public class Result
        {
            public Flagpole flagpole;
            public class Flagpole
            {
                public string alliance_name;
                public AllianceVO.FlagVO alliance_flag;
            }
        }
    }
}
