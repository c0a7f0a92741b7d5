/*
 * Keeps the client-side state of an alliance-versus-alliance battle map and applies server
 * responses and socket pushes to it. SignUp and CheckSignUp record registration, SignIn loads the
 * player's own troops and marches, RequestTiles loads wild tiles and player camps, and
 * RequestAllMarches loads other players' marches. The player's own marches live in AvAMarches,
 * Marches and MarchJobs, and other players' marches live in the lists ending in 2. Each time a raw
 * AvAMarch list changes, the matching March and JobVO lists are rebuilt from it. Most socket
 * handlers do nothing unless the battle map view is open.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PrivetorUtilities;

public class AvABattleDelegate
{
    /// <summary>
    /// Marches from other players that arrived while AvAMarches2 was already at
    /// Max_marches_quantity. CheckOtherMarches moves them into the visible list as room frees up,
    /// and CleanUp and RequestAllMarches empty it.
    /// </summary>
    List<AvAMarch> overFlowMarches2 = null;
    /// <summary>
    /// Score of the tile that the latest Abandon request is for. It is computed before the request
    /// is sent and added to the player's score when the server confirms.
    /// </summary>
    private int m_scoreOfAbandonedTile = 0;

    /// <summary>
    /// Socket copies of the player's own marches, keyed by march id, waiting to replace the
    /// matching entry in AvAMarches. TryUpdateMarchFromSocket applies each one and removes it.
    /// </summary>
    private Dictionary<int, AvAMarch> m_socketMarchesToUpdate = new Dictionary<int, AvAMarch>();
    /// <summary>
    /// Maps a march id to the Time.realtimeSinceStartup value of the first TryUpdateMarchFromSocket
    /// call that found no socket copy for it. A later arrival for that id is applied at once.
    /// </summary>
    private Dictionary<int, float> TryUpdateMarchFromSocketButFailed = new Dictionary<int, float>();

    /// <summary>
    /// -1 means the limit has not been read yet. Max_marches_quantity fills it on first access and
    /// keeps it after that.
    /// </summary>
    int max_marches_quantity = -1;

    /// <summary>
    /// Server reply from "ava/me/sign_up" and "ava/me". sign_up tells whether the player is
    /// registered, and err_msg is a translation key used when sign_up is false.
    /// </summary>
    public class SignUpResult
    {

        public bool sign_up;
        public string err_msg;

        public int event_round_id;

        public MyAlliance my_alliance_rank;

        public Dictionary<string,System.Object> err_ext_info;    //基本的error需要的额外的信息

        public string ava_error;

        public int tier = 2;//1宗师 2守护者
        public class MyAlliance
        {
            public int score;
            public int rank;
            public int realm_id;
            public Alliance ava_alliance;

            public class Alliance
            {
                public int id;
                public string name;
                public AllianceVO.FlagVO flag;
            }
        }
    }

    /// <summary>
    /// A player on the battle map. x and y give the camp position that Tiles.GetCamp matches on,
    /// and ava_copy_id and ava_copy_index are copied into the chat proxy when sign-in succeeds.
    /// </summary>
    public class Player
    {
        public string name;
        public int id;
        public int x;
        public int y;
        public long might;
        public int ava_alliance_id;
        public int score;
        public int ava_copy_id;
        public int ava_copy_index;
    }

    /// <summary>
    /// Server reply from "ava/me/sign_in". When sign_in is true, units, player and marches become
    /// the troop pool, the player record and the list of own marches.
    /// </summary>
    public class SignInResult
    {
        public bool sign_in;
        public string err_msg;
        public Player player;
        public Dictionary<string, int> units;

        public List<AvAMarch> marches;
        public int tier;//1宗师 2守护者
        public Dictionary<string,System.Object> err_ext_info;    //基本的error需要的额外的信息
    }

    /// <summary>
    /// Raw march record as sent by the server and by sockets. type holds a server class string such
    /// as "Ava::March::Attack", run_at is the server time at which the march ends, and job_id links
    /// it to a JobVO.
    /// </summary>
    public class AvAMarch
    {
        public int id;
        public string type;
        public int from_x;
        public int from_y;
        public int to_x;
        public int to_y;
        public int dragon_id;
        public int general_id;
        public int general_template_id;
        public int run_at;
        public Dictionary<string, int> units;
        public Dictionary<string, int> unit_levels;
        public int duration;
        public int status;

        public int job_id;

        public int ava_alliance_id;
        public int ava_player_id;
    }
    /// <summary>
    /// An occupied wild tile. It is matched by x and y, not by any id, and the owner fields and
    /// last_update_at are overwritten in place by UpdateTile.
    /// </summary>
    public class Tile
    {
        public int x;
        public int y;
        public int ava_player_id;
        public int ava_alliance_id;
        public int last_update_at;
    }
    /// <summary>
    /// Map snapshot from "ava/maps/player_and_wilds". Both lookups are linear scans by coordinates
    /// that return the first match or null, so both lists must be non-null before either is called.
    /// </summary>
    public class Tiles
    {
        public List<Tile> wilds;
        public List<Player> players;

        public Tile GetWild(int x, int y)
        {
            for (int i = 0; i < wilds.Count; i++)
            {
                if (wilds[i].x == x && wilds[i].y == y)
                    return wilds[i];
            }

            return null;
        }

        public Player GetCamp(int x, int y)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].x == x && players[i].y == y)
                    return players[i];
            }

            return null;
        }
    }
    /// <summary>
    /// Reply to a single march request. UpdateMarch(MarchResult) treats it as an error only when
    /// march is null and error is true.
    /// </summary>
    public class MarchResult
    {
        public AvAMarch march;
        public bool error;
        public string err_msg;
        public string msg;
        public Dictionary<string,System.Object> err_ext_info;    //基本的error需要的额外的信息
    }
    public class MarchListResult
    {
        public List<AvAMarch> marches;
    }
    /// <summary>
    /// Socket payload that sets the might of one alliance in the AvA proxy's peer group list,
    /// matched by id.
    /// </summary>
    public class SocketAllianceMight
    {
        public int id;
        public long might;
    }
    /// <summary>
    /// Unit type to count for troops still in the city. It is set from sign-in and city-return data
    /// and lowered each time a new march is sent out.
    /// </summary>
    public Dictionary<string, int> TroopPool { get; set; }
    /// <summary>
    /// The signed-in player's record. Socket handlers that check for own marches and the list
    /// adapters for other players read its id and ava_alliance_id, so they need it set by SignIn
    /// first.
    /// </summary>
    public Player PlayerPlayer { get; set; }
    public List<AvAMarch> AvAMarches { get; set; }
    public List<March> Marches { get; set; }
    public List<JobVO> MarchJobs { get; set; }

    public List<March> ViewedMarches { get; set; }

    /// <summary>
    /// Ids of dragons that own marches currently hold. Each one has also been marked as out of the
    /// city through updateDragon.
    /// </summary>
    [System.NonSerialized]
    private HashSet<int> m_dragonsInUse = new HashSet<int>();
    public HashSet<int> DragonsInUse{ get { return m_dragonsInUse; } }

    /// <summary>
    /// Marches of other players that are shown on the map. Their count is kept at or below
    /// Max_marches_quantity, and Marches2 and MarchJobs2 are rebuilt from this list.
    /// </summary>
    public List<AvAMarch> AvAMarches2 { get; set; }
    public List<March> Marches2 { get; set; }
    public List<JobVO> MarchJobs2 { get; set; }

    private Tiles m_tiles;
    public Tiles TilesTiles { get { return m_tiles; } }

    /// <summary>
    /// True once a RequestTiles reply has been stored. CleanUp sets it back to false.
    /// </summary>
    public bool TilesInitialized { get { return m_tiles != null; } }

    private SignUpResult m_signUpResult = null;

    /// <summary>
    /// False both before any sign-up data arrives and after CleanUp, which clears the flag but
    /// keeps the last result object.
    /// </summary>
    public bool AlreadySignUp
    {
        get { return m_signUpResult == null ? false : m_signUpResult.sign_up; }
    }

    public SignUpResult LastSignUpResult
    {
        get { return m_signUpResult; }
        set { m_signUpResult = value; }
    }

    public bool RoundChangeHint { get; set; }

    int m_lastRoundIdOnEnterMap = -1;  // 用來判斷那時是第幾輪是不是進入下一輪了

    /// <summary>
    /// eventRound for AvA battle
    /// </summary>
    public int LastRoundIdOnEnterMap
    {
        get { return m_lastRoundIdOnEnterMap; }
        // A change is reported only when an earlier round id is known. Setting 5 and then 6 raises
        // RoundChangeHint, while the first value set over -1 does not. Nothing in this class
        // resets the hint to false.
        set
        {
            if (m_lastRoundIdOnEnterMap != -1 && m_lastRoundIdOnEnterMap != value)
            {
                RoundChangeHint = true;
            }
            m_lastRoundIdOnEnterMap = value;
        }
    }

    /// <summary>
    /// Finds the dragon type string by reverse lookup of the id in DragonConstants.DRAGON_IDS. It
    /// then marks the city's dragon as outside the city when reserve is true and back in the city
    /// when reserve is false. An id with no entry is ignored silently.
    /// </summary>
    void updateDragon(int dragonId, bool reserve)
    {
        string dragonType = null;

        foreach (KeyValuePair<string, int> entry in DragonConstants.DRAGON_IDS)
        {
            if (entry.Value == dragonId)
            {
                dragonType = entry.Key;
                break;
            }
        }

        if (string.IsNullOrEmpty(dragonType))
        {
            return;
        }

        CityProxy cp = ApplicationFacade.Instance.RetrieveProxy("cityProxy") as CityProxy;

        // 龙是全局的东西
        GreatDragon dragon = cp.City.GetDragonByType(dragonType);

        if (dragon != null)
        {
            dragon.is_in_city = !reserve;
        }
    }

    void reserveDragon(int dragonId)
    {
        updateDragon(dragonId, true);
    }

    void releaseDragon(int dragonId)
    {
        updateDragon(dragonId, false);
    }

    /// <summary>
    /// Drops the player's own march lists, returns every held dragon to the city and notifies
    /// CITY_UPDATED so city views redraw. Tiles, the troop pool and other players' marches are left
    /// alone.
    /// </summary>
    public void UnlockGeneralsAndDragons()
    {
        AvAMarches = null;
        Marches = null;
        MarchJobs = null;

        // releaseDragon does not touch the set, so the set can be looped over here and then
        // cleared afterwards.
        foreach (var id in m_dragonsInUse)
        {
            releaseDragon(id);
        }

        m_dragonsInUse.Clear();

        // 需要刷新一遍
        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        ava.SendNotification("CITY_UPDATED");
    }

    /// <summary>
    /// Resets all battle state so that a later sign-in starts from scratch. Dragons are only
    /// removed from the set and are not passed to releaseDragon. The cached march limit and the
    /// last round id are kept, so a round change can still be detected after cleanup.
    /// </summary>
    public void CleanUp()
    {
        m_tiles = null;

        if (m_signUpResult != null)
        {
            m_signUpResult.sign_up = false;
        }

        TroopPool = null;
        PlayerPlayer = null;
        AvAMarches = null;
        Marches = null;
        MarchJobs = null;
        AvAMarches2 = null;
        Marches2 = null;
        MarchJobs2 = null;
        ViewedMarches = null;
        overFlowMarches2 = null;
        m_socketMarchesToUpdate.Clear();
        TryUpdateMarchFromSocketButFailed.Clear();
        m_dragonsInUse.Clear();
    }

    /// <summary>
    /// Searches the player's own marches first and then other players' marches for the one whose
    /// avaJobId equals the job id. Both Marches and Marches2 must be non-null, and the method
    /// returns null when neither list has a match.
    /// </summary>
    public March GetMarch(JobVO vo)
    {
        for (int i = 0; i < Marches.Count; ++i)
        {
            if (Marches[i].avaJobId == vo.id)
            {
                return Marches[i];
            }
        }

        for (int i = 0; i < Marches2.Count; ++i)
        {
            if (Marches2[i].avaJobId == vo.id)
            {
                return Marches2[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the might on PlayerPlayer and on the player's own entry in the tile snapshot. Both
    /// PlayerPlayer and m_tiles must already be loaded.
    /// </summary>
    public void updatePlayerMight(long might)
    {
        PlayerPlayer.might = might;

        for (int i = 0; i < m_tiles.players.Count; ++i)
        {
            if (m_tiles.players[i].id == PlayerPlayer.id)
            {
                m_tiles.players[i].might = might;
                break;
            }
        }
    }

    /// <summary>
    /// Returns -1 when the tile snapshot is not loaded and 0 when it is loaded but does not list
    /// that player, so callers can tell the two cases apart.
    /// </summary>
    public long GetPlayerMightById(int playerId)
    {
        if (TilesTiles == null || TilesTiles.players == null)
        {
            return -1;
        }

        Player player = TilesTiles.players.Find(delegate (Player _player)
        {
            if (_player != null && _player.id == playerId)
            {
                return true;
            }
            return false;
        });

        return player == null ? 0 : player.might;
    }

    /// <summary>
    /// The AvA mediator's map GameObject must exist and be active in the hierarchy for the view to
    /// count as open. The socket handlers use this to drop pushes while the map is hidden.
    /// </summary>
    private bool isAvAMapActive()
    {
        var avaMeditor = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;

        if (avaMeditor == null || avaMeditor.Map == null || !avaMeditor.Map.activeSelf)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike most handlers this one runs even when the map is closed, so the snapshot stays
    /// current as long as it is loaded.
    /// </summary>
    public void HandleSocket_PlayerMight(Player player)
    {
        if (m_tiles == null || player == null)
        {
            return;
        }

        for (int i = 0; i < m_tiles.players.Count; ++i)
        {
            if (m_tiles.players[i].id == player.id)
            {
                m_tiles.players[i].might = player.might;
                break;
            }
        }
    }

    /// <summary>
    /// Updates might on the AvA proxy's alliance list, not on local state. The update is skipped
    /// when the proxy has no peer group data loaded.
    /// </summary>
    public void HandleSocket_AllianceMight(SocketAllianceMight might)
    {
        AvAProxy _avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

        if(_avaProxy.PeerGroupAlliances == null){
            return;
        }

        for (int i = 0; i < _avaProxy.PeerGroupAlliances.alliances.Count; ++i)
        {
            if (_avaProxy.PeerGroupAlliances.alliances[i].id == might.id)
            {
                _avaProxy.PeerGroupAlliances.alliances[i].might = might.might;
                break;
            }
        }
    }

    /// <summary>
    /// Moves of the signed-in player are ignored here, and every other player's move is passed to
    /// the AvA proxy to relocate on the map.
    /// </summary>
    public void HandleSocket_PlayerLocation(Player player)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (PlayerPlayer == null || player == null)
        {
            return;
        }

        if (player.id == PlayerPlayer.id)
        {
            return;
        }

        // 防止回自己
        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        ava.OnChartedWarpComplete(player);

    }

    /// <summary>
    /// Updates or adds the occupied tile and then asks the map view to redraw.
    /// </summary>
    public void HandleSocket_WildOccupy(Tile tile)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (m_tiles == null)
        {
            return;
        }

        UpdateTile(tile);
        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        ava.SendNotification("updatemapview", false);
    }

    /// <summary>
    /// Removes the first wild tile at the given coordinates, if there is one, and redraws the map.
    /// </summary>
    public void HandleSocket_WildAbandon(int tileId, int x, int y)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (m_tiles == null)
        {
            return;
        }

        for (int i = 0; i < m_tiles.wilds.Count; ++i)
        {
            if (m_tiles.wilds[i].x == x && m_tiles.wilds[i].y == y)
            {
                m_tiles.wilds.RemoveAt(i);
                break;
            }
        }

        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        ava.SendNotification("updatemapview", false);
    }

    /// <summary>
    /// Stores the socket copy and applies it straight away. Because the copy has just been stored,
    /// TryUpdateMarchFromSocket cannot record a failure, and any older failure record for this
    /// march is then dropped.
    /// </summary>
    public void HandleSocket_Back_March(AvAMarch march, Tile tile)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (m_tiles == null)
        {
            return;
        }

        m_socketMarchesToUpdate[march.id] = march;
        TryUpdateMarchFromSocket(march.id);

        if (TryUpdateMarchFromSocketButFailed.ContainsKey(march.id))
        {
            TryUpdateMarchFromSocketButFailed.Remove(march.id);
        }
    }

    /// <summary>
    /// Adds or refreshes another player's march. The tile is updated before the own-march check, so
    /// a push about the player's own march still updates the map tile.
    /// </summary>
    public void HandleSocket_March(AvAMarch march, Tile tile)
    {
        //只有打开AvA界面才接收这条消息
        if (!isAvAMapActive())
        {
            return;
        }
        if (march == null)
            return;
        if (PlayerPlayer == null)
        {
            return;
        }

        if (m_tiles == null)
        {
            return;
        }

        UpdateTile(tile);

        if (march.ava_player_id == PlayerPlayer.id)
        {
            return;
        }

        // If the list has just been created, i stays at 0, which equals Count. If the loop finds
        // the march, i stops below Count. In both cases i == Count afterwards means the march is
        // new.
        int i = 0;

        if (AvAMarches2 == null)
            AvAMarches2 = new List<AvAMarch>();
        else
            for (i = 0; i < AvAMarches2.Count; ++i)
            {
                if (AvAMarches2[i].id == march.id)
                {
                    AvAMarches2[i] = march;
                    break;
                }
            }

        bool toUpdateMarches2 = true;

        if (i == AvAMarches2.Count)
        {
            // A new march is added only while there is room and only when it has more than 2
            // seconds left. With a limit of 100 and 100 marches visible, it goes to the overflow
            // list instead, once per march id.
            if (AvAMarches2.Count < Max_marches_quantity)
            {
                if (march.run_at > ApplicationVO.CurrentServerTime + 2)
                {
                    AvAMarches2.Add(march);
                }
                else
                {
                    toUpdateMarches2 = false;
                }
            }
            else
            {
                toUpdateMarches2 = false;
                if (overFlowMarches2 == null)
                    overFlowMarches2 = new List<AvAMarch>();
                bool theSameFound = false;
                for (int j = 0; j < overFlowMarches2.Count; ++j)
                {
                    if (march.id == overFlowMarches2[j].id)
                    {
                        theSameFound = true;
                        break;
                    }
                }
                if (!theSameFound)
                    overFlowMarches2.Add(march);
            }
        }

        // The adapted lists are rebuilt only when AvAMarches2 actually gained or replaced an
        // entry.
        if (toUpdateMarches2)
        {
            Marches2 = AvAMarchToMarchAdapt(AvAMarches2);
            MarchJobs2 = AvAMarchToJobAdapt(AvAMarches2, false);
        }
    }

    /// <summary>
    /// Drops other players' marches whose run_at has passed, both visible and overflow, and then
    /// refills the visible list from the end of the overflow list. Nothing is refilled when no
    /// overflow list exists yet, because of the early return.
    /// </summary>
    public void CheckOtherMarches()
    {
        if (AvAMarches2 == null)
            return;

        int now = ApplicationVO.CurrentServerTime;

        for (int i = AvAMarches2.Count - 1; i >= 0; --i)
        {
            if (now >= AvAMarches2[i].run_at)
            {
                AvAMarches2.RemoveAt(i);
            }
        }

        if (overFlowMarches2 == null)
            return;

        for (int i = overFlowMarches2.Count - 1; i >= 0; --i)
        {
            if (overFlowMarches2[i].run_at <= ApplicationVO.CurrentServerTime)
            {
                overFlowMarches2.RemoveAt(i);
            }
        }

        int currentMarches = AvAMarches2.Count;

        // The check here and the refill amount below both use
        // Max_marches_quantity. With a limit of 80 and 70 visible marches, need = 10.
        if (currentMarches < Max_marches_quantity)
        {
            int need = Max_marches_quantity - currentMarches;
            int overflowLen = overFlowMarches2.Count;
            int available = overflowLen;
            int actuall = Mathf.Min(need, available);
            // Takes the last `actuall` entries of the overflow list from the end. With 4 entries
            // and a need of 10, actuall is 4 and i runs from 3 down to 0. Each entry goes back
            // through HandleSocket_March with no tile, so the map-open check and the run_at check
            // apply again.
            for (int i = overflowLen - 1, min_remove_i = overflowLen - actuall; i >= min_remove_i; --i)
            {
                HandleSocket_March(overFlowMarches2[i], null);
                overFlowMarches2.RemoveAt(i);
            }
        }
    }

    public void RemoveOtherMarch(int marchId)
    {
    }

    /// <summary>
    /// Only stores the socket copy of an own march and does not apply it. It is applied right away
    /// only if an earlier TryUpdateMarchFromSocket for this id found nothing and left a failure
    /// record. player must be non-null because its might is read.
    /// </summary>
    public void HandleSocket_MarchArrive(AvAMarch march, Player player)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (m_tiles == null)
        {
            return;
        }

        updatePlayerMight(player.might);

        //先记下任务ID
        m_socketMarchesToUpdate[march.id] = march;

        if (TryUpdateMarchFromSocketButFailed.ContainsKey(march.id))
        {
            TryUpdateMarchFromSocketButFailed.Remove(march.id);
            TryUpdateMarchFromSocket(march.id);
        }
    }

    /// <summary>
    /// When one of the player's own marches reaches the city, the troop pool is replaced with the
    /// server's unit counts and the march is removed. Its dragon, if any, is released before
    /// CITY_UPDATED is sent. A march id that is not in the list changes nothing.
    /// </summary>
    public void HandleSocket_MarchToCity(AvAMarch march, Dictionary<string, int> units)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        //返回城市
        if (AvAMarches != null)
        {
            int index = -1;
            for (int i = 0; i < AvAMarches.Count; ++i)
            {
                if (march.id == AvAMarches[i].id)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                TroopPool = units;
                AvAMarches.RemoveAt(index);
                Marches = AvAMarchToMarchAdapt(AvAMarches);
                MarchJobs = AvAMarchToJobAdapt(AvAMarches, true);

                if (march.dragon_id != 0)
                {
                    releaseDragon(march.dragon_id);
                    m_dragonsInUse.Remove(march.dragon_id);
                }

                AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
                ava.SendNotification("CITY_UPDATED");
            }
        }
    }

    /// <summary>
    /// Replaces the matching own march with the server's copy and rebuilds the adapted lists. If a
    /// socket copy of that march is still waiting, it is replaced too, so a later
    /// TryUpdateMarchFromSocket does not bring back older data. The notifications are sent even
    /// when nothing matched.
    /// </summary>
    public void HandleSocket_MarchAbandon(AvAMarch march)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        if (AvAMarches == null)
            return;

        for (int i = 0; i < AvAMarches.Count; ++i)
        {
            if (AvAMarches[i].id == march.id)
            {
                AvAMarches[i] = march;
                Marches = AvAMarchToMarchAdapt(AvAMarches);
                MarchJobs = AvAMarchToJobAdapt(AvAMarches, true);

                if (m_socketMarchesToUpdate.ContainsKey(march.id))
                {
                    m_socketMarchesToUpdate[march.id] = march;
                }
            }
        }

        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        ava.SendNotification("updatemapview", false);
        ava.SendNotification("CITY_UPDATED");
    }

    //占领的行军被玩家主动打败
    public void HandleSocket_MarchBeaten(AvAMarch march, Player player)
    {
        if (!isAvAMapActive())
        {
            return;
        }

        HandleSocket_MarchAbandon(march);

        if (player != null)
        {
            updatePlayerMight(player.might);
        }
    }

    public void HandleSocket_AllianceBoost(AvAProxy.AllianceBoost boost)
    {
    }

    /// <summary>
    /// Like HandleSocket_PlayerMight, this updates the snapshot without checking whether the map is
    /// open. player must be non-null.
    /// </summary>
    public void HandleSocket_UpdatePlayerScore(Player player)
    {
        if (m_tiles == null)
        {
            return;
        }

        for (int i = 0; i < m_tiles.players.Count; ++i)
        {
            if (m_tiles.players[i].id == player.id)
            {
                m_tiles.players[i].score = player.score;
                break;
            }
        }
    }

    /// <summary>
    /// Needs m_tiles loaded. An existing tile at the same coordinates keeps its object and takes
    /// the new owner fields, so references held elsewhere see the change. Otherwise the incoming
    /// object itself is appended.
    /// </summary>
    void UpdateTile(Tile tile)
    {
        if (tile == null)
            return;
        bool toSearchToAdd = false;
        for (int i = 0; i < m_tiles.wilds.Count; ++i)
        {
            if (m_tiles.wilds[i].x == tile.x && m_tiles.wilds[i].y == tile.y)
            {
                m_tiles.wilds[i].ava_alliance_id = tile.ava_alliance_id;
                m_tiles.wilds[i].ava_player_id = tile.ava_player_id;
                m_tiles.wilds[i].last_update_at = tile.last_update_at;
                toSearchToAdd = true;
                break;
            }
        }
        if (!toSearchToAdd)
            m_tiles.wilds.Add(tile);  //加到最后
    }
    /// <summary>
    /// True while a socket copy of this own march is waiting to be applied by
    /// TryUpdateMarchFromSocket.
    /// </summary>
    public bool IsHaveMarchesToUpdate(int marchId)
    {
        return m_socketMarchesToUpdate.ContainsKey(marchId);
    }

    public void ClearBI()
    {
        TryUpdateMarchFromSocketButFailed.Clear();
    }

    public void CheckAvaMarchBI()
    {
    }

    /// <summary>
    /// Applies a waiting socket copy to the player's own march list and notifies the city and map
    /// views. When nothing is waiting and isOther is false, it records the time of the first failed
    /// attempt, so a later HandleSocket_MarchArrive applies the copy as soon as it comes. A
    /// repeated failure keeps the earlier time.
    /// </summary>
    public void TryUpdateMarchFromSocket(int marchId, bool isOther = false)
    {
        if (m_socketMarchesToUpdate.ContainsKey(marchId))
        {
            // If the own list is not loaded, the waiting copy is kept for a later call.
            if (AvAMarches == null)
                return;

            for (int i = 0; i < AvAMarches.Count; ++i)
            {
                if (AvAMarches[i].id == marchId)
                {
                    //大退消息
                    Dictionary<string, int> tmp_units = AvAMarches[i].units;
                    Dictionary<string, int> tmp_unit_levels = AvAMarches[i].unit_levels;

                    // The socket copy replaces the entry, but units and unit_levels are taken from
                    // the old entry, so the socket copy's own unit dictionaries are discarded.
                    AvAMarches[i] = m_socketMarchesToUpdate[marchId];
                    AvAMarches[i].units = tmp_units;
                    AvAMarches[i].unit_levels = tmp_unit_levels;
                    m_socketMarchesToUpdate.Remove(marchId);
                    break;
                }
            }
            Marches = AvAMarchToMarchAdapt(AvAMarches);
            MarchJobs = AvAMarchToJobAdapt(AvAMarches, true);

            AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            ava.SendNotification("CITY_UPDATED");
            ava.SendNotification("updatemapview", false);
        }
        else if (!isOther && !TryUpdateMarchFromSocketButFailed.ContainsKey(marchId))
        {
            TryUpdateMarchFromSocketButFailed.Add(marchId, Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// Checks the player's might against the "player_power" limit in the AvA limit table before
    /// calling the server. With a limit of 500000 and a might of 400000, an error with that limit
    /// is shown and no request is sent. On success the round id is recorded, which can set
    /// RoundChangeHint.
    /// </summary>
    public void SignUp()
    {
        System.Action<SignUpResult> SuccessCallback = delegate (SignUpResult obj) {
            // A null reply clears the registration flag on any earlier result instead of replacing
            // it.
            if (obj == null)
            {
                if (m_signUpResult != null)
                {
                    m_signUpResult.sign_up = false;
                }
                return;
            }

            m_signUpResult = obj;
            LastRoundIdOnEnterMap = obj.event_round_id;

            AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            ava.MyTier = obj.tier;

            if (!m_signUpResult.sign_up)
            {
                ShowErr(DI18n.T(obj.err_msg, obj.err_ext_info));
            }
            else
            {
                ToasterProxy toaster = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toaster.ShowMessage(DI18n.T("ava.signup-successed"), "toaster_i");
            }
        };

        ErrorCallBack SigUpErrorCallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        int AvaConditionLimit = CSVReader.DT_AVA_LIMIT.GetItem<CSV_Limit>("player_power").value;
        Dictionary<string, object> content = new Dictionary<string, object>();
        if (PlayerProxy.Instance.PlayerVO.might < AvaConditionLimit)
        {
            content.Add("powerlimit", AvaConditionLimit);
            string err = DI18n.T("ava.warning.notenoughplayerpower", content);
            ShowErr(err);
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        DServerConnection.instance.Post<SignUpResult>("ava/me/sign_up", param, SuccessCallback, SigUpErrorCallBack);
    }

    /// <summary>
    /// Reads the current registration with GET "ava/me". Unlike SignUp it does not update
    /// LastRoundIdOnEnterMap. The callback gets the stored result on success and null on a request
    /// error, but it is not called at all when the reply body is null.
    /// </summary>
    public void CheckSignUp(System.Action<SignUpResult> whatToDoAfterCheckSignUp, bool showLoadingScreen = true)
    {
        System.Action<SignUpResult> SuccessCallback = delegate (SignUpResult obj) {
            if (obj == null)
                return;

            m_signUpResult = obj;
            AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            ava.MyTier = obj.tier;

            if (whatToDoAfterCheckSignUp != null)
                whatToDoAfterCheckSignUp(m_signUpResult);
        };

        ErrorCallBack SigUpErrorCallBack = delegate(ErrorVO vo) {
            if (whatToDoAfterCheckSignUp != null)
                whatToDoAfterCheckSignUp(null);

            if (vo != null && vo.result != null)
            {
                ShowErr(vo.result.title);
            }
        };

        DServerConnection.instance.Get<SignUpResult>("ava/me", SuccessCallback, SigUpErrorCallBack, showLoadingScreen);
    }

    /// <summary>
    /// Loads the player's AvA state and, on success, marks every dragon on the loaded marches as
    /// held. It also sets the chat proxy's battle room ids, joins the room if asked, and creates
    /// the mail table for this copy. The full-screen AvA reconnect overlay is used only when
    /// showAvAReconnectLoading is true and the normal loading screen is off, and it is hidden again
    /// in both callbacks.
    /// </summary>
    public void SignIn(System.Action whatToDoAfterSignIn, bool showLoadingScreen = true, bool showAvAReconnectLoading = false, bool autoJoinChat = true)
    {
        System.Action<SignInResult> SuccessCallback = delegate (SignInResult obj) {
            if (obj.sign_in)
            {
                TroopPool = obj.units;
                PlayerPlayer = obj.player;
                AvAMarches = obj.marches;
                Marches = AvAMarchToMarchAdapt(obj.marches);
                MarchJobs = AvAMarchToJobAdapt(obj.marches, true);

                AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
                ava.MyTier = obj.tier;

                // The set is rebuilt from the server's march list, so dragons from an earlier
                // session are not carried over.
                m_dragonsInUse.Clear();
                foreach (var march in obj.marches)
                {
                    if (march.dragon_id != 0)
                    {
                        reserveDragon(march.dragon_id);
                        m_dragonsInUse.Add(march.dragon_id);
                    }
                }

                ava.SendNotification("CITY_UPDATED");

                ChatProxy chat = ApplicationFacade.Instance.RetrieveProxy("chat") as ChatProxy;
                chat.alliance_battle_copyId = obj.player.ava_copy_id;
                chat.alliance_battle_copyIndex = obj.player.ava_copy_index;
                chat.alliance_battle_playerId = obj.player.id;
                chat.alliance_battle_alliance_id = obj.player.ava_alliance_id;
                if (autoJoinChat)
                {
                    chat.JoinRoom_AvA();
                }

                // When a new mail table had to be created for this copy id, chat data for this
                // battle is cleared from the queues.
                bool isCreateNewDataBase = AvAMailProxy.GetInstance().CreateDBTable(chat.alliance_battle_copyId);
                if(isCreateNewDataBase)
                {
                    chat.ClearAvAPublicRoomMessagesQueue();
                    chat.ClearAvAPrivateDiscussions();
                }

                if (whatToDoAfterSignIn != null)
                    whatToDoAfterSignIn();
            }
            else
            {
                ShowErr(DI18n.T(obj.err_msg, obj.err_ext_info));
            }

            if (showAvAReconnectLoading && !showLoadingScreen)
            {
                MainContainer.Instance.avaScreenLoading.Visible = false;
            }
        };

        ErrorCallBack SigUpErrorCallBack = delegate(ErrorVO vo) {
            if (showAvAReconnectLoading && !showLoadingScreen)
            {
                MainContainer.Instance.avaScreenLoading.Visible = false;
            }

            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        if (showAvAReconnectLoading && !showLoadingScreen)
        {
            MainContainer.Instance.avaScreenLoading.Visible = true;
        }

        DServerConnection.instance.Get<SignInResult>("ava/me/sign_in", SuccessCallback, SigUpErrorCallBack, showLoadingScreen);
    }

    /// <summary>
    /// Adds a new own march or replaces one with the same id, rebuilds the adapted lists, and
    /// announces the march's job. marchIndex is valid in MarchJobs because the job list is built in
    /// the same order as AvAMarches. TroopPool must be non-null when the march is new.
    /// </summary>
    private void UpdateMarch(AvAMarch march)
    {
        if (march == null)
            return;

        if (AvAMarches == null)
            AvAMarches = new List<AvAMarch>();

        int i = 0;
        for (i = 0; i < AvAMarches.Count; ++i)
        {
            if (AvAMarches[i].id == march.id)
            {
                AvAMarches[i] = march;
                break;
            }
        }
        // After the loop, i is either the matching index or Count. Count means the march was
        // appended at that index, so i points at it either way.
        bool isNewMarch = i == AvAMarches.Count;
        if (isNewMarch)
            AvAMarches.Add(march);
        int marchIndex = i;

        Marches = AvAMarchToMarchAdapt(AvAMarches);
        MarchJobs = AvAMarchToJobAdapt(AvAMarches, true);

        // Each unit count sent is subtracted from TroopPool and the result is clamped at 0. With
        // 50 in the pool and 80 sent, the pool holds 0. Unit types not in the pool are ignored.
        // A march already in the list, such as a recalled one, is not subtracted again.
        if (isNewMarch)
        foreach (KeyValuePair<string, int> entry in march.units)
        {
            string unitType = entry.Key;
            int unitCount = entry.Value;
            if (TroopPool.ContainsKey(unitType))
            {
                TroopPool[unitType] = Mathf.Max(0, TroopPool[unitType] - unitCount);
            }
        }

        // Dragons are added to m_dragonsInUse here and reserved on the city object.
        // Release happens when the march returns to the city.
        for (i = 0; i < AvAMarches.Count; ++i)
        {
            if (AvAMarches[i].dragon_id != 0)
            {
                reserveDragon(AvAMarches[i].dragon_id);
                m_dragonsInUse.Add(AvAMarches[i].dragon_id);
            }
        }

        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // The job of the march just added or replaced is sent.
        ava.SendNotification("JOB_ADDED", MarchJobs[marchIndex]);
        ava.SendNotification("updatemapview", false);
    }

    /// <summary>
    /// Shows the server's error when no march came back. err_msg is treated as a translation key
    /// and is used before the plain msg text. Otherwise the returned march is stored. The march
    /// sound plays in both cases.
    /// </summary>
    private void UpdateMarch(MarchResult obj)
    {
        if (obj == null)
            return;

        if (obj.march == null && obj.error)
        {
            if (!string.IsNullOrEmpty(obj.err_msg))
            {
                ShowErr(DI18n.T(obj.err_msg, obj.err_ext_info));
            }
            else if (!string.IsNullOrEmpty(obj.msg))
            {
                ShowErr(obj.msg);
            }
        }
        else
        {
            UpdateMarch(obj.march);
        }

        SoundProxy sound = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
        sound.PlaySound("SFX/start_march", SoundChannel.SFX, 0);
    }

    /// <summary>
    /// Sends a march with POST "ava/march/attack". A dragon or general id of 0 is left out of the
    /// request.
    /// </summary>
    public void Attack(int to_x, int to_y, Dictionary<string, int> units, int generalId, int dragonId = 0)
    {
        System.Action<MarchResult> SuccessCallback = delegate (MarchResult obj) {
            UpdateMarch(obj);
        };

        RequestMarchJob("attack", to_x, to_y, units, SuccessCallback, generalId, dragonId);
    }

    /// <summary>
    /// Scouting marches never carry a general or a dragon.
    /// </summary>
    public void Spy(int to_x, int to_y, Dictionary<string, int> units)
    {
        System.Action<MarchResult> SuccessCallback = delegate (MarchResult obj) {
            UpdateMarch(obj);
        };

        RequestMarchJob("spy", to_x, to_y, units, SuccessCallback, 0, 0);
    }

    public void Reinforce(int to_x, int to_y, Dictionary<string, int> units, int generalId = 0)
    {
        System.Action<MarchResult> SuccessCallback = delegate (MarchResult obj) {
            UpdateMarch(obj);
        };

        RequestMarchJob("reinforce", to_x, to_y, units, SuccessCallback, generalId, 0);
    }

    /// <summary>
    /// Asks the server to recall a march. The returned march replaces the existing entry, so the
    /// troop pool is not reduced a second time.
    /// </summary>
    public void Recall(int marchId)
    {
        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        System.Action<MarchResult> SuccessCallback = delegate (MarchResult obj) {
            UpdateMarch(obj);
        };

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("ava_march_id", "" + marchId);
        DServerConnection.instance.Put<MarchResult>("ava/march/recall", param, SuccessCallback, fallBack);
    }

    /// <summary>
    /// Frees an occupied wild tile. The tile's occupation score is computed from the current wild
    /// list before the request, because the tile can be gone from the list by the time the reply
    /// arrives. On success the score is added to the player's own camp entry, a toast names the
    /// tile type, and each returned march is stored.
    /// </summary>
    public void Abandon(int x, int y)
    {
        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        System.Action<MarchListResult> SuccessCallback = delegate (MarchListResult obj) {
            for (int i = 0; i < m_tiles.players.Count; ++i)
            {
                if (m_tiles.players[i].id == PlayerPlayer.id)
                {
                    m_tiles.players[i].score += m_scoreOfAbandonedTile;
                    break;
                }
            }
            ToasterProxy toaster = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
            Dictionary<string, object> content = new Dictionary<string, object>();
            string tileType = ava.GetTileType(x, y);
            // The tile type is lower-cased to build a translation key in the form
            // "ava.map.<type>.name".
            content["wild_type"] = DI18n.T("ava.map." + tileType.ToLower() + ".name");

            toaster.ShowMessage(DI18n.T("toaster.wildabandon", content), "toaster_i");

            foreach (AvAMarch march in obj.marches)
            {
                UpdateMarch(march);
            }

            SoundProxy sound = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
            sound.PlaySound("SFX/start_march", SoundChannel.SFX, 0);

            ava.SendNotification("CITY_UPDATED");
        };

        m_scoreOfAbandonedTile = ava.ScoreDelegate.getTileOccupationScore(x, y, m_tiles.wilds);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("x", "" + x);
        param.Add("y", "" + y);

        DServerConnection.instance.Delete<MarchListResult>("ava/maps/abandon_wild", param, SuccessCallback, fallBack);
    }

    /// <summary>
    /// Fetches the marches stationed on a wild tile, keeps them adapted in ViewedMarches and opens
    /// the dialog that lists them.
    /// </summary>
    public void ViewTroops(int x, int y)
    {
        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        System.Action<MarchListResult> SuccessCallback = delegate (MarchListResult obj) {
            ViewedMarches = AvAMarchToMarchAdapt(obj.marches);

            DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dp.OpenDialog("AvA_ViewTroops", "chrome-button");
        };

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("x", "" + x);
        param.Add("y", "" + y);
        DServerConnection.instance.Get<MarchListResult>("ava/maps/wild_marches", param, SuccessCallback, fallBack);
    }

    /// <summary>
    /// Replaces the whole tile snapshot and then has the AvA proxy create the camps, before calling
    /// the optional callback. Socket handlers that need m_tiles do nothing until this succeeds.
    /// </summary>
    public void RequestTiles(System.Action whatToDoAfterReqTiles, bool showLoadingScreen = true)
    {
        System.Action<Tiles> SuccessCallback = delegate (Tiles obj) {
            m_tiles = obj;

            AvAProxy avaServer = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            avaServer.CreateCamps(true);

            if (whatToDoAfterReqTiles != null)
                whatToDoAfterReqTiles();
        };

        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        DServerConnection.instance.Get<Tiles>("ava/maps/player_and_wilds", SuccessCallback, fallBack, showLoadingScreen);
    }

    /// <summary>
    /// Reads "march_line_qty" from the AvA limit table only once and falls back to 100 when the
    /// table or row is missing. A table loaded after the first read is not picked up until the
    /// field is reset to -1.
    /// </summary>
    public int Max_marches_quantity
    {
        get
        {
            if (max_marches_quantity == -1)
            {
                max_marches_quantity = 100;
                if (CSVReader.DT_AVA_LIMIT != null && CSVReader.DT_AVA_LIMIT.Contains("march_line_qty"))
                {
                    max_marches_quantity = CSVReader.DT_AVA_LIMIT.GetItem<CSV_Limit>("march_line_qty").value;
                }
            }
            return max_marches_quantity;
        }
    }

    /// <summary>
    /// Reloads other players' marches from "ava/march/marching". Both lists are cleared before the
    /// request and again when the reply arrives. The player's own marches are skipped, so
    /// PlayerPlayer must already be set. Marches beyond the limit are dropped rather than put in
    /// the overflow list.
    /// </summary>
    public void RequestAllMarches(System.Action whatToDoAfterReqMarches)
    {
        System.Action<MarchesResult> SuccessCallback = delegate (MarchesResult obj) {
            if (AvAMarches2 == null)
                AvAMarches2 = new List<AvAMarch>();
            else
                AvAMarches2.Clear();
            foreach (AvAMarch am in obj.marches)
            {
                if (am.ava_player_id != PlayerPlayer.id)
                {
                    if(AvAMarches2.Count < Max_marches_quantity)
                        AvAMarches2.Add(am);
                    else
                        break;
                }
            }

            Marches2 = AvAMarchToMarchAdapt(AvAMarches2);
            MarchJobs2 = AvAMarchToJobAdapt(AvAMarches2, false);
            if (whatToDoAfterReqMarches != null)
                whatToDoAfterReqMarches();
        };

        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        if (AvAMarches2 != null)
            AvAMarches2.Clear();

        if (overFlowMarches2 != null)
            overFlowMarches2.Clear();

        DServerConnection.instance.Get<MarchesResult>("ava/march/marching", SuccessCallback, fallBack);
    }

    /// <summary>
    /// Returns 0 both when the pool is not loaded and when the type is not in it.
    /// </summary>
    public int GetTroopCountByType(string type)
    {
        if (TroopPool == null)
        {
            return 0;
        }

        return TroopPool.ContainsKey(type) ? TroopPool[type] : 0;
    }

    /// <summary>
    /// Builds the units parameter as a JSON object text, so {a:10, b:5} becomes {"a":10,"b":5},
    /// with keys quoted and counts written as numbers. An empty dictionary gives {}. General and
    /// dragon ids are sent only when greater than 0.
    /// </summary>
    private void RequestMarchJob(string api, int to_x, int to_y, Dictionary<string, int> units, System.Action<MarchResult> SuccessCallback, int generalId = 0, int dragonId = 0)
    {
        ErrorCallBack fallBack = delegate(ErrorVO vo) {
            if (vo.result != null)
                ShowErr(vo.result.title);
        };

        string unitsStr = "{";
        foreach (KeyValuePair<string, int> entry in units)
        {
            if (unitsStr != "{")
                unitsStr += ",";
            unitsStr += "\"" + entry.Key + "\":" + entry.Value;
        }
        unitsStr += "}";

        Dictionary<string, string> param = new Dictionary<string, string>();

        if (generalId > 0)
        {
            param.Add("general_id", "" + generalId);
        }

        if (dragonId > 0)
        {
            param.Add("dragon_id", "" + dragonId);
        }

        param.Add("to_x", "" + to_x);
        param.Add("to_y", "" + to_y);
        param.Add("units", unitsStr);

        DServerConnection.instance.Post<MarchResult>("ava/march/" + api, param, SuccessCallback, fallBack);
    }

    /// <summary>
    /// Builds a job in the "avamarch" queue that shares the march's run_at and duration, with the
    /// job id taken from march.job_id.
    /// </summary>
    private JobVO AvAMarchToJobAdapt(AvAMarch march, int ava_marchline_type)
    {
        return new JobVO()
        {
            id = march.job_id,
            queue = "avamarch",
            run_at = march.run_at,
            march_id = march.id,
            duration = march.duration,
            ava_marchline_type = ava_marchline_type
        };
    }

    /// <summary>
    /// Own marches get line type 0. For other players, marches from the player's alliance get 2 and
    /// every other alliance gets 1, which requires PlayerPlayer to be set.
    /// </summary>
    private List<JobVO> AvAMarchToJobAdapt(List<AvAMarch> marches, bool ownMarch)
    {
        List<JobVO> jobs = new List<JobVO>();

        for (int i = 0; i < marches.Count; ++i)
        {
            int ava_marchline_type = 0;
            if (!ownMarch)
            {
                if (marches[i].ava_alliance_id == PlayerPlayer.ava_alliance_id)
                    ava_marchline_type = 2;
                else
                    ava_marchline_type = 1;
            }

            jobs.Add(AvAMarchToJobAdapt(marches[i], ava_marchline_type));
        }

        return jobs;
    }

    /// <summary>
    /// Maps the server's march class strings to march types, and any string other than attack or
    /// spy becomes REINFORCE. The dragon name is read from DRAGONS at dragon_id minus 1, so id 1
    /// reads entry 0 and id 0 gives an empty name. Status 3 becomes RETREATING and every other
    /// status becomes "marching". The unit dictionaries are the same objects as in the source
    /// march.
    /// </summary>
    private March AvAMarchToMarchAdapt(AvAMarch march)
    {
        March done = new March();
        done.id = march.id;

        if (march.type == "Ava::March::Attack")
        {
            done.march_type = MarchType.ATTACK_MARCH;
        }
        else if (march.type == "Ava::March::Spy")
        {
            done.march_type = MarchType.SPY_MARCH;
        }
        else
        {
            done.march_type = MarchType.REINFORCE;
        }

        done.start_x = march.from_x;
        done.start_y = march.from_y;
        done.x = march.to_x;
        done.y = march.to_y;
        done.dragon = (march.dragon_id > 0 ? DragonConstants.DRAGONS[march.dragon_id - 1] : string.Empty);
        done.general_id = march.general_id;
        done.units = march.units;
        done.unit_levels = march.unit_levels;
        done.status = (march.status == 3 ? MarchType.RETREATING : "marching");

        done.avaJobId = march.job_id;
        done.avaGeneralTemplateId = march.general_template_id;

        done.player_id = march.ava_player_id;

        return done;
    }

    private List<March> AvAMarchToMarchAdapt(List<AvAMarch> marches)
    {
        List<March> o = new List<March>();

        for (int i = 0; i < marches.Count; ++i)
        {
            o.Add(AvAMarchToMarchAdapt(marches[i]));
        }

        return o;
    }

    /// <summary>
    /// Body of the "ava/march/marching" reply used by RequestAllMarches.
    /// </summary>
    public class MarchesResult
    {
        public List<AvAMarch> marches;
    }

    /// <summary>
    /// Opens a single-button confirmation dialog with the given text and a translated warning
    /// title.
    /// </summary>
    public void ShowErr(string err)
    {
        ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(err, DI18n.T("common.warning"), false, ConfirmationVO.CONFIRM_BIT, DI18n.T("common.confirm")));
    }
}
