/*
 * Drives the dragon quest cave screen: a host sets which panel is visible through ShowCave,
 * ShowJobBreathing and ToggleTrainingModeToaster, and the dialog reports button presses back
 * through its events and delegates without acting on them itself. Awake localizes fixed labels and
 * builds the two Training views from children of goTrainingModes, and Open wires the cover table
 * callbacks that highlight dragons and report the picked one. The dragons list is the data
 * InitDragonIcons hands to the cover table, and replace is a scratch dictionary reused for
 * localized text with tokens. The unlock animation is driven by the three Animator triggers at the
 * end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class DragonQuestDialog : BasicDialog
{
    /// <summary>
    /// These events carry no data; each is raised by the matching On* method further down.
    /// </summary>
    public event System.EventHandler NextCaveHandler;

    public event System.EventHandler PrevCaveHandler;

    public event System.EventHandler PlayQuestHandler;

    /// <summary>
    /// advanced stays false for normal training and is set true only by OnAdvancedTrain.
    /// </summary>
    public class QuestEventArgs : System.EventArgs
    {
        public bool advanced;
    }

    public event EventHandler<QuestEventArgs> TrainningHandler;

    /// <summary>
    /// Receives the dragon name of the item selected in coverTable.
    /// </summary>
    public Action<string> _DragonChanged;

    public event System.EventHandler SpeedupHandler;

    public event System.EventHandler HelpHandler;

    public event System.EventHandler UnlockCaveHandler;

    /// <summary>
    /// Receives the pause flag passed to OnApplicationPause.
    /// </summary>
    public System.Action<bool> ApplicationPauseHandler;

    public GameObject goDragonPicking;
    public GameObject goTrainningProgress;
    public GameObject goLocked;

    public UILabel lblTitle;
    public GameObject bg_Mask;
    public GameObject ui_Mask;

    public UIImageButton btnCavePrev;
    public UIImageButton btnCaveNext;

    public CoverTable coverTable;
    public UIImageButton btnStart;
    public UILabel lblFreePlayRemainning;

    public UIImageButton btnSpeedup;
    public UISlider jobProgress;
    public UISlicedSprite jobFg0;
    public UISlicedSprite jobBg0;
    public UISlicedSprite jobHighlight;
    public UILabel jobTimeRemainning;
    public GameObject jobIndicator;
    public UILabel lblRuby;

    private bool isJobBreathing;

    public UILabel lbl_locked_text;
    public UILabel lbl_unlock_desc;
    public UIImageButton btnUnlockAction;
    public Animator aniUnlock;
    public UISprite icoRuby;

    public UIImageButton btnTrain;
    public GameObject goTrainingModes;

    public GameObject goFTEHighlight;
    public Training uiNormalTraining;
    public Training uiAdvancedTraining;
    public BuyRubiesButton buyRubiesButton;

    /// <summary>
    /// Holds the labels of one training mode panel, found by path under a child named after the
    /// mode, and fills them from numbers given by the host.
    /// </summary>
    public class Training
    {
        public UILabel lblMode;
        public LoadTexture ico;
        public UILabel lblExpTitle;
        public UILabel lblExpQty;
        public UILabel lblCost;
        public UISprite lutCostItem;
        public UILabel lblTime;

        /// <summary>
        /// Only the cost sprite under train_btn/Resource is optional; every other path is read
        /// without a check, so the mode child must contain them. A mode name other than normal or
        /// advanced leaves the mode title untouched.
        /// </summary>
        public void init(GameObject root, string mode)
        {
            Transform tf = root.transform.FindChild(mode);
            lblMode = tf.FindChild("train_mode/title").GetComponent<UILabel>();
            ico = tf.FindChild("train_ico").GetComponent<LoadTexture>();
            lblExpTitle = tf.FindChild("Exp/ExpTitle").GetComponent<UILabel>();
            lblExpQty = tf.FindChild("Exp/ExpValue").GetComponent<UILabel>();
            lblCost = tf.FindChild("train_btn/Label").GetComponent<UILabel>();

            Transform spriteTransform = tf.FindChild("train_btn/Resource");
            if (spriteTransform != null)
            {
                lutCostItem = spriteTransform.GetComponent<UISprite>();
            }
            
            lblTime = tf.FindChild("TimeCost/TimeValue").GetComponent<UILabel>();

            if (mode == "normal")
            {
                lblMode.text = DI18n.T("dragonquest.uitext.003");
            }
            else if (mode == "advanced")
            {
                lblMode.text = DI18n.T("dragonquest.uitext.004");
            }
            lblExpTitle.text = DI18n.T("dragonquest.uitext.005");
        }

        /// <summary>
        /// Writes one mode's reward, cost and duration; for example exp 50, item food and cost 200
        /// show +50, the food icon and 200. The item name is only turned into a sprite name when
        /// the cost sprite exists, and the raw time goes to StringFormatter.FormatTime.
        /// </summary>
        public void sync_data(int exp, string itemName, int itemCost, int time)
        {
            lblExpQty.text = "+" + exp.ToString();
            if(lutCostItem != null)
            {
                itemName = GetResourceSpriteName(itemName);
                lutCostItem.spriteName = itemName;
            }
            
            lblCost.text = itemCost.ToString();
            lblTime.text = StringFormatter.FormatTime(time);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Food" or any unknown name yields an empty
        /// sprite name.
        /// </summary>
        private string GetResourceSpriteName(string itemName)
        {
            if (itemName.Equals("ruby"))
                return "Ruby";
            else if (itemName.Equals("food"))
                return "resource_Food_icon";
            else if (itemName.Equals("wood"))
                return "resource_Wood_icon";
            else if (itemName.Equals("stone"))
                return "resource_Stone_icon";
            else if (itemName.Equals("ore"))
                return "resource_Ore_icon";
            else if (itemName.Equals("gold"))
                return "resource_Gold_icon";
            else if (itemName.Equals("man"))
                return "resource_man_icon";

            return string.Empty;
        }
    }

    /// <summary>
    /// Five is only the initial capacity; the list can hold any number of entries and
    /// InitDragonIcons passes it as is.
    /// </summary>
    public List<System.Object> dragons = new List<System.Object>(5);

    /// <summary>
    /// Token values for DI18n.T, cleared before each use so a level token never carries over into
    /// ruby text.
    /// </summary>
    private Dictionary<string, System.Object> replace = new Dictionary<string, System.Object>();

    public DragonQuestDialog()
    {

    }

    /// <summary>
    /// Localizes fixed labels and builds both training views, so goTrainingModes must have normal
    /// and advanced children by this point.
    /// </summary>
    void Awake()
    {
        base.Awake();

        lblTitle.text = DI18n.T("dialogs.title.dragon-quest");
        btnStart.label.text = DI18n.T("dialogs.dragon-quest.start");
        btnSpeedup.label.text = DI18n.T("common.speedup");

        goDragonPicking.transform.FindChild("Title").GetComponent<UILabel>().text = DI18n.T("dragonquest.uitext.001");

        uiNormalTraining = new Training();
        uiNormalTraining.init(goTrainingModes, "normal");

        uiAdvancedTraining = new Training();
        uiAdvancedTraining.init(goTrainingModes, "advanced");

        // Placeholder progress text until ShowJobBreathing supplies a job.
        jobTimeRemainning.text = DI18n.T("common.dragon-quest-name") + " 0S";



        lbl_locked_text.text = DI18n.T("dragonquest.uitext.008");
    }

    void Start()
    {
    }

    public override void Open()
    {
        base.Open();

        // Assigned rather than added, so reopening keeps one state handler, and the select and
        // deselect handlers are removed before being added so each stays registered once.
        this.coverTable.CoverTableStateHandler = HandleDragonSelectionChanged;
        this.coverTable.OnSelectHandler -= this.HandleSelectDragon;
        this.coverTable.OnSelectHandler += this.HandleSelectDragon;
        this.coverTable.OnUnSelectHandler -= this.HandleDeselectDragon;
        this.coverTable.OnUnSelectHandler += this.HandleDeselectDragon;
    }


    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Shows one cave: the arrow buttons follow the id, the panels follow the status, and isClick
    /// restarts the unlock animation from idle.
    /// </summary>
    public void ShowCave(int cave_id, int cave_status, string unlock_category, int unlock_number, bool isClick = false)
    {
        // Cave 1 shows only the next arrow and cave 5 only the previous one; any other id,
        // including ids outside 1 to 5, shows both.
        if (cave_id == 1)
        {
            btnCavePrev.gameObject.SetActive(false);
            btnCaveNext.gameObject.SetActive(true);
        }
        else if (cave_id == 5)
        {
            btnCavePrev.gameObject.SetActive(true);
            btnCaveNext.gameObject.SetActive(false);
        }
        else
        {
            btnCavePrev.gameObject.SetActive(true);
            btnCaveNext.gameObject.SetActive(true);
        }

        btnCavePrev.enabled = true;
        btnCavePrev.enabled = true;

        // Status 0 shows the locked panel and the unlock requirement over both masks, with ui_Mask
        // at 199/256 (about 0.78) alpha instead of the 236/256 (about 0.92) used by statuses 1 and
        // 2.
        if (cave_status == 0)
        {
            goDragonPicking.SetActive(false);
            goTrainingModes.SetActive(false);
            goTrainningProgress.SetActive(false);
            goLocked.SetActive(true);
            ui_Mask.SetActive(true);
            ui_Mask.GetComponent<UISprite>().alpha = 199f / 256f;
            bg_Mask.SetActive(true);
            lblFreePlayRemainning.gameObject.SetActive(false);
            _CheckUnlockRequirement(unlock_category, unlock_number);
        }
        else if (cave_status == 1)
        {
            // Status 1 offers dragon picking; status 2 below shows the running job panel instead.
            goDragonPicking.SetActive(true);
            goTrainingModes.SetActive(false);
            goTrainningProgress.SetActive(false);
            goLocked.SetActive(false);
            ui_Mask.SetActive(true);
            ui_Mask.GetComponent<UISprite>().alpha = 236f / 256f;
            bg_Mask.SetActive(false);
            lblFreePlayRemainning.gameObject.SetActive(true);
        }
        else if (cave_status == 2)
        {
            goDragonPicking.SetActive(false);
            goTrainingModes.SetActive(false);
            goTrainningProgress.SetActive(true);
            goLocked.SetActive(false);
            ui_Mask.SetActive(true);
            ui_Mask.GetComponent<UISprite>().alpha = 236f / 256f;
            bg_Mask.SetActive(false);
            lblFreePlayRemainning.gameObject.SetActive(true);
        }
        else if (cave_status == 3)
        {
            // Status 3 leaves goDragonPicking and ui_Mask as they were, so their state comes from
            // the previous call.
            goLocked.SetActive(false);
            bg_Mask.SetActive(true);
            goTrainingModes.SetActive(false);
            goTrainningProgress.SetActive(false);
            lblFreePlayRemainning.gameObject.SetActive(true);
        }
        else
        {
            // Any other status hides every panel and both masks.
            goDragonPicking.SetActive(false);
            goTrainingModes.SetActive(false);
            goTrainningProgress.SetActive(false);
            goLocked.SetActive(false);
            ui_Mask.SetActive(false);
            bg_Mask.SetActive(false);
            lblFreePlayRemainning.gameObject.SetActive(false);
        }

        // Only a user-triggered display resets the Animator to idle; other calls leave the unlock
        // animation where it is.
        if(isClick)
        {
            UnlockCaveIdle();
        }
        
    }

    /// <summary>
    /// Fills the locked panel text for one unlock rule. For level with unlock_number 10, replace
    /// holds number = 10 for the template; ruby_purchase ignores the number and shows the unlock
    /// button without the ruby icon; ruby shows both. An unknown category leaves the description
    /// and buttons as the last call set them.
    /// </summary>
    private void _CheckUnlockRequirement(string unlock_category, int unlock_number)
    {
        replace.Clear();

        lbl_locked_text.gameObject.SetActive(true);
        lbl_unlock_desc.gameObject.SetActive(true);

        switch (unlock_category)
        {
            case "level":
                replace.Add("number", unlock_number);
                lbl_unlock_desc.text = DI18n.T("dragonquest.uitext.011", replace);
                btnUnlockAction.gameObject.SetActive(false);
                icoRuby.gameObject.SetActive(false);
                break;
            case "ruby_purchase":
                lbl_unlock_desc.text = DI18n.T("dragonquest.uitext.010");
                btnUnlockAction.gameObject.SetActive(true);
                btnUnlockAction.label.text = DI18n.T("skilldetails.unlock");
                icoRuby.gameObject.SetActive(false);
                break;
            case "ruby":
                replace.Add("ruby", unlock_number);
                lbl_unlock_desc.text = DI18n.T("dragonquest.uitext.009", replace);
                btnUnlockAction.gameObject.SetActive(true);
                icoRuby.gameObject.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// Loads dragons into the cover table starting at index 0; with zero or one dragon its collider
    /// is off, so the table takes input only when there are at least two.
    /// </summary>
    public void InitDragonIcons()
    {
        coverTable.LoadData(dragons, 0);
        coverTable.collider.enabled = dragons.Count > 1;
        coverTable.gameObject.SetActive(true);
    }

    public void ShowTips(string text)
    {
    }

    /// <summary>
    /// With a job, shows the progress panel; Progress is read as a percentage, so 45 becomes a
    /// slider value of 0.45. With null, returns to dragon picking and resets the label and slider.
    /// </summary>
    public void ShowJobBreathing(JobVO jobVo)
    {
        if (jobVo != null)
        {
            ui_Mask.SetActive(true);
            goTrainningProgress.SetActive(true);
            goDragonPicking.SetActive(false);
            jobTimeRemainning.text = jobVo.DisplayName(CityProxy.GetInstance().City) + " " + jobVo.FormattedRemainningTime();

            jobProgress.sliderValue = jobVo.Progress() / 100.0F;

            if (jobVo.IsComplete())
            {
            }
        }
        else
        {


            jobTimeRemainning.text = string.Empty;
            jobProgress.sliderValue = 0.01F;
            ui_Mask.SetActive(true);
            goTrainningProgress.SetActive(false);
            goDragonPicking.SetActive(true);
        }
    }

    /// <summary>
    /// Showing the mode chooser hides picking and progress; hiding it does not bring them back, so
    /// the host must call ShowCave or ShowJobBreathing to restore a panel.
    /// </summary>
    public void ToggleTrainingModeToaster(bool show)
    {
        if (show)
        {
            ui_Mask.SetActive(true);
            lblFreePlayRemainning.gameObject.SetActive(false);
            goTrainingModes.SetActive(true);
            goDragonPicking.SetActive(false);
            goTrainningProgress.SetActive(false);
        }
        else
        {
            ui_Mask.SetActive(false);
            lblFreePlayRemainning.gameObject.SetActive(true);
            goTrainingModes.SetActive(false);
        }
    }

    /// <summary>
    /// Highlights the chosen item and reports its dragon name through _DragonChanged.
    /// </summary>
    public void HandleSelectDragon(CoverItem item)
    {
        DragonQuestDialogItem DragonQuestDialogItem = item as DragonQuestDialogItem;
        if (DragonQuestDialogItem != null)
        {
            DragonQuestDialogItem.Highlight(true);
        }
        if(_DragonChanged != null)
        {
            _DragonChanged( DragonQuestDialogItem.vo.dragon);
        }
    }

    public void HandleDeselectDragon(CoverItem item)
    {
        DragonQuestDialogItem DragonQuestDialogItem = item as DragonQuestDialogItem;
        if (DragonQuestDialogItem != null)
        {
            DragonQuestDialogItem.Highlight(false);
        }
    }

    /// <summary>
    /// Any state change in the cover table disables the start button, whatever the value of stable.
    /// </summary>
    public void HandleDragonSelectionChanged(bool stable)
    {
        this.btnStart.isEnabled = false;
    }

    /// <summary>
    /// These On* methods only forward to their events; the subscriber decides what each press does.
    /// </summary>
    void OnNextCave()
    {
        if (NextCaveHandler != null)
        {
            NextCaveHandler(this, System.EventArgs.Empty);
        }
    }

    void OnPrevCave()
    {
        if (PrevCaveHandler != null)
        {
            PrevCaveHandler(this, System.EventArgs.Empty);
        }
    }

    void OnPlayQuest()
    {
        if (PlayQuestHandler != null)
        {
            PlayQuestHandler(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Normal training is sent with advanced left at its default false.
    /// </summary>
    public void OnNormalTrain()
    {
        TrainningHandler(this, new QuestEventArgs());
    }

    public void OnAdvancedTrain()
    {
        TrainningHandler(this, new QuestEventArgs { advanced = true });
    }

    public void OnSpeedup()
    {
        SpeedupHandler(this, System.EventArgs.Empty);
    }

    void OnHelp()
    {
        if (HelpHandler != null)
        {
            HelpHandler(this, System.EventArgs.Empty);
        }
    }

    void OnUnlockCave()
    {
        if (UnlockCaveHandler != null)
        {
            UnlockCaveHandler(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Forwards the pause flag unchanged to ApplicationPauseHandler.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
      if(ApplicationPauseHandler != null)
        {
            ApplicationPauseHandler(pause);
        }
    }

    /// <summary>
    /// These three methods set Animator triggers named shake, break and idle on aniUnlock; the
    /// states they reach depend on the Animator controller.
    /// </summary>
    public void UnlockCaveShake()
    {
        aniUnlock.SetTrigger("shake");
    }

    public void UnlockCaveBreak()
    {
        aniUnlock.SetTrigger("break");
    }

    public void UnlockCaveIdle()
    {
        aniUnlock.SetTrigger("idle");
    }

}
