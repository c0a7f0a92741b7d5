/*
 * Shows a revive job's progress and a list of speed-up items for it. RefreshJob derives the
 * remaining time and the elapsed fraction from the job and either sets the bar at once or, with
 * highlight, animates it through iTween, whose start, update and complete callbacks show and fade
 * the highlight sprites and toggle isTweenComplete. When the bar ends full, or isJobComplete is
 * set, it raises CloseDialogHandler. UpdateSpeedJobData rebuilds the item grid from the manifest's
 * sanctuary speed items, and each row's buy and use events are raised again through this dialog's
 * own events with the dialog as sender.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using KBN.DataTable;



public class SanctuarySpeedDialog : MonoBehaviour
{
    public UILabel lblGem;
    public UISlicedSprite bg0;
    public UISlicedSprite highLightFbg;
    public GameObject fbg0;
    /// <summary>
    /// Foreground x scale at the start of the current tween and its target; OnTweenUpdate uses both
    /// to fade the highlight in.
    /// </summary>
    private float rawX;
    private float finalX;
    public UISprite gemIco;
    public UILabel lblGemNum;
    public bool isJobComplete = false;
    /// <summary>
    /// False while a highlight tween runs; the mediator checks it before its periodic refresh.
    /// </summary>
    public bool isTweenComplete = true;
    public TableView tableView;
    public ShopListItem itemTemplate;
    private ArrayList contents;
    public UIGrid grids;
    public UIDraggablePanel dragPanel;
    public UILabel normalLabel;
    int remainingTime;


    public event EventHandler CloseDialogHandler;
    public event EventHandler<ListItem.ItemEventArgs> BuyAndUseItemHandler;
    public event EventHandler<ListItem.ItemEventArgs> UseItemHandler;

    private UISlider jobProgressSlider;
    private UILabel jobRemainningTime;
    private void Awake()
    {
        if (Application.isPlaying)
        {
            isTweenComplete = true;
            JobProgressSlider = GetComponentInChildren<UISlider>();
            // The time label is found by the fixed child path JobDetails/JobProgress/ProgressTime.
            JobRemainningTime = gameObject.transform.Find("JobDetails").Find("JobProgress").Find("ProgressTime").GetComponent<UILabel>();
            bg0.gameObject.SetActive(false);
            fbg0.gameObject.SetActive(false);
            highLightFbg.alpha = 0;
        }
    }

    private void Start()
    {
        lblGem.text = DI18n.T("common.speedup-gem") + ": ";
        Vector3 v3 = gemIco.transform.localPosition;
        v3 = lblGemNum.transform.localPosition;
        // Places the gem count 3 units to the right of the icon's x position plus its x scale.
        v3.x = gemIco.transform.localPosition.x + gemIco.transform.localScale.x + 3;
        lblGemNum.transform.localPosition = v3;
    }

    public UISlider JobProgressSlider
    {
        get { return jobProgressSlider; }
        set { jobProgressSlider = value; }
    }
    public UILabel JobRemainningTime
    {

        get { return jobRemainningTime; }
        set { jobRemainningTime = value; }
    }
    
    private void ShowHightLight(float input)
    {
        rawX = JobProgressSlider.foreground.localScale.x;
        // Target width is the full bar width times the clamped fraction: full width 400 and
        // fraction 0.75 give 300, and a fraction of 1.2 gives 400.
        finalX = JobProgressSlider.fullSize.x * Mathf.Clamp01(input);
        Hashtable scaleHash = new Hashtable();
        scaleHash.Add("x", finalX);
        scaleHash.Add("time", 0.5);
        scaleHash.Add("easetype", iTween.EaseType.linear);
        // iTween calls the start, update and complete methods on this object by name; the raw
        // fraction is passed on to OnTweenComplete.
        scaleHash.Add("onstart", "OnTweenStart");
        scaleHash.Add("onstarttarget", gameObject);
        scaleHash.Add("onupdate", "OnTweenUpdate");
        scaleHash.Add("onupdatetarget", gameObject);
        scaleHash.Add("oncomplete", "OnTweenComplete");
        scaleHash.Add("oncompletetarget", gameObject);
        scaleHash.Add("oncompleteparams", input);
        
        iTween.ScaleTo(JobProgressSlider.foreground.gameObject, scaleHash);
    }

    void OnTweenStart()
    {
        isTweenComplete = false;
        bg0.gameObject.SetActive(true);
        fbg0.gameObject.SetActive(true);
        highLightFbg.gameObject.SetActive(true);
    }
    
    void OnTweenUpdate()
    {
        Vector3 v = JobProgressSlider.foreground.transform.localScale;
        Vector3 v1 = fbg0.transform.localPosition;
        // The glow sprite follows the bar's growing end, 30 units left of its current x scale.
        v1.x = v.x - 30;
        fbg0.transform.localPosition = v1;
        highLightFbg.transform.localScale = v;
        // Highlight opacity follows how far the tween has run, from 0 at rawX to 1 at finalX. If
        // rawX equals finalX, the opacity is 1.
        highLightFbg.alpha = (finalX == rawX) ? 1 : 1 * ((v.x - rawX) / (finalX - rawX));
    }
    
    void OnTweenComplete(float input)
    {
        // After the tween the slider gets the unclamped fraction, which IsJobBarFull then tests.
        JobProgressSlider.sliderValue = input;
        bg0.gameObject.SetActive(false);
        fbg0.gameObject.SetActive(false);
        highLightFbg.alpha = 0;
        isTweenComplete = true;
        if (isJobComplete || IsJobBarFull())
        {
            CloseDialogHandler(this, EventArgs.Empty);
        }
    }

    #region Speed Up job List
    public void UpdateSpeedJobData()
    {
        StartCoroutine(UpdateSanctuarySpeedJobList());
    }
    private List<ItemManifestVO> GetShowSanctuarySpeedList(List<ItemManifestVO> itemManifestList)
    {
        List<ItemManifestVO> showList = new List<ItemManifestVO>(); 
        // An item is listed when it can be bought or the player holds at least one.
        for (int i = 0; i < itemManifestList.Count; i++)
        {
            if (itemManifestList[i].buyable ||
                (PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemManifestList[i].name) > 0))
            {
                showList.Add(itemManifestList[i]);
            }
        }
        return showList;
    }
    private IEnumerator UpdateSanctuarySpeedJobList()
    {
        lblGemNum.text = PrivetorUtilities.Utils.FormattedNumber(PlayerProxy.Instance.PlayerVO.rubies);
        // Old rows are destroyed from the last child back; Destroy takes effect at the end of the
        // frame, so the wait below lets them go before new rows are added.
        for (int i = grids.transform.childCount - 1; i >=0 ; i--)
        {
            GameObject.Destroy(grids.transform.GetChild(i).gameObject);
        }
        
        yield return new WaitForEndOfFrame();

        List<ItemManifestVO> currentShowItem = SortSpeedUpList(GetShowSanctuarySpeedList(ItemsManifestProxy.itemsManifestVO.sanctuarySpeedItemList));
        int count = currentShowItem.Count;
        if (count != 0)
        {
            normalLabel.gameObject.SetActive(false);
            for (int i = 0; i < count; i++)
            {
                ShopListItem item = GameObject.Instantiate(itemTemplate) as ShopListItem;
                item.transform.parent = grids.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.BuyAndUseItemHandler += HandleBuyAndUseItem;
                item.UseItemHandler += HandleUseItem;
                item.Data = ItemProxy.getInstance().GetShopItemByName(currentShowItem[i].name, string.Empty, true);
                item.UpdateContent();
                // Each new row flags the grid to reposition and starts a coroutine that clears the
                // drag panel's custom bounds at the end of the frame.
                grids.repositionNow = true;
                
                StartCoroutine(FreshUIAboutDraPanel());
            }
        }
        else
        {
            normalLabel.gameObject.SetActive(true);
        }
    }

    private List<ItemManifestVO> SortSpeedUpList(List<ItemManifestVO> currentShowItem)
    {
        // Sorts in place by ext_args.value, ascending, and returns the same list. For each i the
        // inner loop walks j down from the end and swaps any smaller value into slot i: values 5,
        // 1, 3 become 3, 1, 5 and then 1, 3, 5.
        for (int i = 0; i < currentShowItem.Count; i++)
        {
            for (int j = currentShowItem.Count - 1; j > i; j--)
            {
                if (currentShowItem[j].ext_args.value < currentShowItem[i].ext_args.value)
                {
                    var temp = currentShowItem[j];
                    currentShowItem[j] = currentShowItem[i];
                    currentShowItem[i] = temp;
                }
            }
 
        }
        return currentShowItem;
    }

    private void HandleBuyAndUseItem(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs arg = e as ListItem.ItemEventArgs;
        BuyAndUseItemHandler(this, arg);
    }

    private void HandleUseItem(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs arg = e as ListItem.ItemEventArgs;
        UseItemHandler(this, arg);
    }

    private IEnumerator FreshUIAboutDraPanel()
    {
        yield return new WaitForEndOfFrame();
        dragPanel.customizeBounds = false;
    }
    #endregion

    #region public accessors
    public float GetJobBarValue()
    {
        return jobProgressSlider.sliderValue;
    }

    public bool IsJobBarFull()
    {
        // The bar counts as full only when within float.Epsilon of 1, in practice exactly 1.
        return Mathf.Abs(jobProgressSlider.sliderValue - 1) <= float.Epsilon ;

    }

    public void RefreshJob(job.Job job, bool isHighLight = false)
    {
        if (job != null)
        {
            // Remaining time is run_at minus now, clamped to 0..duration: duration 600, run_at
            // 1000 and now 700 give 300.
            remainingTime = int.Parse(Math.Max(0, Math.Min(job.duration, job.run_at - ApplicationVO.CurrentServerTime)).ToString());
            JobRemainningTime.text = TrainingName(job.revive_job.job_troop.troop, job.revive_job.job_troop.qty) + " " + StringFormatter.FormatTime(remainingTime);
            // Elapsed fraction is the time since start (run_at minus duration) over duration: with
            // the numbers above the start is 400, so 300 times 100 over 600 is 50, and divided by
            // 100 that gives 0.5. It is not clamped, so it can pass 1 or drop below 0.
            float input = (float)((ApplicationVO.CurrentServerTime - (job.run_at - job.duration)) * 100) / job.duration / 100;
            if (isHighLight)
            {
                ShowHightLight(input);
            }
            else
            {
                jobProgressSlider.sliderValue = input;
                if (IsJobBarFull())
                {
                    CloseDialogHandler(this, EventArgs.Empty);
                }
            }
        }
        else
        {
            JobRemainningTime.text = string.Empty;
            // With no job the label is cleared and the bar shows a sliver at 0.01.
            JobProgressSlider.sliderValue = 0.01f;
        }
    }

    private string TrainingName(string troopType, long quantity)
    {
        // Gives the translated troop name with the quantity in brackets after it.
        return string.Format("{0} ({1})", DI18n.T(string.Format("troops.{0}.name", troopType)), quantity);
    }
    #endregion

    #region Nested Class
    /// <summary>
    /// Carries a job id, a remaining time and a ruby amount for a speed-up event.
    /// </summary>
    public class SpeedUpEventArgs : EventArgs
    {
        public long jobId;
        public int remainingTime;
        public int rubys;

        public SpeedUpEventArgs(long jobId, int remainingTime, int rubys)
        {
            this.jobId = jobId;
            this.remainingTime = remainingTime;
            this.rubys = rubys;
        }
    }
    #endregion
}
