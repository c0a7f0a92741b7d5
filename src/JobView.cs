/*
 * Drives a collapsible job panel with one tab per job queue: building, research, training and
 * revives, marches, dragon recovery, alliance-base building and research, AvA marches and
 * world-boss marches. Each tab holds a stack of progress bars cloned from child templates. Init*
 * methods destroy (or, for dragons, pool) those bars and rebuild them from the proxies. Refresh*
 * methods only update bars already built and the count badge on each tab button, and AddJob,
 * AddRustJob and SwitchTab choose which of these to run. ShowTab, ShowJob and HideJob share
 * currentTab, currentButton and hideProgress, sliding navBar to sit just above the top bar, while
 * the To*Type methods activate one scene group of buttons and bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Meets the expandable contract through SetExpanded, IsExpanded and ExpandStatusPlayerPrefsKey,
/// with Toggle as the user-facing switch. Every tab shares one expanded/collapsed state, held in
/// hideProgress.
/// </summary>
public class JobView : MonoBehaviour, MainchromeMediator.IExpandable
{
    /// <summary>
    /// Vertical step between stacked bars in local units. Every bar-height helper is built on it,
    /// and HideJob moves the nav bar down by exactly this amount. With n bars, the top bar sits at
    /// JobBarHeight*(n-1), so 3 bars put it at 120.
    /// </summary>
    public const int JobBarHeight = 60;

    /// <summary>
    /// Bars for city building jobs, keyed by job. InitBuildTabs rebuilds it and RefreshBuildJob
    /// walks it, and its Count is what the build button's badge shows.
    /// </summary>
    public IDictionary<JobVO, GameObject> buildTabs = new Dictionary<JobVO, GameObject>();
    public IDictionary<JobVO, GameObject> trainTabs = new Dictionary<JobVO, GameObject>();
    /// <summary>
    /// Revive jobs share the train tab with trainTabs. They are keyed by job.Job rather than JobVO,
    /// so they need their own map and their own refresh path (RefreshRustEviveBar).
    /// </summary>
    public IDictionary<job.Job, GameObject> rustEviveTabs = new Dictionary<job.Job, GameObject>();
    public IDictionary<JobVO, GameObject> dragonTabs = new Dictionary<JobVO, GameObject>();
    public IDictionary<JobVO, GameObject> marchJobTabs = new Dictionary<JobVO, GameObject>();
    /// <summary>
    /// Encamped marches have no job, so they are keyed by March and drawn after the march jobs in
    /// the same tab, with a recall button in place of speed-up.
    /// </summary>
    public IDictionary<March, GameObject> encampedMarchTabs = new Dictionary<March, GameObject>();
    public IDictionary<JobVO, GameObject> troopAvATabs = new Dictionary<JobVO, GameObject>();
    /// <summary>
    /// AvA marches that have completed and are returning, keyed by March and shown after the
    /// running AvA jobs with a recall button.
    /// </summary>
    public IDictionary<March, GameObject> encampedAvAMarchTabs = new Dictionary<March, GameObject>();
    public IDictionary<JobVO, GameObject> avadragonTabs = new Dictionary<JobVO, GameObject>();
    public IDictionary<JobVO, GameObject> alliancebaseBuildTabs = new Dictionary<JobVO, GameObject>();
    /// <summary>
    /// World-boss march bars keyed by job.Job. Its Count drives WorldBossNavBar, so it must be
    /// rebuilt before that height is read.
    /// </summary>
    public IDictionary<job.Job, GameObject> worldBossMarchTabs = new Dictionary<job.Job, GameObject>();
    /// <summary>
    /// Pool of dragon bars reused by index across rebuilds. It only grows: InitDragonTabs
    /// deactivates every entry, then NewJragonBar reactivates the ones it needs.
    /// </summary>
    private List<GameObject> dragonJobTabs = new List<GameObject>();
    /// <summary>
    /// Separate pool for the AvA dragon tab, so bars parented under avadragonTab are never moved
    /// out of dragonTab's pool.
    /// </summary>
    private List<GameObject> avadragonJobTabs = new List<GameObject>();

    public GameObject navBar;

    public GameObject buildTab;
    public GameObject emptyBuildBar;
    public UIImageButton btnBuild;
    public JobVO buildJob;

    public GameObject researchTab;
    public UIImageButton btnResearch;
    public JobVO researchJob;

    public GameObject trainTab;
    public GameObject emptyTrainBar;
    public UIImageButton btnTrain;

    public GameObject dragonTab;
    public UIImageButton btnDragon;

    public GameObject marchTab;
    public UIImageButton btnMarch;

    public GameObject troopAvATab;
    public UIImageButton btnTroopAvA;

    public GameObject avadragonTab;
    public UIImageButton avabtnDragon;

    public GameObject alliancebaseBuildTab;
    public UIImageButton btnAlliancebaseBuild;

    public GameObject alliancebaseResearchTab;
    public UIImageButton btnAlliancebaseResearch;

    public  GameObject         worldbossMarchTab;
    public  UIImageButton      btnWorldBossMarch;

    /// <summary>
    /// The selected tab button and its tab. ShowTab sets both, and ShowJob, HideJob and every Init*
    /// method read them to decide whether to reposition the nav bar. They stay null until Awake's
    /// first SwitchToBuild.
    /// </summary>
    public UIImageButton     currentButton;
    public GameObject        currentTab;

    /// <summary>
    /// True while the panel is collapsed. It starts false, so the first ShowTab activates its tab
    /// directly instead of going through Toggle.
    /// </summary>
    private bool hideProgress;

    /// <summary>
    /// Arrow sprite on the expand control: ShowJob sets it to point down and HideJob to point up.
    /// </summary>
    public UISprite toggle;

    public event EventHandler BuildingJobSpeedupButtonClicked;
    public event EventHandler ResearchJobSpeedupButtonClicked;
    public event EventHandler TrainJobSpeedupButtonClicked;
    public event EventHandler<MarchTab.SpeedupJobEventArgs> MarchJobSpeedupButtonClicked;
    public event EventHandler<MarchTab.RustSpeedupJobEventArgs> MarchWorldBossJobInstantClicked;
    public event EventHandler<MarchTab.RustSpeedupJobEventArgs> AltarReviveJobSpeedupButtonClicked;
    public event EventHandler AlliancebaseResearchJobSpeedupButtonClicked;
    public event EventHandler ExpandButtonClicked;

    public UILabel lblBuildingSpeedUp;

    /// <summary>
    /// Exactly one of these four tab-button groups, and the matching one of the four bar groups
    /// below, is left active by each To*Type method.
    /// </summary>
    public GameObject    Tab_groupCity;
    public GameObject    Tab_groupAvA;
    public GameObject    Tab_groupAlliancebase;
    public GameObject    Tab_groupWorldBoss;
    
    public GameObject    Bar_groupCity;
    public GameObject    Bar_groupAvA;
    public GameObject    Bar_groupAlliancebase;
    public GameObject    Bar_groupWorldBoss;

    // Use this for initialization
    void Awake() {
        // currentTab is still null here, so SwitchButton always goes through ShowTab. This makes
        // the build tab current and selected, and sets the nav bar from BuildBarHeight.
        SwitchToBuild();
    }

    /// <summary>
    /// Builds every tab's bars from current proxy data. The AvA tabs are built only when a battle
    /// delegate with a march-job list exists, because InitTroopAvATabs reads
    /// avaProxy.BattleDelegate without a null check.
    /// </summary>
    public void InitData() {
        InitMarchTabs(GetMarchJobs(), CityProxy.GetInstance().City.EncampedMarches());
        InitDragonTabs();
        InitTrainTabs();
        InitBuildTabs();
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy(AvAProxy.NAME) as AvAProxy;
        if (avaProxy.BattleDelegate != null && avaProxy.BattleDelegate.MarchJobs != null) {
            InitTroopAvATabs();
           InitAvaDragonTabs();
        }
        InitAlliancebaseData();
        InitWorldBossMarchTabs();
    }

    /// <summary>
    /// Returns the city's march-queue jobs, leaving out any whose march can no longer be found in
    /// the city. The loop runs from the end so that RemoveAt does not shift an entry past the index
    /// still to be checked.
    /// </summary>
    private IList<JobVO> GetMarchJobs() {
        IList<JobVO> jobs = CityProxy.GetInstance().City.GetJobs(CityProxy.WHERE_MARCH);
        for (int i = jobs.Count - 1; i >= 0; i--) {
            if (jobs[i].GetMarch(CityProxy.GetInstance().City) == null) {
                jobs.RemoveAt(i);
            }
        }
        return jobs;
    }

    /// <summary>
    /// Updates text, progress and badges on every tab without creating or destroying bars, so any
    /// job added or removed since the last Init* is not reflected until that tab is rebuilt.
    /// </summary>
    public void RefreshJob() {
        JobVO researchJob = CityProxy.GetInstance().City.GetJob(CityProxy.WHERE_RESEARCH);
        RefreshBuildJob();
        RefreshResearchJob(researchJob);
        RefreshTrainJob();
        RefreshDragonRecoveryJob();
        RefreshMarchJob();
        RefreshTroopAvAJob();
        RefreshavaDragonRecoveryJob();
        RefreshAlliancebaseJob();
        RefreshWorldBossMarchJob();
    }

    public void InitAlliancebaseData() {
        InitAlliancebaseBuildTabs();
    }

    /// <summary>
    /// The alliance-base research tab shows a single bar, so only the first research job is used.
    /// With a null or empty list it passes null, and the bar shows the no-research text with a
    /// start button.
    /// </summary>
    public void RefreshAlliancebaseJob() {
        RefreshAlliancebaseBuildJob();

        IList<JobVO> researchJobs = AllianceBaseProxy.Instance.GetResearchJobs();
        JobVO researchJobVO = null;
        if (researchJobs != null && researchJobs.Count > 0)
        {
            researchJobVO = researchJobs[0];
        }
        RefreshAlliancebaseResearchJob(researchJobVO);
    }

    /// <summary>
    /// hideProgress is true when collapsed, so passing it to SetExpanded flips the state: collapsed
    /// becomes expanded and vice versa. Listeners are notified after the change, and on every call.
    /// </summary>
    public void Toggle() {
        SetExpanded(hideProgress);
        if (ExpandButtonClicked != null) {
            ExpandButtonClicked(this, EventArgs.Empty);
        }
    }

    public void SetExpanded(bool isExpanded) {
        if (isExpanded) {
            ShowJob();
        }
        else {
            HideJob();
        }
    }

    public bool IsExpanded {
      get { return !hideProgress; }
    }

    /// <summary>
    /// Fixed key string returned for the expandable contract. Changing it would separate this view
    /// from any value already stored under the old key.
    /// </summary>
    public string ExpandStatusPlayerPrefsKey {
      get { return "isJobViewExpanded"; }
    }

    /// <summary>
    /// Assumes currentTab is set, which holds after Awake. The nav bar drops to -JobBarHeight, one
    /// bar below the bottom slot at 0, so no bar remains visible under it.
    /// </summary>
    public void HideJob() {
        currentTab.SetActive(false);
        MoveNavBar(-JobView.JobBarHeight);
        toggle.spriteName = "chrome_arrow_up";
        hideProgress = true;
    }

    /// <summary>
    /// The guard makes repeated calls no-ops while the AvA group is already active. On the first
    /// switch, the troop tab is selected and then the panel is collapsed, so AvA always starts
    /// hidden.
    /// </summary>
    public void ToAvAType()
    {
        if (Tab_groupAvA.activeInHierarchy)
        {
            return;
        }
        Tab_groupAvA.SetActive(true);
        Tab_groupCity.SetActive(false);
        Tab_groupWorldBoss.SetActive(false);
        Tab_groupAlliancebase.SetActive(false);
        
        Bar_groupAvA.SetActive(true);
        Bar_groupCity.SetActive(false);
        Bar_groupAlliancebase.SetActive(false);
        Bar_groupWorldBoss.SetActive(false);
        SwitchToTroopAvA();
        HideJob();
    }
    /// <summary>
    /// Switches to the city group and selects the build tab. If build is already the current tab,
    /// SwitchButton toggles the collapse state instead of reselecting it.
    /// </summary>
    public void ToCityType()
    {
        if (Tab_groupCity.activeInHierarchy) {return;}
        Tab_groupCity.SetActive(true);
        Tab_groupAvA.SetActive(false);
        Tab_groupWorldBoss.SetActive(false);
        Tab_groupAlliancebase.SetActive(false);

        Bar_groupCity.SetActive(true);
        Bar_groupAvA.SetActive(false);
        Bar_groupAlliancebase.SetActive(false);
        Bar_groupWorldBoss.SetActive(false);
        SwitchToBuild();
    }
    
    /// <summary>
    /// Selects the alliance-base build tab first, then rebuilds and refreshes its bars. ShowTab's
    /// height comes from AlliancebaseBuildBarHeight, which queries the proxy directly, so it is
    /// correct even before the rebuild.
    /// </summary>
    public void ToAlliancebaseType()
    {
        if (Tab_groupAlliancebase.activeInHierarchy) { return;}
        Tab_groupCity.SetActive(false);
        Tab_groupAvA.SetActive(false);
        Tab_groupWorldBoss.SetActive(false);
        Tab_groupAlliancebase.SetActive(true);
        
        Bar_groupCity.SetActive(false);
        Bar_groupAvA.SetActive(false);
        Bar_groupAlliancebase.SetActive(true);
        Bar_groupWorldBoss.SetActive(false);
        SwitchToAlliancebaseBuild();
    }

    /// <summary>
    /// Unlike the other three, this guard checks activeSelf, so it returns early when the
    /// world-boss group is set active even if a parent is inactive.
    /// </summary>
    public void ToWorldBossType()
    {
        if (Tab_groupWorldBoss.activeSelf)
        {
            return;
        }
        Tab_groupCity.SetActive(false);
        Tab_groupAvA.SetActive(false);
        Tab_groupWorldBoss.SetActive(true);
        Tab_groupAlliancebase.SetActive(false);

        Bar_groupCity.SetActive(false);
        Bar_groupAvA.SetActive(false);
        Bar_groupAlliancebase.SetActive(false);
        Bar_groupWorldBoss.SetActive(true);
        // SwitchToWorldBossMarch calls ShowTab, which positions the nav bar from the old
        // worldBossMarchTabs count. The rebuild that follows then re-positions it if the tab is
        // current and expanded.
        SwitchToWorldBossMarch();
    }

    /// <summary>
    /// Rebuilds and refreshes the tab for a queue name without necessarily selecting it. Only
    /// "building" and research change the selected tab, and research is selected without a refresh.
    /// Train, revive, march, dragon, AvA and world-boss are rebuilt in place, and unknown names do
    /// nothing.
    /// </summary>
    public void SwitchTab(string tab_name){
        switch (tab_name)
        {
        case "building":
            InitBuildTabs();
            RefreshBuildJob();
            ShowTab(btnBuild, buildTab);
            break;
        case CityProxy.WHERE_RESEARCH:
            ShowTab(btnResearch, researchTab);
            break;
        case CityProxy.WHERE_TRAIN_UNITS:
        case CityProxy.WHERE_RECOVER_TRAIN_UNITS:
        case "JOB_QUEUE_REVIVE":
            InitTrainTabs();
            RefreshTrainJob();
            break;
        case CityProxy.WHERE_MARCH:
            InitMarchTabs(GetMarchJobs(), CityProxy.GetInstance().City.EncampedMarches());
            RefreshMarchJob();
            break;
        // The same dragon queue name feeds either the AvA dragon tab or the city one, depending on
        // the current scene.
        case CityProxy.WHERE_DRAGON:
            if(SceneSwitch.IsInAva())
            {
                InitAvaDragonTabs();
                RefreshavaDragonRecoveryJob();
            }
            else
            {
                InitDragonTabs();
                RefreshDragonRecoveryJob();
            }
            break;
        case CityProxy.WHERE_AVA_MARCH:
            InitTroopAvATabs();
            RefreshTroopAvAJob();
            break;
        case "JOB_QUEUE_WORLD_BOSS":
            InitWorldBossMarchTabs();
            RefreshWorldBossMarchJob();
            break;
        }
    }
    /// <summary>
    /// Handles jobs from the rust queues. Revive jobs are always rebuilt into the train tab, but
    /// that tab is only selected outside the alliance base and world boss. World-boss jobs are
    /// handled only inside the world-boss scene, and any other queue is ignored.
    /// </summary>
    public void AddRustJob(job.Job rustJob) {
        switch (rustJob.job_queue) {
            case job.JobQueue.JOB_QUEUE_REVIVE:
                InitTrainTabs();
                RefreshTrainJob();
				if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInWorldBoss())
                	ShowTab(btnTrain, trainTab);
                break;
			case job.JobQueue.JOB_QUEUE_WORLD_BOSS:
                if (SceneSwitch.IsInWorldBoss()){
                    InitWorldBossMarchTabs();
                    RefreshWorldBossMarchJob();
                    ShowTab(btnWorldBossMarch, worldbossMarchTab);
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the tab matching the new job's queue and selects it when the current scene shows
    /// that tab. Train and march bars are rebuilt in every scene but selected only outside the
    /// alliance base and world boss, and alliance queues only act inside the alliance base.
    /// </summary>
    public void AddJob(JobVO job) {
        switch (job.queue) {
            case CityProxy.WHERE_BUILDINGS:
                if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInAva() && !SceneSwitch.IsInWorldBoss()) {
                    InitBuildTabs();
                    RefreshBuildJob();
                    ShowTab(btnBuild, buildTab);
                }
                break;
            case CityProxy.WHERE_RESEARCH:
                if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInAva() && !SceneSwitch.IsInWorldBoss()) {
                    // Research is a single-bar tab, so the incoming job is shown directly instead
                    // of being looked up again from the city.
                    RefreshResearchJob(job);
                    ShowTab(btnResearch, researchTab);
                }
                break;
            case CityProxy.WHERE_TRAIN_UNITS:
            case CityProxy.WHERE_RECOVER_TRAIN_UNITS:
                InitTrainTabs();
                RefreshTrainJob();
                if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInWorldBoss())
                	ShowTab(btnTrain, trainTab);
                break;
            case CityProxy.WHERE_MARCH:
                InitMarchTabs(GetMarchJobs(), CityProxy.GetInstance().City.EncampedMarches());
                RefreshMarchJob();
                if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInWorldBoss())
                    ShowTab(btnMarch, marchTab);
                break;

            case CityProxy.WHERE_AVA_MARCH:
                if (SceneSwitch.IsInAva()){
                    InitTroopAvATabs();
                    RefreshTroopAvAJob();
                    ShowTab(btnTroopAvA, troopAvATab);
                }
                break;

            case CityProxy.WHERE_DRAGON:
                if (SceneSwitch.IsInAva())
                {
                    InitAvaDragonTabs();
                    RefreshavaDragonRecoveryJob();
                    ShowTab(avabtnDragon, avadragonTab);
                }
                else if (!SceneSwitch.IsInAllianceBase() && !SceneSwitch.IsInWorldBoss())
                {
                    InitDragonTabs();
                    RefreshDragonRecoveryJob();
                    ShowTab(btnDragon, dragonTab);
                }
                break;

            case CityProxy.WHERE_ALLIANCE_BUILDINGS:
                if (SceneSwitch.IsInAllianceBase()) {
                    InitAlliancebaseBuildTabs();
                    RefreshAlliancebaseBuildJob();
                    ShowTab(btnAlliancebaseBuild, alliancebaseBuildTab);
                }
                break;

            case CityProxy.WHERE_ALLIANCE_RESEARCH:
                if (SceneSwitch.IsInAllianceBase()) {
                    RefreshAlliancebaseResearchJob(job);
                    ShowTab(btnAlliancebaseResearch, alliancebaseResearchTab);
                }
                break;
        }
    }

    #region switch button /tab
    /// <summary>
    /// Clicking a different tab selects it, and clicking the current tab again collapses or expands
    /// the panel.
    /// </summary>
    private void SwitchButton(UIImageButton btn, GameObject tab){
        if (currentTab != tab){
            ShowTab(btn, tab);
        }
        else {
            Toggle();
        }
    }

    private void SwitchToBuild() {
        SwitchButton(btnBuild, buildTab);
    }

    private void SwitchToMarch(){
        SwitchButton(btnMarch, marchTab);
    }

    private void SwitchToResearch() {
        SwitchButton(btnResearch, researchTab);    
    }

    private void SwitchToTrain() {
        SwitchButton(btnTrain, trainTab);
    }

    private void SwitchToDragon(){
        SwitchButton(btnDragon, dragonTab);
    }
    private void SwitchToAvaDragon()
    {
        SwitchButton(avabtnDragon, avadragonTab);
    }
    
    /// <summary>
    /// The order matters: selecting first lets ShowTab mark the button, and the rebuild afterwards
    /// re-positions the nav bar from fresh data if the tab is current and expanded.
    /// </summary>
    private void SwitchToAlliancebaseBuild() {
        SwitchButton(btnAlliancebaseBuild, alliancebaseBuildTab);
        InitAlliancebaseData();
        RefreshAlliancebaseJob();
    }

    private void SwitchToAlliancebaseResearch() {
        SwitchButton(btnAlliancebaseResearch, alliancebaseResearchTab);
    }

    private void SwitchToWorldBossMarch(){
        SwitchButton(btnWorldBossMarch,worldbossMarchTab);
        InitWorldBossMarchTabs();
        RefreshWorldBossMarchJob();
    }
    #endregion

    private void SwitchToTroopAvA(){
        SwitchButton(btnTroopAvA, troopAvATab);
    }

    /// <summary>
    /// Reactivates the current tab and lifts the nav bar to the height for the selected button.
    /// Research and alliance-base research have no branch and use 0, their single bar's slot.
    /// </summary>
    private void ShowJob() {
        if (currentTab != null) {
            currentTab.SetActive(true);
        }
        
        if (currentButton == btnMarch) {
            MoveNavBar(MarchBarHeight());
        }
        else if (currentButton == btnDragon) {
            MoveNavBar(DragonBarHeight());
        }
        else if (currentButton == btnTrain) {
            MoveNavBar(TrainBarHeight());
        }
        else if (currentButton == btnBuild) {
            MoveNavBar(BuildBarHeight());
        }
        else if (currentButton == btnTroopAvA) {
            MoveNavBar(AvAMarchBarHeight());
        }
        else if (currentButton == avabtnDragon) {
            MoveNavBar(DragonavaBarHeight());
        }
        else if (currentButton == btnAlliancebaseBuild) {
            MoveNavBar(AlliancebaseBuildBarHeight());
        }
        else if (currentButton == btnWorldBossMarch) {
            MoveNavBar(WorldBossNavBar());
        }

        else {
            MoveNavBar(0);
        }
        toggle.spriteName = "chrome_arrow_down";
        hideProgress = false;
    }

    #region march tab functions
    /// <summary>
    /// Clones a template under parent as bar number i. The local y works out to -60 +
    /// JobBarHeight*(i+1), which is 0 for i=0 and 120 for i=2. That equals JobBarHeight*i only
    /// while the literal 60 matches JobBarHeight. The world position given to Instantiate is
    /// overwritten once the parent is set.
    /// </summary>
    private GameObject NewMarchBar(GameObject marchTabTemplate, GameObject parent, int i) {
        GameObject obj = Instantiate(marchTabTemplate, new Vector3(0f, -1*60+JobBarHeight * (i), 0), Quaternion.identity) as GameObject;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = new Vector3(0f, -1 * 60 + JobBarHeight * (i+1), 0f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.SetActive(true);
            return obj;
        }

    /// <summary>
    /// Returns the dragon bar for slot idx, reusing a pooled one if the pool already has that many
    /// entries. Otherwise it clones the child named "dragonJobTemplate", wires its speed-up button,
    /// and adds it to the pool. Placement is redone on every call, with z set to -1.
    /// </summary>
    private GameObject NewJragonBar(int idx)
    {
        GameObject obj;
        if (dragonJobTabs.Count >= idx + 1)
        {
            obj = dragonJobTabs[idx];
        }
        else
        {
            GameObject dragonJobTemplate = transform.FindChild("dragonJobTemplate").gameObject;
            obj = Instantiate(dragonJobTemplate, new Vector3(0f, -1 * 60 + JobBarHeight * (idx), 0f), Quaternion.identity) as GameObject;
            UIButtonMessage speedupButton = obj.transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();
            
            speedupButton.target = obj.gameObject;
            
            // UIButtonMessage sends this method name to the bar's own object when the button is
            // clicked, so the bar's MarchTab component handles the click.
            speedupButton.functionName = "HandleJobSpeedupButtonClicked";
            speedupButton.trigger = UIButtonMessage.Trigger.OnClick;
            
            MarchTab script = obj.GetComponent<MarchTab>();
            // += combines whatever handlers this view's event holds at this moment. Handlers added
            // to the view later are not forwarded by this bar. Because pooled bars are wired only
            // once, the set is fixed when the bar is created.
            script.MarchJobSpeedupButtonClicked += MarchJobSpeedupButtonClicked;
            
            dragonJobTabs.Add(obj);
        }
        obj.transform.parent = dragonTab.transform;
        obj.transform.localPosition = new Vector3(0f, -1 * 60 + JobBarHeight * (idx+1), -1f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Lists recovery jobs and then dragon-train jobs in one continuous index. For example, 2
    /// recovery jobs and 1 train job fill slots 0, 1 and 2, and dragonTabs ends with 3 entries.
    /// Bars from earlier calls that are not reused stay inactive.
    /// </summary>
    private void InitDragonTabs() {
        IList<JobVO> dragonJobs = CityProxy.GetJobs(CityProxy.WHERE_DRAGON);

        foreach(GameObject tab in dragonJobTabs) {
            tab.SetActive(false);
        }
        int i = 0;
        dragonTabs.Clear();
        foreach (JobVO job in dragonJobs) {
            InitDragonTab(job, i);
            i++;
        }
        
        IList<JobVO> dragonTrainJobs = CityProxy.GetJobs(CityProxy.WHERE_DRAGON_TRAIN);
        foreach (JobVO job in dragonTrainJobs) {
            InitDragonTab(job, i);
            i++;
        }
        
        // Only the current, expanded dragon tab needs its nav bar moved right away. Otherwise
        // ShowTab or ShowJob sets it when that tab is next shown.
        if (currentButton == btnDragon && !hideProgress) {
            MoveNavBar(DragonBarHeight());
            currentTab.SetActive(true);
        }
    }

    /// <summary>
    /// Binds the job to a pooled bar. The speed-up button is toggled every time rather than
    /// destroyed, because pooled bars are reused and a completed job's bar may later hold a running
    /// one.
    /// </summary>
    private void InitDragonTab(JobVO job, int index) {
        dragonTabs[job] = NewJragonBar(index);
        dragonTabs[job].GetComponent<MarchTab>().job = job;
        if (!job.IsComplete()) {
            dragonTabs[job].transform.FindChild("SpeedupButton").gameObject.SetActive(true);
           
        }
        else {
            dragonTabs[job].transform.FindChild("SpeedupButton").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One slot per dragon bar minus one: 3 bars give 120 and 1 bar gives 0. With no bars the
    /// result is -60, the same position HideJob uses.
    /// </summary>
    private int DragonBarHeight()
    {
        return JobView.JobBarHeight * dragonTabs.Count - JobView.JobBarHeight;
    }

	

    /// <summary>
    /// Same pooling as NewJragonBar, but it fills avadragonJobTabs and parents bars under
    /// avadragonTab.
    /// </summary>
    private GameObject NewavaDragonBar(int idx) {
        GameObject obj;
        if (avadragonJobTabs.Count >= idx + 1)
        {
            obj = avadragonJobTabs[idx];
        }
        else
        {
            GameObject dragonJobTemplate = transform.FindChild("dragonJobTemplate").gameObject;
            obj = Instantiate(dragonJobTemplate, new Vector3(0f, -1 * 60 + JobBarHeight * (idx), 0f), Quaternion.identity) as GameObject;
            UIButtonMessage speedupButton = obj.transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();

            speedupButton.target = obj.gameObject;

            speedupButton.functionName = "HandleJobSpeedupButtonClicked";
            speedupButton.trigger = UIButtonMessage.Trigger.OnClick;

            MarchTab script = obj.GetComponent<MarchTab>();
            script.MarchJobSpeedupButtonClicked += MarchJobSpeedupButtonClicked;

           avadragonJobTabs.Add(obj);
        }
        obj.transform.parent = avadragonTab.transform;
        obj.transform.localPosition = new Vector3(0f, -1 * 60 + JobBarHeight * (idx + 1), -1f);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.SetActive(true);
        return obj;
    }
    /// <summary>
    /// Unlike InitDragonTabs, only dragon-queue jobs are listed here, not dragon-train jobs.
    /// </summary>
    private void InitAvaDragonTabs() {
        
        IList<JobVO> avadragonJobs = CityProxy.GetJobs(CityProxy.WHERE_DRAGON);
        foreach (GameObject tab in avadragonJobTabs)
        {
            tab.SetActive(false);
        }
        int i = 0;
        avadragonTabs.Clear();
        foreach (JobVO job in avadragonJobs) {
            
            InitavaDragonTab(job, i);
            i++;
        }

       
        if (currentButton == avabtnDragon && !hideProgress) {
            MoveNavBar(DragonavaBarHeight());
            currentTab.SetActive(true);
        }
    }

    private void InitavaDragonTab(JobVO job, int index) {
        avadragonTabs[job] = NewavaDragonBar(index);
        avadragonTabs[job].GetComponent<MarchTab>().job = job;
        if (!job.IsComplete()) {
            avadragonTabs[job].transform.FindChild("SpeedupButton").gameObject.SetActive(true);
           
        }
        else {
            avadragonTabs[job].transform.FindChild("SpeedupButton").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The same formula as DragonBarHeight, applied to the AvA dragon bars: 2 bars give 60.
    /// </summary>
    private int DragonavaBarHeight()
    {
        return JobView.JobBarHeight * avadragonTabs.Count - JobView.JobBarHeight;
    }
    /// <summary>
    /// Counts running train, recover and revive jobs straight from the proxies rather than from the
    /// built bars. Only jobs beyond the first add height: 3 running give 120, while 0 or 1 give 0,
    /// matching the single empty bar shown when there are none.
    /// </summary>
    private int TrainBarHeight() {
        int tbh = 0;

        List<JobVO> runningTrainJobs     = CityProxy.instance.City.GetIsRunningJobs(CityProxy.WHERE_TRAIN_UNITS);
        List<JobVO> runningRecoverJobs   = CityProxy.instance.City.GetIsRunningJobs(CityProxy.WHERE_RECOVER_TRAIN_UNITS);
        List<job.Job> runningReviveJobs  = RustProxy.Instance.GetRunningJobByType(job.JobType.JOB_TYPE_REVIVE);
        int runningJobCnt                = (runningTrainJobs.Count + runningRecoverJobs.Count + runningReviveJobs.Count);
        if (runningJobCnt > 1){
            tbh += JobBarHeight * (runningJobCnt - 1);
        }
        return tbh;
    }

    /// <summary>
    /// With no building jobs the height stays 0, the slot of the empty placeholder bar. With 3 jobs
    /// it is 3*60-60 = 120.
    /// </summary>
    private int BuildBarHeight() {
        int bbh = 0;

        IList<JobVO> buildingJobs = CityProxy.GetInstance().City.GetJobs(CityProxy.WHERE_BUILDINGS);
        if (CityProxy.GetJobs(CityProxy.WHERE_BUILDINGS).Count == 0)
            bbh = 0;
        else
            bbh = JobBarHeight * buildingJobs.Count - JobBarHeight;

        return bbh;
    }

    #region init
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so removing children while iterating
    /// the transform is allowed. The new bars added below are parented alongside the old ones until
    /// then. Both maps are cleared, because ShowTrainJobs refills them together.
    /// </summary>
    private void InitTrainTabs() {
        foreach (Transform child in trainTab.transform) {
            Destroy(child.gameObject);
        }

        trainTabs.Clear();
        rustEviveTabs.Clear();

        //combine running train jobs from both training units and recovering units
        List<JobVO>  trainJobs = new List<JobVO>();
        List<JobVO>  jobs      = null;

        jobs = CityProxy.instance.City.GetIsRunningJobs(CityProxy.WHERE_TRAIN_UNITS);
        if (jobs != null && jobs.Count > 0) {
             trainJobs.AddRange(jobs);
        }

        jobs = CityProxy.instance.City.GetIsRunningJobs(CityProxy.WHERE_RECOVER_TRAIN_UNITS);
        if (jobs != null && jobs.Count > 0) {
             trainJobs.AddRange(jobs);
        }
        
        List<job.Job> eviveJobs = null;
        eviveJobs = RustProxy.Instance.GetRunningJobByType(job.JobType.JOB_TYPE_REVIVE);
        
        // Either kind of job is enough to build real bars. Only when both are empty does the tab
        // get a single placeholder cloned from emptyTrainBar at slot 0.
        if (trainJobs.Count > 0 ||
            (eviveJobs != null && eviveJobs.Count > 0)){

            GameObject trainJobTab = transform.FindChild("trainJobTemplate").gameObject;
            ShowTrainJobs(trainJobs, eviveJobs, trainJobTab, trainTabs, rustEviveTabs, trainTab);
        }
        else {
            foreach (Transform child in trainTab.transform) {
                Destroy(child.gameObject);
            }

            NewMarchBar(emptyTrainBar, trainTab, 0);
        }
		if (currentButton == btnTrain && !hideProgress) {
			MoveNavBar(TrainBarHeight());
			currentTab.SetActive(true);
		}
    }

    /// <summary>
    /// Copies the city's building jobs into a list. When it is non-empty, each job gets a bar from
    /// "buildJobTemplate"; otherwise the tab gets the emptyBuildBar placeholder.
    /// </summary>
    private void InitBuildTabs() {
        foreach (Transform child in buildTab.transform) {
            Destroy(child.gameObject);
        }

        buildTabs.Clear();
        List<JobVO>  buildingMergedJobs = new List<JobVO>();
        IList<JobVO> runningJobs   = CityProxy.instance.City.GetJobs(CityProxy.WHERE_BUILDINGS);
        if (runningJobs != null && runningJobs.Count > 0) {
            buildingMergedJobs.AddRange(runningJobs);
        }
        if (buildingMergedJobs.Count > 0) {
            GameObject buildJobTemplate = transform.FindChild("buildJobTemplate").gameObject;
            ShowJobs(buildingMergedJobs, buildJobTemplate, buildTabs, buildTab);
        }
        else {
            foreach (Transform child in buildTab.transform) {
                Destroy(child.gameObject);
            }

            NewMarchBar(emptyBuildBar, buildTab, 0);
        }
        if (currentButton == btnBuild && !hideProgress) {
            MoveNavBar(BuildBarHeight());
            currentTab.SetActive(true);
        }
    }

    /// <summary>
    /// Lays out city train jobs first and revive jobs after them, continuing the same index. For
    /// example, 2 train jobs and 1 revive occupy slots 0 to 2, and 3 is returned. A completed job
    /// loses its speed-up button, and only running jobs forward their bar's event to this view's
    /// event.
    /// </summary>
    private int ShowTrainJobs(IList<JobVO> jobs, IList<job.Job> rustJobs, GameObject tabTemplate, IDictionary<JobVO, GameObject> bars, IDictionary<job.Job, GameObject> eviveBars, GameObject tab){
        int i = 0;
        foreach (JobVO job in jobs) {
            bars[job] = NewMarchBar(tabTemplate, tab, i);
            bars[job].GetComponent<MarchTab>().job = job;

            UIButtonMessage speedupButton = bars[job].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();
            speedupButton.target = bars[job].gameObject;
            speedupButton.functionName = "HandleJobSpeedupButtonClicked";
            speedupButton.trigger = UIButtonMessage.Trigger.OnClick;
            
            if (!job.IsComplete()) {
                MarchTab script = bars[job].GetComponent<MarchTab>();
                script.MarchJobSpeedupButtonClicked += MarchJobSpeedupButtonClicked;
            }
            else {
                Destroy(bars[job].transform.FindChild("SpeedupButton").gameObject);
            }
            i++;
        }

        if (rustJobs != null && rustJobs.Count > 0) {
            for (int j = 0; j < rustJobs.Count; ++j){
                job.Job       rustJob = rustJobs[j];
                eviveBars[rustJob] = NewMarchBar(tabTemplate, tab, i);
                eviveBars[rustJob].GetComponent<MarchTab>().rustJob = rustJob;
                
                UIButtonMessage speedupButton = eviveBars[rustJob].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();
                speedupButton.target = eviveBars[rustJob].gameObject;
                // Revive bars send a different message name, so a click raises the altar-revive
                // event carrying the rust job instead of the march speed-up event.
                speedupButton.functionName = "HandleAltarReviveJobSpeedupButtonClicked";
                speedupButton.trigger = UIButtonMessage.Trigger.OnClick;
                
                if (!RustJob.IsComplete(rustJob)) {
                    MarchTab script = eviveBars[rustJob].GetComponent<MarchTab>();
                    script.AltarReviveJobSpeedupButtonClicked += AltarReviveJobSpeedupButtonClicked;
                }
                else {
                    Destroy(eviveBars[rustJob].transform.FindChild("SpeedupButton").gameObject);
                }
                i++;
            }
        }
        return i;
    }

    /// <summary>
    /// Builds one bar per job starting at slot 0 and returns how many were built. InitMarchTabs and
    /// InitTroopAvATabs use that return value as the first free slot for the extra march bars.
    /// </summary>
    private int ShowJobs(IList<JobVO> jobs, GameObject tabTemplate, IDictionary<JobVO, GameObject> bars, GameObject tab) {
        int i = 0;
        foreach (JobVO job in jobs) {
            bars[job] = NewMarchBar(tabTemplate, tab, i);
            bars[job].GetComponent<MarchTab>().job = job;

            UIButtonMessage speedupButton = bars[job].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();
            speedupButton.target = bars[job].gameObject;
            speedupButton.functionName = "HandleJobSpeedupButtonClicked";
            speedupButton.trigger = UIButtonMessage.Trigger.OnClick;

            if (!job.IsComplete()) {
                MarchTab script = bars[job].GetComponent<MarchTab>();
                script.MarchJobSpeedupButtonClicked += MarchJobSpeedupButtonClicked;
            } else {
                Destroy(bars[job].transform.FindChild("SpeedupButton").gameObject);
            }
            i++;
        }
        return i;
    }

    /// <summary>
    /// Rebuilds the alliance-base build tab from the alliance-base proxy, reusing the city build
    /// template and the same empty placeholder as the city build tab.
    /// </summary>
    private void InitAlliancebaseBuildTabs() {
        foreach (Transform child in alliancebaseBuildTab.transform) {
            Destroy(child.gameObject);
        }

        alliancebaseBuildTabs.Clear();

        List<JobVO>  buildingMergedJobs = new List<JobVO>();
        IList<JobVO> buildingJobs       = AllianceBaseProxy.Instance.GetBuildingJobs();
        if (buildingJobs != null && buildingJobs.Count > 0) {
            buildingMergedJobs.AddRange(buildingJobs);
        }
        if (buildingMergedJobs.Count > 0) {
            GameObject buildJobTemplate = transform.FindChild("buildJobTemplate").gameObject;
            ShowAlliancebaseJobs(buildingMergedJobs, buildJobTemplate, alliancebaseBuildTabs, alliancebaseBuildTab);
        }
        else {
            foreach (Transform child in alliancebaseBuildTab.transform) {
                Destroy(child.gameObject);
            }

            NewMarchBar(emptyBuildBar, alliancebaseBuildTab, 0);
        }
        if (currentButton == btnAlliancebaseBuild && !hideProgress) {
            int height = AlliancebaseBuildBarHeight();
            MoveNavBar(height);
            currentTab.SetActive(true);
        }
    }

    /// <summary>
    /// Re-queries the proxy rather than counting alliancebaseBuildTabs. A null or empty list gives
    /// 0, the empty placeholder's slot.
    /// </summary>
    private int AlliancebaseBuildBarHeight() {
        int bbh = 0;

        IList<JobVO> buildingJobs = AllianceBaseProxy.Instance.GetBuildingJobs();
        if (buildingJobs == null || buildingJobs.Count == 0)
            bbh = 0;
        else
            bbh = JobBarHeight * buildingJobs.Count - JobBarHeight;

        return bbh;
    }

    /// <summary>
    /// Alliance-base bars get no click wiring: the speed-up button is only hidden, and
    /// RefreshAlliancebaseBar keeps it hidden.
    /// </summary>
    private int ShowAlliancebaseJobs(IList<JobVO> jobs, GameObject tabTemplate, IDictionary<JobVO, GameObject> bars, GameObject tab) {
        int i = 0;
        foreach (JobVO job in jobs) {
            bars[job] = NewMarchBar(tabTemplate, tab, i);
            bars[job].GetComponent<MarchTab>().job = job;

            GameObject gameObjectSpeedupButton = bars[job].transform.FindChild("SpeedupButton").gameObject;
            gameObjectSpeedupButton.SetActive(false);

            i++;
        }
        return i;
    }
    /// <summary>
    /// Lays out march jobs first, then one bar per encamped march at the following slots. For
    /// example, 2 jobs and 1 encamped march put the march at slot 2. Encamped bars reuse the march
    /// template, with the speed-up button relabelled as recall and sending "HandleRecall", and a
    /// full progress slider.
    /// </summary>
    private void InitMarchTabs(IList<JobVO> marchJobs, IList<March> marches) {
        foreach (Transform child in marchTab.transform) {
            Destroy(child.gameObject);
        }

        marchJobTabs.Clear();
        encampedMarchTabs.Clear();
        GameObject marchJobTemplate = transform.FindChild("marchJobTemplate").gameObject;
        int i = ShowJobs(marchJobs, marchJobTemplate, marchJobTabs, marchTab);
        foreach (March march in marches) {
            encampedMarchTabs[march] = NewMarchBar(marchJobTemplate, marchTab, i);
            encampedMarchTabs[march].GetComponent<MarchTab>().march = march;
            UIButtonMessage button = encampedMarchTabs[march].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();

            button.target = encampedMarchTabs[march].gameObject;
            button.functionName = "HandleRecall";
            button.trigger = UIButtonMessage.Trigger.OnClick;

            encampedMarchTabs[march].transform.FindChild("progress").GetComponent<UISlider>().sliderValue = 1.0f;

            UILabel info = encampedMarchTabs[march].transform.FindChild("info").GetComponent<UILabel>();
            // The info line reads as the march type followed by its coordinates in brackets, for
            // example "type [12, 34]".
            info.text = string.Format("{0} [{1}, {2}]", march.DisplayType, march.x, march.y);

            setGeneralIcon(encampedMarchTabs[march], march);

            UIImageButton speedupbtn = encampedMarchTabs[march].transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();
            speedupbtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = "common.recall".T();

            encampedMarchTabs[march].GetComponent<MarchTab>().march = march;
            i++;
        }
        if (currentButton == btnMarch && !hideProgress) {
            MoveNavBar(MarchBarHeight());
            currentTab.SetActive(true);
        }
    }
    /// <summary>
    /// Counts AvA march jobs, including completed ones, and returns 0 when there is no battle
    /// delegate or job list. It feeds the AvA tab's badge.
    /// </summary>
    private int RunningAvAMarches()
    {
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy(AvAProxy.NAME) as AvAProxy;
        if (avaProxy.BattleDelegate != null && avaProxy.BattleDelegate.MarchJobs != null) { 
            return avaProxy.BattleDelegate.MarchJobs.Count;
        } else {
            return 0;
        }
     }
    /// <summary>
    /// Like ShowJobs but for rust world-boss jobs. A click sends
    /// "HandleWorldJobInstantFinishButtonClicked", and only incomplete jobs forward their bar's
    /// instant-finish event to this view's event.
    /// </summary>
    private int ShowWorldBossJobs(IList<job.Job> jobs, GameObject tabTemplate, IDictionary<job.Job, GameObject> bars, GameObject tab) {
        int i = 0;
        foreach (job.Job job in jobs){
            bars[job] = NewMarchBar(tabTemplate, tab, i);
            bars[job].GetComponent<MarchTab>().rustJob = job;
            
            UIButtonMessage speedupButton = bars[job].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();
            speedupButton.target = bars[job].gameObject;
            speedupButton.functionName = "HandleWorldJobInstantFinishButtonClicked";
            speedupButton.trigger = UIButtonMessage.Trigger.OnClick;
            
            if (!RustJob.IsComplete(job)) {
                MarchTab script = bars[job].GetComponent<MarchTab>();
                script.MarchWorldBossJobInstantButtonClicked += MarchWorldBossJobInstantClicked;
            }
            else {
                Destroy(bars[job].transform.FindChild("SpeedupButton").gameObject);
            }
            i++;
        }

        return i;
    }

    /// <summary>
    /// There is no empty placeholder here, so with no world-boss jobs the tab is left with no bars
    /// and WorldBossNavBar returns -60.
    /// </summary>
    private void InitWorldBossMarchTabs(){
        foreach (Transform child in worldbossMarchTab.transform) {
            Destroy(child.gameObject);
        }
        worldBossMarchTabs.Clear();
        GameObject marchJobTemplate = transform.FindChild("marchJobTemplate").gameObject;
        IList<job.Job> runningworldbossJobs = WorldBossProxy.Instance.rustJobs;
        ShowWorldBossJobs(runningworldbossJobs, marchJobTemplate, worldBossMarchTabs, worldbossMarchTab);
        if (currentButton == btnWorldBossMarch && !hideProgress) {
            MoveNavBar(WorldBossNavBar());
            currentTab.SetActive(true);
        }
    }

    /// <summary>
    /// Counts the built world-boss bars, so it reflects the last InitWorldBossMarchTabs: 2 bars
    /// give 60.
    /// </summary>
    private int WorldBossNavBar() {
        return JobView.JobBarHeight * (worldBossMarchTabs.Count) - JobView.JobBarHeight;
    }
    /// <summary>
    /// Expects avaProxy.BattleDelegate to be non-null; InitData and AddJob only call this when that
    /// holds or in the AvA scene. March jobs are split into bars shown as running and returning
    /// marches shown with a recall button.
    /// </summary>
    private void InitTroopAvATabs(){
       
        #region reset data
        foreach (Transform child in troopAvATab.transform) {
            Destroy(child.gameObject);
        }

        troopAvATabs.Clear();
        encampedAvAMarchTabs.Clear();
        #endregion
        
        GameObject marchJobTemplate = transform.FindChild("marchJobTemplate").gameObject;
        
        #region running and returning marches
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy(AvAProxy.NAME) as AvAProxy;
        List<March> marches = avaProxy.BattleDelegate.Marches;
        List<AvABattleDelegate.AvAMarch> battleMarches = avaProxy.BattleDelegate.AvAMarches;
        List<JobVO> runningMarchJob = avaProxy.BattleDelegate.MarchJobs;
        IList<JobVO> halfRunningMarchJob = new List<JobVO>();
        IList<March> returnMarches = new List<March>();
        // Walks the three AvA lists by the same index i, so the job, battle march and march at one
        // index are treated as the same march.
        for (int i = 0; i < runningMarchJob.Count; ++i ) {
            // march not finished, show it as a running job
            if (!runningMarchJob[i].IsComplete()) {
                halfRunningMarchJob.Add(runningMarchJob[i]);
                continue;
            }
            // march finished, check if it's in return phase. finished and in going phase, please wait gs server to update marches
            if (battleMarches.Count > i && battleMarches[i].status == 2/*AvAProtocol.MarchStatus.MARCH_RETURNING*/) {
                returnMarches.Add(marches[i]);
            } else {
                halfRunningMarchJob.Add(runningMarchJob[i]);
            }
        }

        int j = ShowJobs(halfRunningMarchJob, marchJobTemplate, troopAvATabs, troopAvATab);
        foreach (March march in returnMarches) {
            encampedAvAMarchTabs[march] = NewMarchBar(marchJobTemplate, troopAvATab, j);
            encampedAvAMarchTabs[march].GetComponent<MarchTab>().march = march;
            // Returning marches have no real job, so a new JobVO carrying only the AvA queue name
            // is attached to let the bar's script tell which queue the bar belongs to.
            JobVO jobVO = new JobVO();
            jobVO.queue = CityProxy.WHERE_AVA_MARCH;
            encampedAvAMarchTabs[march].GetComponent<MarchTab>().job = jobVO;
            UIButtonMessage button = encampedAvAMarchTabs[march].transform.FindChild("SpeedupButton").gameObject.AddComponent<UIButtonMessage>();

            button.target = encampedAvAMarchTabs[march].gameObject;
            button.functionName = "HandleRecall";
            button.trigger = UIButtonMessage.Trigger.OnClick;

            encampedAvAMarchTabs[march].transform.FindChild("progress").GetComponent<UISlider>().sliderValue = 1.0f;

            UILabel info = encampedAvAMarchTabs[march].transform.FindChild("info").GetComponent<UILabel>();
            info.text = string.Format("{0} [{1}, {2}]", march.DisplayType, march.x, march.y);

            setGeneralIcon(encampedAvAMarchTabs[march], march);

            UIImageButton speedupbtn = encampedAvAMarchTabs[march].transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();
            speedupbtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = "common.recall".T();

            encampedAvAMarchTabs[march].GetComponent<MarchTab>().march = march;
            j++;
        }
        #endregion
        
        if (currentButton == btnTroopAvA && !hideProgress) {
            MoveNavBar(AvAMarchBarHeight());
            currentTab.SetActive(true);
        }
       
    }
    
    private void InitAvaDragon(){
    }
    #endregion

    /// <summary>
    /// Sets only the nav bar's local y, keeping x at 0 and z fixed at -15 whatever the height.
    /// </summary>
    private void MoveNavBar(int y) {
        navBar.transform.localPosition = new Vector3(0f, y, -15f);
    }

    /// <summary>
    /// Counts both march-job bars and encamped-march bars: 2 jobs and 1 encamped give 3*60-60 =
    /// 120.
    /// </summary>
    private int MarchBarHeight() {
        return JobView.JobBarHeight * (marchJobTabs.Count + encampedMarchTabs.Count) - JobView.JobBarHeight;
    }

    /// <summary>
    /// Counts all AvA marches from the battle delegate rather than the built bars, and treats a
    /// missing delegate as 0 marches, giving -60.
    /// </summary>
    private int AvAMarchBarHeight() {
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy(AvAProxy.NAME) as AvAProxy;
        int marchNum = 0;
        if (avaProxy.BattleDelegate != null && avaProxy.BattleDelegate.Marches != null)
        {
            marchNum = avaProxy.BattleDelegate.Marches.Count;
        }
        return JobView.JobBarHeight * marchNum - JobView.JobBarHeight;
    }

    /// <summary>
    /// Hides the previous tab, makes tab current, and either shows it or, when collapsed, calls
    /// Toggle. Toggle expands through ShowJob and raises ExpandButtonClicked, but it still sees the
    /// old currentButton, so the nav bar is set again below once currentButton is updated. This
    /// sequence also swaps the selected and normal sprites between the old and new buttons.
    /// </summary>
    private void ShowTab(UIImageButton btn, GameObject tab) {
        if (currentTab != null) {
            currentTab.gameObject.SetActive(false);
        }

        currentTab = tab;
        if (! hideProgress) {
            tab.gameObject.SetActive(true);
        }
        else {
            Toggle();
        }

        if (currentButton != null) {
            currentButton.target.spriteName = "button_task_list_normal";
            currentButton.normalSprite = "button_task_list_normal";
        }
        btn.target.spriteName = "button_task_list_selected";
        btn.normalSprite = "button_task_list_selected";

        currentButton = btn;

        // Research and alliance-base research have a single fixed bar, so they fall through to 0.
        if (currentButton == btnMarch) {
            MoveNavBar(MarchBarHeight());
        }else if (currentButton == btnDragon)
        {
            MoveNavBar(DragonBarHeight());
        } else if (currentButton == btnTrain) {
            MoveNavBar(TrainBarHeight());
        } else if (currentButton == btnBuild) {
            MoveNavBar(BuildBarHeight());
        } else if (currentButton == btnTroopAvA) {
            MoveNavBar(AvAMarchBarHeight());
        } else if (currentButton == btnAlliancebaseBuild) {
            MoveNavBar(AlliancebaseBuildBarHeight());
        }else if (currentButton == avabtnDragon)
         {
             MoveNavBar(DragonavaBarHeight());
         } else if (currentButton == btnWorldBossMarch){
            MoveNavBar(WorldBossNavBar());
        }
        else {
            MoveNavBar(0);
        }
    }
    #endregion

    #region refresh job
    /// <summary>
    /// Keeps the shown job in the researchJob field; the conditional passes the value through
    /// unchanged. A null job makes the tab show the no-research text.
    /// </summary>
    private void RefreshResearchJob(JobVO job) {
        researchJob = job== null ? null : job;
        RefreshJob(job, btnResearch, "common.noresearch".T(), researchTab);
    }

    private void RefreshAlliancebaseResearchJob(JobVO job) {
        RefreshAlliancebaseJob(job, btnAlliancebaseResearch, "common.noresearch".T(), alliancebaseResearchTab);
    }
    
    /// <summary>
    /// Updates the train and revive bars built by InitTrainTabs. The badge shows their combined
    /// count, for example 2 train bars and 1 revive bar show "3", and it is hidden when both maps
    /// are empty.
    /// </summary>
    private void RefreshTrainJob() {
        foreach(var item in trainTabs) {
            JobVO job = item.Key;
            GameObject tab = item.Value;
            RefreshBar(job, tab);
        }

        foreach (var item in rustEviveTabs) {
            job.Job job = item.Key;
            GameObject tab = item.Value;
            RefreshRustEviveBar(job, tab);
        }

        UISprite noc = btnTrain.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnTrain.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (trainTabs.Count > 0 || rustEviveTabs.Count > 0) {
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = (trainTabs.Count  + rustEviveTabs.Count).ToString();
        }
        else {
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Null keys are skipped, and each built bar is recoloured and relabelled according to whether
    /// its job can be sped up for free. The badge counts the bars, not the current city jobs.
    /// </summary>
    private void RefreshBuildJob() {
        foreach(var item in buildTabs) {
            JobVO job = item.Key;
            if (job==null){
                continue;
            }
            GameObject tab = item.Value;
            RefreshBar(job, tab);
            UpdateBuidlingSpeedUp(job.IsFreeJob(), item.Value);
        }

        UISprite noc = btnBuild.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnBuild.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (buildTabs.Count > 0) {
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = buildTabs.Count.ToString();
        } else {
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes alliance-base build bars and sets the badge from their count, hiding it when there
    /// are none.
    /// </summary>
    private void RefreshAlliancebaseBuildJob() {
        foreach (var item in alliancebaseBuildTabs) {
            JobVO job = item.Key;
            GameObject tab = item.Value;
            RefreshAlliancebaseBar(job, tab);
        }

        UISprite noc = btnAlliancebaseBuild.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnAlliancebaseBuild.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (alliancebaseBuildTabs.Count > 0) {
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = alliancebaseBuildTabs.Count.ToString();
        } else {
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Fills a single-bar tab such as research. With a job, it shows the name and remaining time,
    /// progress as a fraction (Progress() of 45 gives 0.45) and the badge. Without a job, it shows
    /// defaultText, zero progress and a green start button, and hides the badge.
    /// </summary>
    private void RefreshJob(JobVO job, UIImageButton btn, string defaultText, GameObject tab) {
        UISlider progress = tab.transform.FindChild("progress").GetComponent<UISlider>();
        UILabel info = tab.transform.FindChild("info").GetComponent<UILabel>();
        UIImageButton speedupBtn = tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();

        UISprite noc = btn.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btn.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (job != null) {
            info.text = job.DisplayName(CityProxy.GetInstance().City) + " "+job.FormattedRemainningTime();
            progress.sliderValue = job.Progress()/100f;
            
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);

            speedupBtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = "common.speedup".T();
        }
        else {
            info.gameObject.SetActive(true);
            speedupBtn.gameObject.SetActive(true);
            info.text = defaultText;
            progress.sliderValue = 0f;

            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
            speedupBtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = "common.start".T();
            // The sprite names are changed only once, when they differ. Switching the object off
            // and on afterwards runs its disable and enable callbacks again, so the button can
            // pick up the new sprites.
            if (speedupBtn.hoverSprite != "button_green_normal") {
                speedupBtn.hoverSprite = "button_green_normal";
                speedupBtn.normalSprite = "button_green_normal";
                speedupBtn.pressedSprite = "button_green_down";
                speedupBtn.gameObject.SetActive(false);
                speedupBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The alliance-base variant: a running job hides the button instead of offering speed-up, and
    /// the job name is built without a city. With no job, it shows the default text and a green
    /// start button.
    /// </summary>
    private void RefreshAlliancebaseJob(JobVO job, UIImageButton btn, string defaultText, GameObject tab) {
        UISlider progress = tab.transform.FindChild("progress").GetComponent<UISlider>();
        UILabel info = tab.transform.FindChild("info").GetComponent<UILabel>();
        UIImageButton speedupBtn = tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();

        UISprite noc = btn.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btn.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (job != null) {
            info.text = job.DisplayName(null) + " " + job.FormattedRemainningTime();
            progress.sliderValue = job.Progress() / 100f;

            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);

            speedupBtn.gameObject.SetActive(false);
        }
        else {
            info.gameObject.SetActive(true);
            info.text = defaultText;
            progress.sliderValue = 0f;

            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
            speedupBtn.gameObject.SetActive(true);
            speedupBtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = "common.start".T();
            if (speedupBtn.hoverSprite != "button_green_normal") {
                speedupBtn.hoverSprite = "button_green_normal";
                speedupBtn.normalSprite = "button_green_normal";
                speedupBtn.pressedSprite = "button_green_down";
                speedupBtn.gameObject.SetActive(false);
                speedupBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Updates one bar's progress and info text in place, stopping early if the bar or its progress
    /// slider is missing. A completed job's bar shows its name only, loses its speed-up button, and
    /// gets a collider on the progress background. A running job's bar shows the name with the
    /// remaining time and a speed-up label.
    /// </summary>
    private void RefreshBar(JobVO job, GameObject tab, bool isInstant=false) {
        if (tab == null || tab.transform.FindChild("progress") == null) {
            return;
        }
        
        UISlider progress = tab.transform.FindChild("progress").GetComponent<UISlider>();
        if (progress == null) {
            return;
        }

        progress.sliderValue = job.Progress()/100f;

        if (tab.transform.FindChild("info").GetComponent<UILabel>() == null) {
            return;
        }
        tab.transform.FindChild("info").GetComponent<UILabel>().text = job.IsComplete() ? job.DisplayName(CityProxy.GetInstance().City) : job.DisplayName(CityProxy.GetInstance().City) + " "+ job.FormattedRemainningTime();
        if (job.IsComplete()) {
            if (tab.transform.FindChild("SpeedupButton") != null) {
                tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>().gameObject.SetActive(false);
            }

            GameObject bg = progress.transform.FindChild("Background").gameObject;
            BoxCollider bgCollider = bg.GetComponent<BoxCollider>();
            // The collider is added only once, to the background of a completed bar. Its size and
            // centre are given in the background's local units.
            if (bgCollider == null) {
                bgCollider = bg.AddComponent<BoxCollider>();
                bgCollider.size = Vector3.one;
                bgCollider.center = new Vector3(0.5f, -0.5f, 1.0f);
            }
        }
        else {
            UIImageButton speedUpBtn = tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();
            string text              = "common.speedup".T();
            speedUpBtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = text;
        }
    }

    /// <summary>
    /// The same steps as RefreshBar, using the RustJob helpers for job.Job entries. Both revive
    /// bars and world-boss bars are refreshed through this method.
    /// </summary>
    private void RefreshRustEviveBar(job.Job job, GameObject tab, bool isInstant=false) {
        if (tab == null || tab.transform.FindChild("progress") == null) {
            return;
        }

        UISlider progress = tab.transform.FindChild("progress").GetComponent<UISlider>();
        if (progress == null) {
            return;
        }

        progress.sliderValue = RustJob.Progress(job)/100f;

        if (tab.transform.FindChild("info").GetComponent<UILabel>() == null) {
            return;
        }
        tab.transform.FindChild("info").GetComponent<UILabel>().text = RustJob.IsComplete(job) ? RustJob.DisplayName(job) : RustJob.DisplayName(job) + " "+ RustJob.FormattedRemainningTime(job);
        if (RustJob.IsComplete(job)) {
            if (tab.transform.FindChild("SpeedupButton") != null) {
                tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>().gameObject.SetActive(false);
            }

            GameObject bg = progress.transform.FindChild("Background").gameObject;
            BoxCollider bgCollider = bg.GetComponent<BoxCollider>();
            if (bgCollider == null) {
                bgCollider            = bg.AddComponent<BoxCollider>();
                bgCollider.size       = Vector3.one;
                bgCollider.center     = new Vector3(0.5f, -0.5f, 1.0f);
            }
        }
        else {
            UIImageButton speedUpBtn = tab.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();
            string text              = "common.speedup".T();
            speedUpBtn.transform.FindChild("SpeedupButtonLabel").GetComponent<UILabel>().text = text;
        }
    }

    /// <summary>
    /// Keeps the speed-up button hidden whatever the job state, and adds the background collider
    /// once the job completes.
    /// </summary>
    private void RefreshAlliancebaseBar(JobVO job, GameObject tab) {
        if (tab == null || tab.transform.FindChild("progress") == null) {
            return;
        }

        UISlider progress = tab.transform.FindChild("progress").GetComponent<UISlider>();
        if (progress == null) {
            return;
        }

        progress.sliderValue = job.Progress() / 100f;

        UILabel info = tab.transform.FindChild("info").GetComponent<UILabel>();
        if (info == null) {
            return;
        }

        info.text = job.IsComplete() ? job.DisplayName(null) : job.DisplayName(null) + " " + job.FormattedRemainningTime();

        tab.transform.FindChild("SpeedupButton").gameObject.SetActive(false);
        if (job.IsComplete()) {
            GameObject bg = progress.transform.FindChild("Background").gameObject;
            BoxCollider bgCollider = bg.GetComponent<BoxCollider>();
            if (bgCollider == null) {
                bgCollider = bg.AddComponent<BoxCollider>();
                bgCollider.size = Vector3.one;
                bgCollider.center = new Vector3(0.5f, -0.5f, 1.0f);
            }
        }
    }


    /// <summary>
    /// Refreshes march-job bars and their general icons. The badge adds the city's encamped marches
    /// at call time to the built march-job bars, so it can differ from the number of bars until
    /// InitMarchTabs runs again.
    /// </summary>
    private void RefreshMarchJob() {
        foreach(var item in marchJobTabs) {
            JobVO job = item.Key;
            if (job==null){
                continue;
            }
            GameObject tab = item.Value;
            RefreshBar(job, tab);
            March march = job.GetMarch(CityProxy.GetInstance().City);
            if (march != null) {
                setGeneralIcon(tab, march);
            }
        }

        UISprite noc = btnMarch.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnMarch.transform.FindChild("jobCount").GetComponent<UILabel>();
        if ((marchJobTabs.Count + CityProxy.GetInstance().City.EncampedMarches().Count) > 0) {
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = (marchJobTabs.Count + CityProxy.GetInstance().City.EncampedMarches().Count).ToString();
        } else {
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes each world-boss bar and looks up its march by the id stored in the job to set the
    /// general icon. The tab badge is always hidden, whatever the job count.
    /// </summary>
    private void RefreshWorldBossMarchJob() {
        foreach(var item in worldBossMarchTabs) {
            job.Job     job = item.Key;
            GameObject  tab = item.Value;
            RefreshRustEviveBar(job, tab, true);
            long        marchId = RustJob.GetWorldBossMarchId(job);
            march.March worldbossMarch = WorldBossProxy.Instance.GetRustMarch(marchId);
            if(worldbossMarch!=null){
                SetGeneralIcon(tab,RustMarch.GetGeneralVO(worldbossMarch));
            }
            
        }
        UISprite noc = btnWorldBossMarch.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnWorldBossMarch.transform.FindChild("jobCount").GetComponent<UILabel>();
        noc.gameObject.SetActive(false);
        jobCount.gameObject.SetActive(false);

    }
    /// <summary>
    /// Sets the icon from a general, or "empty_general" when the general is null.
    /// </summary>
    private void SetGeneralIcon(GameObject tab, GeneralVO general){
        LoadTexture gv = tab.transform.FindChild("icon").GetComponent<LoadTexture>();
        gv.spriteName = general != null ? general.icon : "empty_general";
    }
    /// <summary>
    /// Sets the icon from a march's general, falling back to "empty_general" when the march has
    /// none.
    /// </summary>
    private void setGeneralIcon(GameObject tab, March march) {
        LoadTexture gv = tab.transform.FindChild("icon").GetComponent<LoadTexture>();
        GeneralVO general = march.generalVO;
        if(general != null ) {
           gv.spriteName = general.icon;
        } else {
            gv.spriteName =  "empty_general";
        }
    }

    /// <summary>
    /// Refreshes running AvA bars and their icons. The badge uses RunningAvAMarches, which also
    /// counts completed jobs shown as returning-march bars.
    /// </summary>
    private void RefreshTroopAvAJob() {
        #region original implementation
        foreach(var item in troopAvATabs) {
            JobVO job = item.Key;
            GameObject tab = item.Value;
            RefreshBar(job, tab);
            March march = job.GetAvAMarch();
            if (march != null) {
                setGeneralIcon(tab, march);
            }
        }

        UISprite noc = btnTroopAvA.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnTroopAvA.transform.FindChild("jobCount").GetComponent<UILabel>();

        int num = RunningAvAMarches();
        if (num > 0) {
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = num.ToString();
        } else {
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
        #endregion
    }
    
    /// <summary>
    /// Beyond its badge, the whole dragon tab button is hidden when there are no dragon bars and
    /// shown again once there are.
    /// </summary>
    private void RefreshDragonRecoveryJob() {
        foreach(var item in dragonTabs) {
            JobVO job = item.Key;
            GameObject tab = item.Value;
            RefreshBar(job, tab);
        }
        
        UISprite noc = btnDragon.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = btnDragon.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (dragonTabs.Count > 0) {
            btnDragon.gameObject.SetActive(true);
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = dragonTabs.Count.ToString();
        } else {
            btnDragon.gameObject.SetActive(false);
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The AvA counterpart: the AvA dragon button is shown or hidden depending on whether any AvA
    /// dragon bars exist.
    /// </summary>
    private void RefreshavaDragonRecoveryJob()
    { 
        
        foreach (var item in avadragonTabs) {
            JobVO job = item.Key;
            GameObject tab = item.Value;
            RefreshBar(job, tab);
        }
        
        UISprite noc = avabtnDragon.transform.FindChild("noc").GetComponent<UISprite>();
        UILabel jobCount = avabtnDragon.transform.FindChild("jobCount").GetComponent<UILabel>();
        if (avadragonTabs.Count > 0) {
            avabtnDragon.gameObject.SetActive(true);
            noc.gameObject.SetActive(true);
            jobCount.gameObject.SetActive(true);
            jobCount.text = avadragonTabs.Count.ToString();
        } else {
            avabtnDragon.gameObject.SetActive(false);
            noc.gameObject.SetActive(false);
            jobCount.gameObject.SetActive(false);
        }
    }
    #endregion
    
   /// <summary>
   /// Relabels and recolours a build bar's speed-up button: cyan with the free-speed-up text for
   /// free jobs, green with the normal text otherwise. It does nothing if the bar or its label
   /// child is missing, and the sprites are swapped, with the off/on cycle, only when they actually
   /// change.
   /// </summary>
   private void UpdateBuidlingSpeedUp(bool isFree ,GameObject buildjobTemplate){
        string text = isFree ? "common.freespeedup".T() : "common.speedup".T();
        if (buildjobTemplate == null)
            return;
        Transform speedupLabel = buildjobTemplate.transform.FindChild("SpeedupButton/SpeedupButtonLabel");
        if (speedupLabel == null)
            return;
        speedupLabel.GetComponent<UILabel>().text = text;
        UIImageButton button = buildjobTemplate.transform.FindChild("SpeedupButton").GetComponent<UIImageButton>();
        
        if (isFree) {
            if (button.normalSprite != "button_cyan_normal") {
                button.normalSprite = "button_cyan_normal";
                button.hoverSprite = "button_cyan_normal";
                button.pressedSprite = "button_cyan_down";
                button.gameObject.SetActive(false); button.gameObject.SetActive(true);
            }
        }
        else {
            if (button.normalSprite != "button_green_normal") {
                button.normalSprite = "button_green_normal";
                button.hoverSprite = "button_green_normal";
                button.pressedSprite = "button_green_down";
                button.gameObject.SetActive(false); button.gameObject.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Raises the matching event with empty arguments when it has subscribers, with this view as
    /// sender; the three handlers below follow the same pattern.
    /// </summary>
    private void OnBuildingJobSpeedupButtonClicked() {
        if (BuildingJobSpeedupButtonClicked != null) {
            BuildingJobSpeedupButtonClicked(this, EventArgs.Empty);
        }
    }

    private void OnResearchJobSpeedupButtonClicked() {
        if (ResearchJobSpeedupButtonClicked != null) {
            ResearchJobSpeedupButtonClicked(this, EventArgs.Empty);
        }
    }

    private void OnTrainJobSpeedupButtonClicked() {
        if (TrainJobSpeedupButtonClicked != null) {
            TrainJobSpeedupButtonClicked(this, EventArgs.Empty);
        }
    }

    private void OnAlliancebaseResearchJobSpeedupButtonClicked() {
        if (AlliancebaseResearchJobSpeedupButtonClicked != null) {
            AlliancebaseResearchJobSpeedupButtonClicked(this, EventArgs.Empty);
        }
    }
}
