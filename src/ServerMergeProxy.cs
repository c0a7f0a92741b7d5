/*
 * Holds the player's server-merge state in a PureMVC proxy. It requests merge details and rewards
 * from the server through DServerConnection, keeps successful replies in SMVO and SMPOP, and
 * announces them with notifications. JoinNewRealm reads SMVO, so GetServerMergeMessage must have
 * succeeded before it is called. Accepting a merge builds an FTEData with the source and target
 * realm ids for SERVER_MERGE_SUCCESS, while declining sends a request whose reply is not acted on.
 * The nested classes describe the JSON shapes of these requests and replies.
 */
using System.Collections.Generic;
using System.Text;
using PureMVC.Patterns;

public class ServerMergeProxy : Proxy
{
    /// <summary>
    /// new hides the inherited NAME; the same value is passed to the base constructor as this
    /// proxy's name.
    /// </summary>
    public new const string NAME = "ServerMergeProxy";
    private ServerMergeVO _SMVO;
    public ServerMergeProxy() : base(NAME) { }

    public ServerMergeVO SMVO
    {
        get { return _SMVO; }
    }

    /// <summary>
    /// Set only by GetServerMergeBonus; the protected setter also lets subclasses replace it.
    /// </summary>
    public ServerMergedPopupVO SMPOP
    {
        get;
        protected set;
    }

    /// <summary>
    /// Stores the reply and sends SERVER_MERGE_MESSAGE only when result is true; otherwise SMVO
    /// keeps its previous value, which is null before any success.
    /// </summary>
    public void GetServerMergeMessage()
    {
        string point = string.Format("merge_servers.json");
        DServerConnection.instance.Get<ServerMergeVO>(point, (response) =>
        {
            if (response.result)
            {
                _SMVO = response;
                SendNotification("SERVER_MERGE_MESSAGE", response);
            }
        }, null, true, true, false);
    }

    /// <summary>
    /// Mirrors GetServerMergeMessage for the rewards endpoint: SMPOP changes and SERVER_MERGE_BONUS
    /// is sent only when result is true.
    /// </summary>
    public void GetServerMergeBonus()
    {
        string point = string.Format("merge_servers/rewards.json");
        DServerConnection.instance.Get<ServerMergedPopupVO>(point, (response) =>
        {
            if (response.result)
            {
                SMPOP = response;
                SendNotification("SERVER_MERGE_BONUS", response);
            }
        }, null, true, true, false);
    }

    public void JoinNewRealm(string realm_id)
    {
        string point = string.Format("merge_servers/agree.json");
        var args = new Dictionary<string, string>();
        args.Add("major_realm_id", realm_id);
        // With exactly one player listed, the POST goes out through SendRequest without the
        // major_realm_id argument; with any other count, Post sends realm_id in args.
        if (SMVO.players.Count == 1)
        {
            DServerConnection.instance.SendRequest<ResponseVO>(point, null, DRequestMethodType.POST, (response) =>
            {
                if (response.result.success)
                {
                    FTEData fteData = new FTEData();
                    fteData.fromRealmId = realm_id;
                    // The numeric target id becomes a string, so 12 gives "12", matching the
                    // string type of fromRealmId.
                    fteData.targetRealmId = response.result.target_realm_id.ToString();
                    SendNotification("SERVER_MERGE_SUCCESS", fteData);
                }
            }, null, true, true, false, true);
        }
        else
        {
            DServerConnection.instance.Post<ResponseVO>(point, args, (response) =>
            {
                if (response.result.success)
                {
                    FTEData fteData = new FTEData();
                    fteData.fromRealmId = realm_id;
                    fteData.targetRealmId = response.result.target_realm_id.ToString();
                    SendNotification("SERVER_MERGE_SUCCESS", fteData);
                }
            }, null, true, true, false, true);
        }
    }

    /// <summary>
    /// Posts a refusal; the reply is ignored whether or not it succeeds, and no notification is
    /// sent.
    /// </summary>
    public void DisagreeJoinNewRealm()
    {
        string point = string.Format("merge_servers/disagree.json");
        DServerConnection.instance.SendRequest<ResponseVO>(point, null, DRequestMethodType.POST, (response) =>
        {
            if (response.result.success)
            {
            }
        }, null, true, true, false, true);
    }

    public class UserInfoVO
    {
        public string name;
        public string realm;
        public string realm_id;
        public int level;
        public long might;
        public string last_login_date;
        public override string ToString()
        {
            return "user info is " + name + " " + realm + " " + level + " " + might + " " + last_login_date + "\n";
        }
    }

    public class ItemVO
    {
        public string item;
        public int count;
        public override string ToString()
        {
            return "items is " + item + " " + count + "\n";
        }
    }

    public class RewardVO
    {
        public List<ItemVO> items;
        public override string ToString()
        {
            StringBuilder strbuilder = new StringBuilder();
            foreach (var vo in items)
            {
                strbuilder.Append(vo.ToString());
            }
            return strbuilder.ToString();
        }
    }

    public class ServerMergeVO
    {
        public string new_realm_name;
        public List<UserInfoVO> players;
        public RewardVO rewards;
        public bool result;
        /// <summary>
        /// Writes one line per player, followed by the reward lines from RewardVO.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strbuilder = new StringBuilder();
            foreach (var vo in players)
            {
                strbuilder.Append(vo.ToString());

            }
            strbuilder.Append(rewards.ToString());
            return strbuilder.ToString();
        }
    }

    public class ServerMergedPopupVO
    {
        public bool result;
        public string new_realm_name;
        public RewardVO rewards;
        public CompensationsVO compensation;
    }

    public class CompensationsVO
    {
        public Dictionary<string, int> units;
        public Dictionary<string, int> items;
        public Dictionary<string, int> resources;
        public List<GeneralVO> generals;
        public Dictionary<int, int> dragon_food;
        public List<DragonArmorVO> armors;
    }

    public class GeneralVO
    {
        public string name;
        public int quality;
        public int level;
    }

    public class DragonArmorVO
    {
        public string name;
        public string armor_type;
        public int armor_type_id;
        public int prefix_display_id;
        public int suffix_display_id;
    }

    /// <summary>
    /// Reply to the agree and disagree requests; result.success gates the success notification, and
    /// target_realm_id is read only when the agree request succeeds.
    /// </summary>
    public class ResponseVO : BaseVO
    {
        public RVO result;
        public class RVO
        {
            public bool success;
            public int target_realm_id;
        }
    }

    /// <summary>
    /// Sent with SERVER_MERGE_SUCCESS; fromRealmId is the realm_id the caller passed in, not a
    /// value read from SMVO.
    /// </summary>
    public class FTEData
    {
        public string fromRealmId;
        public string targetRealmId;
    }
}
