/*
 * Shows the entered arena's enemy list, the player's formation and the arena stats. SetData with
 * the enter response copies the enemies and their fought results into _enemies and _enemyFighted,
 * then reloads tvEnemies. Its row, count and height callbacks, set in Awake, read those two
 * collections. The two-argument overload refreshes only power and formation. Row battle requests
 * pass through RequestBattle to requestBattleHandler, and the change-formation press goes to
 * requestChangeFormation.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class DragonArenaFightListPage : MonoBehaviour, IUIPage {

    public DragonArenaFightListItem.RequestBattleHandler requestBattleHandler;

    public System.Action requestChangeFormation;

    object data;

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public event System.EventHandler OpeningComplete;
    public event System.EventHandler ClosingComplete;
    public event System.EventHandler GoBack;

    public DragonArenaFightListItem itemTemplate;
    [AutoBind]
    public UILabel lblArenaName;
    [AutoBind]
    public UILabel lblRank;
    [AutoBind]
    public UILabel lblRankValue;
    [AutoBind]
    public UILabel lblScore;
    [AutoBind]
    public UILabel lblWinningStreak;
    [AutoBind]
    public UILabel lblMatchLeft;
    [AutoBind]
    public UILabel lblMatchLeftValue;    
    [AutoBind]
    public UISprite btnChangeFormation;
    [AutoBind]
    public TableView tvEnemies;
    [AutoBind]
    public UILabel lblFreeTimesLeft;
    [AutoBind]
    public UILabel lblFreeTimesLeftValue;
    [AutoBind]
    public UILabel lblEnd;
    [AutoBind]
    public UILabel lblWin;
    [AutoBind]
    public UILabel lblLose;
    [AutoBind]
    public UILabel lblManage;
    [AutoBind]
    public UILabel lblPower;
    [AutoBind]
    public UILabel lblSkipFight;
    [AutoBind]
    public UICheckbox CbxSkipFight;

    public LoadTexture[] texDragons;
    public LoadTexture[] texFormationSlots;
    public UITexture[] texDragonLvBgs;
    public UILabel[] lblDragonLvs;

    public UIAnchorAdjustor adjustor;

    List<DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnemyVO> _enemies
            = new List<DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnemyVO>();
    /// <summary>
    /// Maps an enemy index to whether the player won that fight. An index that is absent has not
    /// been fought.
    /// </summary>
    Dictionary<int, bool> _enemyFighted = new Dictionary<int,bool>();

    public void Awake()
    {
        // The skip-fight checkbox starts from the stored isskipfight preference, and 0 (also the
        // value when none is stored) means unchecked.
        CbxSkipFight.isChecked = (PlayerPrefs.GetInt("isskipfight", 0) != 0);

        tvEnemies.itemForRowAtIndexPath = GetItem;
        tvEnemies.numOfRows = GetItemCount;
        tvEnemies.heightForRowAtIndexPath = ItemHeight;
    }

    public float itemHeight = 200f;

    public void Open()
    {
    }

    public void Close()
    {
    }

    void OnChangeFormation()
    {
        if (requestChangeFormation != null)
        {
            requestChangeFormation();
        }
    }

    void OnActivate()
    {
        // Passes the checkbox's current state to Utils.IsSetSkipFight each time this handler runs.
        Utils.IsSetSkipFight(CbxSkipFight.isChecked);
    }

    public void SetData(DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnterInfo arena, DragonArenaProxy.DragonArenaInfo curInfo)
    {
        // Both collections are rebuilt before ReloadData, so the table callbacks read the new
        // arena and not the previous one.
        _enemies.Clear();
        _enemies.AddRange(arena.enemies);

        _enemyFighted.Clear(); 
        if (arena.enemy_fighted != null)
        {
            foreach (DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnterInfo.FightedVO obj in
                    arena.enemy_fighted)
            {
                // Only win == 1 counts as a win, and any other value is stored as a loss.
                // Dictionary.Add throws if the same index appears twice.
                _enemyFighted.Add(obj.index, (obj.win == 1));
            }
        }
        tvEnemies.ResetPosition();
        tvEnemies.ReloadData();

        DragonArenaConstants.SetDragonsEx(texDragons, texFormationSlots, texDragonLvBgs, lblDragonLvs, arena.GetFormation());
        
        lblArenaName.text = DI18n.T(curInfo.baseInfo.title);
        lblFreeTimesLeft.text = DI18n.T("dialogs.dragonarena.arenalist.freetimes");
        lblFreeTimesLeftValue.text = curInfo.baseInfo.times.ToString();
        // Time left until the arena ends, by the server clock. For example, end_at 5000 at server
        // time 4400 gives 600 to format. A past end time gives a negative diff, which is passed on
        // as is.
        int diff = curInfo.baseInfo.end_at - ApplicationVO.CurrentServerTime;
        lblEnd.text = StringFormatter.FormatTime2(diff);
        // Unlike on the entry row, zero counts are shown here as 0, not as a dash.
        lblWin.text = DI18n.T("dialogs.dragonarena.w") + ": " + curInfo.baseInfo.fight_info["win"].ToString();
        lblLose.text = DI18n.T("dialogs.dragonarena.l") + ": " + curInfo.baseInfo.fight_info["lose"].ToString();
        lblMatchLeft.text = DI18n.T("dialogs.dragonarena.matchleft");
        lblMatchLeftValue.text = curInfo.baseInfo.fight_info["left_time"].ToString();
        lblRank.text = DI18n.T("dialogs.dragonarena.myrank");
        lblRankValue.text = curInfo.baseInfo.rank.ToString();
        lblScore.text = DI18n.T("dialogs.dragonarena.score") + ": " + curInfo.baseInfo.point.ToString();
        lblWinningStreak.text = DI18n.T("dialogs.dragonarena.winningstreak") + ": " + curInfo.baseInfo.win_streak.ToString();
        lblManage.text = DI18n.T("dialogs.dragonarena.fightlist.manage");
        lblSkipFight.text = DI18n.T("dialogs.dragonarena.skipanimation");
        lblPower.text = DI18n.T("dialogs.dragonarena.teampower") + ": " + curInfo.power.ToString();
        adjustor.UpdateLayout();
    }

    /// <summary>
    /// Updates only the power label and the formation slots, leaving the enemy list and arena stats
    /// as they are.
    /// </summary>
    public void SetData(Dictionary<int, string> formation, int currentPower)
    {
        lblPower.text = DI18n.T("dialogs.dragonarena.teampower") + ": " + currentPower;
        DragonArenaConstants.SetDragonsEx(texDragons, texFormationSlots, texDragonLvBgs, lblDragonLvs, formation);
    }

    ListItem GetItem(TableView tableView, int index)
    {
        // Reuses a pooled row when the table has one, otherwise creates a new row from
        // itemTemplate.
        DragonArenaFightListItem item = tableView.DequeueReusableItem(DragonArenaFightListItem.TypeName) as DragonArenaFightListItem;
        if (item == null)
        {            
            item = tableView.CreatNewItem(itemTemplate) as DragonArenaFightListItem;
        }

        // An out-of-range index returns the row without filling it.
        if (index >= 0 && index < GetItemCount(tableView) && index < _enemies.Count)
        {
            item.requestBattleHandler = RequestBattle;
            item.SetData(index, _enemies[index]);
            // Converts the fought map into SetFighted's code: a recorded win gives 1, a recorded
            // loss -1 and an unrecorded index 0. Passing 0 explicitly also clears any fought look
            // left on a reused row.
            item.SetFighted(_enemyFighted.ContainsKey(index) ? _enemyFighted[index] ? 1 : -1 : 0);            
        }

        return item;
    }

    int GetItemCount(TableView tableView)
    {
        if (_enemies == null)
        {
            return 0;
        }
        return _enemies.Count;
    }

    /// <summary>
    /// Every row has the same height, itemHeight.
    /// </summary>
    float ItemHeight(TableView tableView, int index)
    {
        return itemHeight;
    }

    void RequestBattle(int enemyidx)
    {
        if (requestBattleHandler != null)
        {
            requestBattleHandler(enemyidx);
        }
    }
}
