/*
 * Shows one arena's summary row. SetData copies the arena record into labels, places up to five
 * best-reward icons and stores the end and bonus timestamps. UpdateTime runs once per second from
 * Awake and turns those timestamps into a countdown, showing or hiding the enter button and the
 * bonus-time widgets. Entering is reported as the arena id through enterHandler.
 */
using UnityEngine;
using PrivetorUtilities;

public class DragonArenaEntryItem : ListItem
{
    public delegate void RequestEnterHandler(int arenaId);

    public RequestEnterHandler enterHandler;

    static public string TypeName = "DragonArenaEntryItem";

    // Head Text
    [AutoBind]
    public UILabel lblArenaName;
    [AutoBind]
    public UILabel lblArenaCountDown;
    [AutoBind]
    public UILabel lblArenaDescription;
    [AutoBind]
    public UILabel lblArenaFreeLeftText;
    [AutoBind]
    public UILabel lblArenaFreeLeft;

    // Fight Status
    [AutoBind]
    public UILabel lblResultWin;
    [AutoBind]
    public UILabel lblResultLost;
    [AutoBind]
    public UILabel lblResultMatchLeft;
    [AutoBind]
    public UILabel lblResultMatchLeftText;

    // Best Rewards
    [AutoBind]
    public UILabel lblBestRewardText;
    [AutoBind]
    public LoadTexture texBestRewardItem;
    
    // Ranking and Score
    [AutoBind]
    public UILabel lblArenaRankText;
    [AutoBind]
    public UILabel lblArenaRank;
    [AutoBind]
    public UILabel lblArenaScore;
    [AutoBind]
    public UILabel lblWinStreak;
    [AutoBind]
    public UILabel lblChain;
    [AutoBind]
    public UISprite sprChain;

    [AutoBind]
    public UISprite sprEnterButton;

    [AutoBind]
    public UISprite sprWin;

    [AutoBind]
    public UISprite sprLose;

    [AutoBind]
    public UILabel lblEnterText;

    public UIAnchorAdjustor adjustor;

    /// <summary>
    /// Record last passed to SetData, whose id is what EnterArena sends. _end_at and _chain_end_at
    /// are copied from it and compared by UpdateTime against ApplicationVO.CurrentServerTime on
    /// each tick.
    /// </summary>
    DragonArenaProxy.DragonArenaBaseInfoVO _item;
    int _end_at, _chain_end_at;

    /// <summary>
    /// Reward icon layout: icon i sits at x = x_offset + i * space and y = -y_offset. With the
    /// defaults, the third icon (i = 2) lands at (169.3, 263.2).
    /// </summary>
    public float y_offset = -263.2f;
    public float x_offset = 31.3f;
    public float space = 69f;

    private void EnterArena()
    {
        // Does nothing until a handler is assigned and SetData has stored a record.
        if (enterHandler != null && _item != null)
        {
            enterHandler(_item.id);
        }
    }

    public void Awake()
    {
        // Calls UpdateTime at once and then every second. Both timestamps stay 0 until SetData
        // runs, so the countdown, enter button and bonus widgets stay hidden until then.
        InvokeRepeating("UpdateTime", 0f, 1f);
    }

    public void Reset()
    {
        // Stops the repeating UpdateTime calls started in Awake.
        CancelInvoke("UpdateTime");
    }

    public void SetData(DragonArenaProxy.DragonArenaBaseInfoVO item)
    {
        _item = item;
        _end_at = item.end_at;
        _chain_end_at = item.chain;
        lblArenaName.text = DI18n.T(item.title);
        lblArenaDescription.text = DI18n.T(item.desc);
        lblArenaFreeLeftText.text = DI18n.T("dialogs.dragonarena.arenalist.freetimes");
        

        lblEnterText.text = DI18n.T("dialogs.dragonarena.arenalist.enter");

        lblArenaFreeLeft.text = item.times.ToString();

        // A zero count is shown as a dash instead of 0. The same rule applies below to losses,
        // matches left, rank, score and winning streak.
        if(item.fight_info["win"] != 0)
            lblResultWin.text = DI18n.T("dialogs.dragonarena.w") + ": " + item.fight_info["win"].ToString();
        else
            lblResultWin.text = DI18n.T("dialogs.dragonarena.w") + ": -";
        if (item.fight_info["lose"] != 0)
            lblResultLost.text = DI18n.T("dialogs.dragonarena.l") + ": " + item.fight_info["lose"].ToString();
        else
            lblResultLost.text = DI18n.T("dialogs.dragonarena.l") + ": -";
        if(item.fight_info["left_time"] != 0)
        {
            lblResultMatchLeft.text = item.fight_info["left_time"].ToString();
            lblResultMatchLeftText.text = DI18n.T("dialogs.dragonarena.matchleft");
        }
        else
        {
            lblResultMatchLeft.text = "-";
            lblResultMatchLeftText.text = DI18n.T("dialogs.dragonarena.matchleft");
        }            
            
        lblBestRewardText.text = DI18n.T("dialogs.dragonarena.arenalist.bestrewards");

        if (item.rank != 0)
        { 
            lblArenaRank.text = item.rank.ToString();
            lblArenaRankText.text = DI18n.T("dialogs.dragonarena.myrank");
        }
        else
        {
            lblArenaRank.text = "-";
            lblArenaRankText.text = DI18n.T("dialogs.dragonarena.myrank");
        }
        
        if (item.point != 0)
            lblArenaScore.text = DI18n.T("dialogs.dragonarena.score") + ": " + item.point.ToString();
        else
            lblArenaScore.text = DI18n.T("dialogs.dragonarena.score") + ": - ";
        if (item.win_streak != 0)
            lblWinStreak.text = DI18n.T("dialogs.dragonarena.winningstreak") + ": " + item.win_streak.ToString();
        else
            lblWinStreak.text = DI18n.T("dialogs.dragonarena.winningstreak") + ": -";

        int i = 0;
        // i counts the icons already placed, and breaking once it passes 4 caps the row at five
        // rewards (i = 0 to 4).
        foreach (string rewardid in item.best_rewards.Keys)
        {
            if (i > 4)
                break;

            ItemManifestVO vo = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(rewardid);

            // Each icon is a clone of texBestRewardItem, parented to this row and scaled to a
            // fixed 64 by 64.
            LoadTexture obj = Instantiate(texBestRewardItem) as LoadTexture;
            obj.spriteName = vo.icon;
            obj.transform.parent = gameObject.transform;
            obj.transform.localPosition = new Vector3(x_offset + i * space, -y_offset, 0f);
            obj.transform.localScale = new Vector3(64, 64, 1);

            obj.gameObject.SetActive(true);
            i++;
        }

        // Re-runs the anchor layout after the labels and icons have changed.
        adjustor.UpdateLayout();
    }

    void UpdateTime()
    {
        // A non-positive end time hides both the countdown and the enter button.
        if (_end_at > 0)
        {
            // left is the end time minus the current server time. For example, _end_at 1000 at
            // server time 940 gives 60, which is formatted and keeps the button visible. A
            // negative value clears the text and hides the button, while exactly 0 still counts as
            // open.
            int left = _end_at - (int)ApplicationVO.CurrentServerTime;
            if (left < 0)
            {
                lblArenaCountDown.text = string.Empty;
                sprEnterButton.gameObject.SetActive(false);
            }
            else
            {
                lblArenaCountDown.text = string.Empty + StringFormatter.FormatTime2(left);
                sprEnterButton.gameObject.SetActive(true);
            }
        }
        else
        {
            lblArenaCountDown.text = string.Empty;
            sprEnterButton.gameObject.SetActive(false);
        }

        // The bonus period follows the same rule: the chain sprite and label show only while
        // _chain_end_at is positive and not yet passed.
        if (_chain_end_at > 0)
        {
            int left = _chain_end_at - (int)ApplicationVO.CurrentServerTime;
            if (left < 0)
            {
                sprChain.gameObject.SetActive(false);
                lblChain.gameObject.SetActive(false);
            }
            else
            {
                sprChain.gameObject.SetActive(true);
                lblChain.gameObject.SetActive(true);
                lblChain.text = DI18n.T("dialogs.dragonarena.bonustime") + ": " + StringFormatter.FormatTime3(left, false);
            }
        }
        else
        {
            sprChain.gameObject.SetActive(false);
            lblChain.gameObject.SetActive(false);
        }
    }
}
