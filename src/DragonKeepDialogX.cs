/*
 * Drives the dragon keep dialog: a top area with the dragon's name, level, experience bar, four
 * gear slots and a cover table for picking a dragon, and a bottom tab panel whose stats, skill and
 * feed pages are copied from prefabs in Awake. SetData stores the dragon details that later
 * refreshes read, fills the pages and redraws the bar at once. UpdateExp either redraws directly
 * or runs an iTween value tween whose onupdate and oncomplete callbacks move bar and level across
 * level boundaries, while Update runs the caller's callback after the level-up particles finish.
 * Gear, tab and cover clicks are passed on as events.
 */
using System;
using UnityEngine;
using System.Collections;
using PrivetorUtilities;

public class DragonKeepDialogX : UIPageMediator
{
    /// <summary>
    /// Page identifiers passed to the tab panel in InitBottom, one per bottom tab in the order
    /// stats, skills, feed.
    /// </summary>
    public const string DRAGON_KEEP_STATS_TAB = "dragonKeepStatsTab";
    public const string DRAGON_KEEP_SKILL_TAB = "dragonKeepSkillTab";
    public const string DRAGON_KEEP_FEED_TAB = "dragonKeepFeedTab";

    /// <summary>
    /// Events re-raised from child controls or clicks; each is invoked only when it has
    /// subscribers.
    /// </summary>
    public event EventHandler<ListItem.ItemEventArgs> OnEditNameHandler;
    public event EventHandler<ListItem.ItemEventArgs> EquipGearHander;
    public event EventHandler OnEnterDragonKeepHandler;
    public event EventHandler OnEnterDragonTrainHandler;
    public event EventHandler<ButtonsListNavigation.EventArgs> OnNavigationButtonSelectedHandler;
    public event EventHandler GUIHandler;

    public DragonKeepController dragonController;

    //上方
    public UILabel lblTitle;
    public UIImageButton btnEdit;      

    public UIImageButton btnEnterDragonKeep;
    public UITexture dragonImage;

    public GameObject GearGroup;
    
    public GearItem chest;
    public GearItem helmet;
    public GearItem tail;
    public GearItem claw;

    public UILabel lblDragonLevel;     //current level
    public UISlider levelProgress;     //progress bar
    /// <summary>
    /// Shows current/total experience, or the max-level text once OnMaxLevel applies.
    /// </summary>
    public UILabel lblTime;
    public GameObject trainGroup;
    public UIImageButton btnTrain;
    public UILabel lblTrain;
    /// <summary>
    /// Level-up particles, replayed by onupdate each time the bar wraps and watched by Update to
    /// run the tween callback.
    /// </summary>
    public ParticleSystem upgradeEfect;

    public LoadTexture shadowImg;
    public LoadTexture eggImg;
    public CoverTable dragonCoverTable;
    public Transform dragonSelectionMask;
    public Transform btm_bg;
 
    //下方
    public DragonKeepTab tabPanel;

    /// <summary>
    /// Prefabs copied in InitBottom; the copies go in the hidden fields below and are what the rest
    /// of the class talks to.
    /// </summary>
    public DragonKeepStats dragonKeepStatsPrefab;
    public DragonKeepSkill dragonKeepSkillPrefab;
    public DragonKeepFeed dragonKeepFeedPrefab;
    
    [HideInInspector]
    public DragonKeepStats dragonKeepStats;
    [HideInInspector]
    public DragonKeepSkill dragonKeepSkill;
    [HideInInspector]
    public DragonKeepFeed dragonKeepFeed;

    /// <summary>
    /// Details of the shown dragon, set by SetData; several helpers read it without a null check,
    /// so their callers check first or run only from a tween started after such a check.
    /// </summary>
    private DragonDetailsVO dragonDetail;

    public DragonEggKeep dragonEggKeep;
    
    #region animation
    /// <summary>
    /// Tween start position as a level plus a fraction: ani_init_lv is the level and ani_init_value
    /// the exp/total ratio within it, e.g. level 3 at 60% is 3 + 0.6.
    /// </summary>
    private float ani_init_value;
    private int ani_init_lv;
    /// <summary>
    /// True while the exp tween runs; blocks a second tween and is cleared by oncomplete or by a
    /// direct UpdateExp.
    /// </summary>
    private bool running_ani = false;
    #endregion
    
    /// <summary>
    /// Caller callback from UpdateExp, run by Update once the level-up effect has finished while
    /// showEffect is set.
    /// </summary>
    private System.Action tweenComplete = null;
    private bool showEffect;
    
    /// <summary>
    /// Receives the selected cover item's dragon value from OnDragonSelected.
    /// </summary>
    public Action<string> DragonSelectedHandler = null;

    /// <summary>
    /// Top widgets and gear events are wired, then the cover-table handlers, then the bottom pages
    /// are built; the pages must exist before SetData calls into them.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        InitTop();
        dragonCoverTable.OnSelectHandler += OnDragonSelected;
        dragonCoverTable.OnUnSelectHandler += OnDragonDeselected;
        InitBottom();
    }

    private void InitTop()
    {
        lblTime.effectDistance = new Vector2(2, 2);
        // All four gear slots share EquipGear, which passes on the sender and args so the receiver
        // can tell the slots apart.
        chest.buy += EquipGear;
        helmet.buy += EquipGear;
        tail.buy += EquipGear;
        claw.buy += EquipGear;
        
        // The effect starts hidden; PlayLevelUpAnim turns it on.
        upgradeEfect.gameObject.SetActive(false);
    }

    private void InitBottom()
    {
        tabPanel.Navigation.ButtonSelected += OnNavigationButtonSelected;
        tabPanel.Navigation.Width = 612;

        // Each page is a fresh copy; SetData and other callers use these copies, not the prefabs.
        dragonKeepStats = Instantiate(dragonKeepStatsPrefab) as DragonKeepStats;
        dragonKeepSkill = Instantiate(dragonKeepSkillPrefab) as DragonKeepSkill;
        dragonKeepFeed = Instantiate(dragonKeepFeedPrefab) as DragonKeepFeed;

        // Index and identifier pairs fix the tab order; tab captions come from localization keys.
        tabPanel.AddPageAt(0, DRAGON_KEEP_STATS_TAB, DI18n.T("common.profile"), dragonKeepStats.gameObject);
        tabPanel.AddPageAt(1, DRAGON_KEEP_SKILL_TAB, DI18n.T("common.skills"), dragonKeepSkill.gameObject);
        tabPanel.AddPageAt(2, DRAGON_KEEP_FEED_TAB, DI18n.T("common.feed"), dragonKeepFeed.gameObject);

        tabPanel.OpenPageAt(0);
        
        // The egg view is hidden from the start and this class never activates it.
        dragonEggKeep.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the details even when null but then returns before touching any widget; otherwise
    /// fills the stats and skill pages, title and gear, and redraws the bar without animation,
    /// which also stops any running tween and clears the stored callback.
    /// </summary>
    public void SetData(DragonDetailsVO dragonDetail, bool hasArmor, bool isNewRealm)
    {
        this.dragonDetail = dragonDetail;
        if (dragonDetail == null) return;
        dragonKeepStats.SetData(this.dragonDetail, isNewRealm);
        dragonKeepSkill.Show(this.dragonDetail.dragonType);

        SetDragonName();
        UpdateArmors(hasArmor);
        UpdateAttr(this.dragonDetail.CurrentLevel);

        UpdateExp(false, false);
        // Start point for the next animated UpdateExp.
        ani_init_value = (float)this.dragonDetail.CurrentExp / (float)this.dragonDetail.TotalExp;
        ani_init_lv = this.dragonDetail.CurrentLevel;
    }

    /// <summary>
    /// With no argument the title is the dragon's own name; with a type it is a localized name
    /// keyed on the lowercased type, e.g. "Water" reads common.dragon-name.water.
    /// </summary>
    public void SetDragonName(string dragonType = null)
    {
        lblTitle.text = dragonType == null? dragonDetail.dragonVO.name : DI18n.T("common.dragon-name."+dragonType.ToLower());
    }

    /// <summary>
    /// Fills the four gear slots from the dragon's matching pieces when armor is on, otherwise
    /// hides all four; assigning Data does not change a slot's visibility.
    /// </summary>
    public void UpdateArmors(bool hasArmor)
    {
        if (hasArmor && dragonDetail != null)
        {
            GreatDragon dragon = dragonDetail.dragonVO;

            chest.Data = dragon.Body;
            helmet.Data = dragon.Helmet;
            tail.Data = dragon.Tail;
            claw.Data = dragon.Claw;
        }
        else
        {
            chest.gameObject.SetActive(false);
            helmet.gameObject.SetActive(false);
            tail.gameObject.SetActive(false);
            claw.gameObject.SetActive(false);
        }
    }

    //propertise anim
    public void UpdateExp(bool ani = false, bool showEffect =false, Action tweenComplete = null)
    {
        // Both values are stored before any early return, so even a call ignored because a tween
        // is running replaces the effect flag and callback.
        this.showEffect = showEffect;
        this.tweenComplete = tweenComplete;
        // Animated path: tweens the combined level+fraction position from the stored start to the
        // current one.
        if (ani && dragonDetail != null)
        {
            if(running_ani) return;
            float to_value = (float)dragonDetail.CurrentExp / (float)dragonDetail.TotalExp;
            // Distance is the levels gained plus the change in fraction, e.g. 0.6 at level 3
            // moving to 0.25 at level 4 gives 0.25 - 0.6 + 1 = 0.65.
            float distance = (1 * (to_value - ani_init_value + (dragonDetail.CurrentLevel - ani_init_lv)));
            // No forward movement means nothing to animate, and the bar is left as drawn.
            if (distance <= 0) return;
            Hashtable table = new Hashtable();
            table.Add("name", "updateExp");
            table.Add("from", 0);
            table.Add("to", distance);
            // The tween takes 0.3 s per level of distance, 0.195 s in the example above.
            table.Add("time", distance * .3f);
            // iTween calls onupdate and oncomplete on this GameObject by method name, so these
            // strings must match the private methods below.
            table.Add("onupdate", "onupdate");
            table.Add("oncomplete", "oncomplete");
            iTween.ValueTo(gameObject, table);
            running_ani = true;
        }
        else
        {
            try
            {
                // Stops the named exp tween if there is one; any exception from this is swallowed
                // so the direct redraw still runs.
                iTween.StopByName("updateExp");
            }
            catch (System.Exception)
            { }
            
            // Null details leave the tween stopped but the widgets untouched.
            if (dragonDetail == null) return;
            SetDragonLevel(dragonDetail.CurrentLevel);

            float to_value = (float)dragonDetail.CurrentExp / (float)dragonDetail.TotalExp;
            // The drawn position becomes the start for the next animated call.
            ani_init_value = to_value;
            ani_init_lv = dragonDetail.CurrentLevel;

            lblTime.text = dragonDetail.CurrentExp + "/" + dragonDetail.TotalExp;
            // With a zero total the ratio is not a finite number, so the bar gets 0 instead.
            SetProgress(dragonDetail.TotalExp ==0?0: to_value);
            // Full or overflowing experience switches the bar to the max sprite.
            if (dragonDetail.TotalExp <= dragonDetail.CurrentExp)
            {
                levelProgress.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
            }
            else
            {
                levelProgress.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress";
            }
            // Runs last so the max-level text and full bar override what was just drawn.
            OnMaxLevel();
            running_ani = false;
        }
    }

    /// <summary>
    /// Called by iTween with v from 0 up to the distance; t is the absolute position, its whole
    /// part counts levels gained and t2 is the fraction within the level, e.g. start 0.6 at level 3
    /// with v 0.5 gives t 1.1, bar 0.1, level 4.
    /// </summary>
    private void onupdate(float v)
    {
        float t = ani_init_value + v;
        float t2 = t - (int) t;
        int distance_level = (int)(t - t2);

        // A new fraction below the drawn one means the bar wrapped past a level, so the level-up
        // effect replays.
        if (levelProgress.sliderValue > t2)
        {
            PlayLevelUpAnim();
        }
        SetProgress(t2);
        int lv = ani_init_lv + distance_level;
        // Landing exactly on the boundary one level above the current level shows the previous
        // level with a full bar, e.g. 0.5 at level 3 tweening to a full level 3 ends at t 1.0, lv
        // 4, drawn as level 3 at 100%.
        if (lv == dragonDetail.CurrentLevel + 1 && t2 == 0)
        {
            SetDragonLevel(lv - 1);
            SetProgress(1);
        }
        else
        {
            SetDragonLevel(ani_init_lv + distance_level);
        }
        // The label shows the final values for the whole tween, not interpolated ones.
        lblTime.text = dragonDetail.CurrentExp+"/"+dragonDetail.TotalExp;
    }

    /// <summary>
    /// Switching the object off before on makes the re-enable start the effect over even if it is
    /// already showing.
    /// </summary>
    private void PlayLevelUpAnim()
    {
        upgradeEfect.gameObject.SetActive(false);
        upgradeEfect.gameObject.SetActive(true);
    }

    /// <summary>
    /// At tween end the reached position becomes the next start, the sprite and max-level state are
    /// applied and the running flag is cleared before the final level is drawn.
    /// </summary>
    private void oncomplete()
    {
        ani_init_value = (float)dragonDetail.CurrentExp / (float)dragonDetail.TotalExp;
        ani_init_lv = dragonDetail.CurrentLevel;
        // Unlike the direct path, full experience here also forces the bar to 1.
        if (dragonDetail.TotalExp <= dragonDetail.CurrentExp)
        {
            SetProgress(1);
            levelProgress.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
        }
        else
        {
            levelProgress.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress";
        }
        OnMaxLevel();
        running_ani = false;
        SetDragonLevel(dragonDetail.CurrentLevel);
    }

    /// <summary>
    /// Polls each frame: once the particles are active and stopped while showEffect is set, it runs
    /// the stored callback, clears the flag and hides the effect, so the callback fires once.
    /// </summary>
    public void Update()
    {
        if (showEffect && upgradeEfect.gameObject.activeInHierarchy && upgradeEfect.isStopped)
        {
            if (tweenComplete != null)
            {
                tweenComplete();
            }
            showEffect = false;
            upgradeEfect.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// A level equal to the number of level templates counts as max, so the label shows the max
    /// text and the bar is asked to show full.
    /// </summary>
    private void OnMaxLevel()
    {
        if (dragonDetail.CurrentLevel == dragonDetail.template.Count)
        {
            lblTime.text = DI18n.T("common.max");
            levelProgress.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
            SetProgress(1);
        }
    }

    /// <summary>
    /// Experience exactly at the total with no upgrade item needed is shown as the next level, e.g.
    /// level 5 at 100/100 reads as level 6.
    /// </summary>
    private void SetDragonLevel(int currentLevel)
    {
        int lv = currentLevel;
        if (dragonDetail.CurrentExp == dragonDetail.TotalExp && !dragonDetail.NeedUpgradeItem)
        {
            lv = currentLevel + 1;
        }

        lblDragonLevel.text = DI18n.T("common.level-abbreviation") + lv.ToString();
    }

    /// <summary>
    /// Mirrors SetDragonLevel: in that same full-without-item state the bar shows empty with
    /// 0/total whatever value is passed, as if the next level had begun.
    /// </summary>
    private void SetProgress(float sliderValue)
    {
        if (dragonDetail.CurrentExp == dragonDetail.TotalExp && !dragonDetail.NeedUpgradeItem)
        {
            levelProgress.sliderValue = 0; 
            lblTime.text = "0/" + dragonDetail.TotalExp;
        }
        else
        {
            levelProgress.sliderValue = sliderValue;
        }
    }

    public void UpdateAttr(int level)
    {
     
    }


    /// <summary>
    /// Raises OnEditNameHandler with the dragon type as the item.
    /// </summary>
    private void OnEditName()
    {
        if (OnEditNameHandler != null)
        {
            OnEditNameHandler(this, new ListItem.ItemEventArgs(dragonDetail.dragonType));
        }
    }

    /// <summary>
    /// Sends the guidance-close notification before forwarding the gear click with the slot's own
    /// sender and args.
    /// </summary>
    private void EquipGear(object sender, ListItem.ItemEventArgs e)
    {
        ApplicationFacade.Instance.SendNotification("closedialog_guidance_task");
        if (EquipGearHander != null)
        {
            EquipGearHander(sender, e);
        }
    }

    private void OnEnterDragonKeep()
    {
        if (OnEnterDragonKeepHandler != null)
        {
            OnEnterDragonKeepHandler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only when someone listens, it closes this dialog through the dialogs proxy and then raises
    /// the train event.
    /// </summary>
    private void OnTrainDragon()
    {
        if (OnEnterDragonTrainHandler != null)
        {
            DialogsProxy DialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            DialogProxy.CloseDialogByID("dragon_keep_dialogx");
            OnEnterDragonTrainHandler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Passes tab selections through unchanged.
    /// </summary>
    private void OnNavigationButtonSelected(object sender, ButtonsListNavigation.EventArgs e)
    {
        if (OnNavigationButtonSelectedHandler != null)
        {
            OnNavigationButtonSelectedHandler(sender, e);
        }
    }

    public void OnDestory()
    {
    }

    /// <summary>
    /// Items that are not DragonQuestDialogItem are ignored; a matching item is highlighted and its
    /// vo.dragon value goes to DragonSelectedHandler.
    /// </summary>
    public void OnDragonSelected(CoverItem item)
    {
        DragonQuestDialogItem dragonItem = item as DragonQuestDialogItem;
        if (dragonItem != null) dragonItem.Highlight(true);
        if (DragonSelectedHandler != null && dragonItem != null) DragonSelectedHandler(dragonItem.vo.dragon);
    }

    public void OnDragonDeselected(CoverItem item)
    {
        DragonQuestDialogItem dragonItem = item as DragonQuestDialogItem;
        if (dragonItem != null) dragonItem.Highlight(false);
    }

    /// <summary>
    /// Steps the cover table one back, clamped to the first cover with no wrap-around: at seq 0 it
    /// reselects index 0.
    /// </summary>
    public void OnPrevDragon()
    {
        dragonCoverTable.SelectIndex(Mathf.Clamp(dragonCoverTable.seq - 1, 0, dragonCoverTable.covers.Count - 1));
    }

    /// <summary>
    /// Steps forward the same way, stopping at the last cover.
    /// </summary>
    public void OnNextDragon()
    {
        dragonCoverTable.SelectIndex(Mathf.Clamp(dragonCoverTable.seq + 1, 0, dragonCoverTable.covers.Count - 1));
    }

    /// <summary>
    /// Moves only the mask's local z between two fixed values; x and y are kept.
    /// </summary>
    public void SetSelectionMask(bool mask)
    {
        Vector3 maskPosition = dragonSelectionMask.localPosition;
        if (mask)
        {
            maskPosition.z = -20;
        }
        else
        {
            maskPosition.z = 2.55f;
        }
        dragonSelectionMask.localPosition = maskPosition;
    }
}
