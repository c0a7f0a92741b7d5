/*
 * Runs the dragon keep's bottom bar as a PureMVC mediator: four tab buttons (profile, feed, cave,
 * arena), an expand/collapse toggle animated by a TweenPosition, and escape-key closing. Awake
 * builds the tab data, lays out the buttons and places cloned profile and feed pages in the swap
 * panel. Show must run before tabs respond, because it supplies the dragon type and the
 * DragonFeedProxy that tab clicks and feeding read. Tab clicks open a page, start feeding or leave
 * for the main scene, while notifications refresh foods, close everything after an upgrade and
 * re-enable escape. The closeAll flag, currentIndex and the shared enableDragonKeepEscape flag
 * link these paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class DragonKeepBottom : UIPageMediator
{
    public class TabButtonEventArgs : System.EventArgs
    {
        public TabButtonVO vo;

        public TabButtonEventArgs(TabButtonVO vo)
        {
            this.vo = vo;          
        }
    }
    public delegate void MoveRight(bool moveUp);
    public delegate void TabPanelDelegate(int id);
    /// <summary>
    /// Tab ids in the order they are added to tabList; that order is the button index that
    /// ClickTabButtonListHandler switches on (0 profile, 1 feed, 2 cave, 3 arena).
    /// </summary>
    public const string DRAGON_DETAILS_ID = "dragonDetailsId";
    public const string DRAGON_FOODLIST_ID = "dragonFoodListId";
    public const string DRAGON_QUEST_ID = "dragonQuestId";
    public const string DRAGON_ARENA_ID = "dragonArenaId";

    [AutoBind]
    public BoundSwapPanel tabPanel;

    [AutoBind]
    public DragonProfile dragonProfile;

    [AutoBind]
    public DragonFeed dragonFeed;

    [AutoBind]
    public CustomizeButtonsListNavigation buttonList;

    [AutoBind]
    public UISprite line;

    [AutoBind]
    public UISprite black;
    /// <summary>
    /// Turned on in the FeedDragon callback once a feed request goes through, and off again on
    /// dragonfeedexpanicomplete.
    /// </summary>
    public GameObject mask;

    public GameObject ExpanderButtonContainer;
    public UISprite ExpanderButton;
    public UISprite ExpanderButtonBg;
    public DragDropContainer dragDropContainer;
    public UISprite glowBg;
    /// <summary>
    /// Sprite names for the expander arrow; SetExpanded shows CollapseButton while expanded and
    /// ExpandButton while collapsed.
    /// </summary>
    private string ExpandButton = "chrome_arrow_up";
    private string CollapseButton = "chrome_arrow_down";
    private DragonFeedProxy dragonFeedProxy;
    private string dragonType;
    private List<TabButtonVO> tabList;
    public System.EventHandler<TabButtonEventArgs> TabButtonHandler;

    public MoveRight MoveRightHandler;
    public TabPanelDelegate OpenTabPanelHandler;
    public TabPanelDelegate CloseTabPanelHandler;


    /// <summary>
    /// isExpanded starts true. closeAll is true while no tab page is open, and the expander only
    /// toggles in that state. currentIndex is -1 when no tab is selected.
    /// </summary>
    private bool isExpanded = true;
    private bool closeAll = true;
    private int currentIndex = -1;
    public TweenPosition ExpandTween;
    /// <summary>
    /// Set when the expander tween starts and cleared by ExpandTweenComplete; tab clicks are
    /// ignored while it is true.
    /// </summary>
    private bool isTweeningExpand = false;

    public override string NAME
    {
        get
        {
            return "DragonKeepBottomMediator";
        }
    }

    public override void Awake()
    {
        base.Awake();
        // LayoutButtonList reads tabList[i] for each tab button, so the list needs at least as
        // many entries as buttonList.tabButtons.
        tabList = new List<TabButtonVO>();
        tabList.Add(new TabButtonVO(DRAGON_DETAILS_ID, DI18n.T("common.profile"), "icon_profile", string.Empty));
        tabList.Add(new TabButtonVO(DRAGON_FOODLIST_ID, DI18n.T("common.feed"), "icon_feed", string.Empty));
        tabList.Add(new TabButtonVO(DRAGON_QUEST_ID, DI18n.T("common.cave"), "icon_quest", string.Empty));
        tabList.Add(new TabButtonVO(DRAGON_ARENA_ID, DI18n.T("common.arena"), "icon_pvp", string.Empty));

        LayoutButtonList();
        buttonList.ButtonSelected += ClickTabButtonListHandler;

        // The serialized references are replaced by clones, and these clones become the swap
        // panel's two pages, Profile at index 0 and Feed at index 1.
        dragonProfile    = Instantiate(dragonProfile) as DragonProfile;
        dragonFeed      = Instantiate(dragonFeed) as DragonFeed;

        tabPanel.lockPage = true;
        tabPanel.AddPage("Profile", "Profile", dragonProfile.gameObject);
        tabPanel.AddPage("Feed", "Feed", dragonFeed.gameObject);
        tabPanel.lockPage = false;

        Transform tfButtonList = buttonList.transform;
        // The line and black backgrounds are moved onto the button list's position; black takes
        // the measured height of the button list's widgets, and both span 640 units wide.
        this.line.transform.localPosition = new Vector3(tfButtonList.localPosition.x, tfButtonList.localPosition.y, this.line.transform.localPosition.z);
        this.line.transform.localScale = new Vector3(640, 20, 1f);

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tfButtonList);
        black.transform.localPosition = new Vector3(tfButtonList.localPosition.x, tfButtonList.localPosition.y, this.black.transform.localPosition.z);
        this.black.transform.localScale = new Vector3(640, bounds.size.y, 1f);

       

        setExpanderButton();

       tabPanel.OpeningComplete += delegate(object sender, System.EventArgs e) {
        };

        mask.SetActive(false);
    }
    /// <summary>
    /// Shows the feed animation using the food icon from the first row of the feed list; when
    /// playback finishes it hides the animation and sends dragonfeedfteanicomplete.
    /// </summary>
    private void PlayFeedDragonAnimation()
    {
        dragonFeed.fteAni.gameObject.SetActive(true);
        dragonFeed.fteAni.iconProxy.spriteName = (dragonFeed.feedList.CellForRowAtIndexPath(0) as DragonFeedItem).foodIco.spriteName;
        dragonFeed.PlayFteAni(Vector3.zero, () => {

            dragonFeed.fteAni.gameObject.SetActive(false);
            SendNotification("dragonfeedfteanicomplete");
        });
    }

    /// <summary>
    /// Places the buttons left to right with no gap, each at the running sum of the previous
    /// buttons' target x scale; for example three targets 160 wide end up at x 0, 160 and 320. Each
    /// button needs a TabDragonFeedImageButton for its label and icon.
    /// </summary>
    private void LayoutButtonList()
    {
        UITabButton tabButton = null;
        float spaceX = 0;
        float buttonX = 0;
        for (int i = 0; i < buttonList.tabButtons.Length; i++)
        {
            tabButton = buttonList.tabButtons[i];
            tabButton.transform.localPosition = new Vector3(buttonX, 0, tabButton.transform.localPosition.z);
            buttonX += tabButton.target.transform.localScale.x + spaceX;

            TabDragonFeedImageButton ftInbtn = tabButton.GetComponent<TabDragonFeedImageButton>();
            ftInbtn.Label.text = tabList[i].label;
            ftInbtn.icon.spriteName = tabList[i].normalSkin;
        }
    }

    /// <summary>
    /// Routes clicks on the expander background to OnExpanderButtonClicked through UIButtonMessage,
    /// reusing the component if it already exists, and starts with the glow hidden.
    /// </summary>
    private void setExpanderButton()
    {
        UIButtonMessage btn = ExpanderButtonBg.gameObject.GetComponent<UIButtonMessage>();
        if (btn == null)
        {
            btn = ExpanderButtonBg.gameObject.AddComponent<UIButtonMessage>();
        }
        btn.target = base.gameObject;
        btn.functionName = "OnExpanderButtonClicked";


        glowBg.GetComponent<TweenAlpha>().enabled = false;
        glowBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs only while ExpandTween is null. The current position becomes the expanded end (to), and
    /// the collapsed end (from) lies h lower; with a safe-area inset of 40, h is 80 + 20 = 100. The
    /// finish callback is wired only when the component is added here.
    /// </summary>
    private void SetExpanderTween()
    {
        if (ExpandTween == null)
        {
            GameObject btnContainer = base.gameObject;
            ExpandTween = btnContainer.GetComponent<TweenPosition>();
            if (ExpandTween == null)
            {
                ExpandTween = btnContainer.AddComponent<TweenPosition>();

                ExpandTween.eventReceiver = base.gameObject;
                ExpandTween.callWhenFinished = "ExpandTweenComplete";
            }

            Vector3 pos = btnContainer.transform.localPosition;
            ExpandTween.duration = 0.1f;
            ExpandTween.to = pos;
            float h = 80 + ScreenAdapter.GetAdapterSafeAreaInset() * 0.5f;

            pos.y -= h;
            ExpandTween.from = pos;
        }
    }

    /// <summary>
    /// Works only while no tab is open. Play(true) moves from the lowered position up to the
    /// expanded one and Play(false) runs back down; the pulsing glow is shown only while collapsed.
    /// </summary>
    private void OnExpanderButtonClicked()
    {
        SetExpanderTween();

        if (closeAll)
        {
            isTweeningExpand = true;
            SetExpanded(!this.isExpanded);

            ExpandTween.Play(isExpanded);

            glowBg.GetComponent<TweenAlpha>().enabled = !isExpanded;
            glowBg.gameObject.SetActive(!isExpanded);
        }
    }

    private void ExpandTweenComplete()
    {
        isTweeningExpand = false;
    }

    private void SetExpanded(bool isExpanded)
    {
        this.isExpanded = isExpanded;

        this.ExpanderButton.spriteName = (isExpanded ? this.CollapseButton : this.ExpandButton);
    }

    /// <summary>
    /// ClickFoodHandler is added to an event, while FeedToDragonHandler is assigned and so replaces
    /// any earlier handler.
    /// </summary>
    void Start()
    {
        dragonFeed.ClickFoodHandler += ClickFoodHandler;
        dragonFeed.FeedToDragonHandler = FeedToDragnHandler;
    }

    /// <summary>
    /// The callback reports whether feeding may go ahead. It refuses at max level (CurrentLevel
    /// &gt;= template.Count), or when exp is full and an upgrade item is needed, then shows a
    /// toast. Otherwise it reports true before the request is sent; the success action shows the
    /// mask and raises DragonFeed_Feed.
    /// </summary>
    void FeedToDragnHandler(DragonFoodVO food, System.Action<bool> callBack)
    {
        if (this.dragonFeedProxy.CurrentDragon.CurrentLevel >= this.dragonFeedProxy.CurrentDragon.template.Count)
        {
            callBack(false);

            ShowToaster(DI18n.T("toaster.dragonmaxlevel"));
            return;
        }

        if (this.dragonFeedProxy.CurrentDragon.CurrentExp == this.dragonFeedProxy.CurrentDragon.TotalExp
            && this.dragonFeedProxy.CurrentDragon.NeedUpgradeItem)
        {
            callBack(false);

            ShowToaster(DI18n.T("toaster.dragongatinglevel"));
            return;
        }

        callBack(true);

        this.dragonFeedProxy.FeedDragon(
            this.dragonFeedProxy.CurrentDragon.ID, food.template.id, food.feedQuantity, 
            ()=> {
                mask.SetActive(true);
                SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_Feed);
            }
        );
    }

    void ShowToaster(string message)
    {
        ToasterProxy proxy = this.Facade.RetrieveProxy("toaster") as ToasterProxy;
        proxy.ShowMessage(message, "toaster_i");
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("UPDATE_DRAGON_FOOD");
        list.Add("ITEM_UPDATED");

        list.Add("buffjobupdate");
        list.Add("CITY_UPDATED");
        list.Add("dragonfeedupgradecomplete");
        list.Add("dragonfeedskillupcomplete");
        list.Add("dragonfeedexpanicomplete");

        list.Add("dialogClosingComplete");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch (notification.Name)
        {
            case "UPDATE_DRAGON_FOOD":
                dragonFeed.UpdateFoods(dragonFeedProxy.GetFoodsByDragonType(dragonType));
                break;
            // After an upgrade, escape is disabled and every page is closed; the dragonTransform
            // notification goes out only once the panel has finished closing, while FeedEnd is
            // sent right away.
            case "dragonfeedupgradecomplete":
                DeviceEscapeButtonManager.Create().enableDragonKeepEscape = false;

                closeAll = true;
                dragDropContainer.gameObject.SetActive(false);

                buttonList.UnCheckAllButton();
                tabPanel.CloseAll(()=> {
                    CloseTabPanelHandler(0);
                    ((ApplicationFacade)Facade).SendNotification("dragonTransform");
                });

				SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_FeedEnd);

                break;
            case "dragonfeedexpanicomplete":
                mask.SetActive(false);
                dragonFeed.UpdateFoodStatus();
                break;
            // Escape is enabled again only while the profile or cave tab is the open tab and no
            // dialogs remain open; the feed tab never re-enables it here.
            case "dialogClosingComplete":
                if (!closeAll)
                {
                    if (currentIndex == 0 || currentIndex == 2)
                    {
                        if (this.DialogsProxy.OpenedDialogIdentifiers.Count == 0)
                        {
                            DeviceEscapeButtonManager.Create().enableDragonKeepEscape = true;
                        }
                    }
                }
                break;
        }
    }

    void ClickFoodHandler(object sender, System.EventArgs e)
    {
        DialogsProxy.OpenDialog("feedShopDialog");
    }

    public int CurrentIndex
    {
        get { return currentIndex; }
    }

    /// <summary>
    /// Ignored until Show has supplied the proxy and while the expander tween runs. Escape is
    /// disabled first and only the profile branch turns it back on. Clicking the tab that is
    /// already selected closes the panel and resets currentIndex to -1.
    /// </summary>
    void ClickTabButtonListHandler(object target, GeneralEventArgs args)
    {
        if (dragonFeedProxy == null || isTweeningExpand)
        {
            return;
        }


        int index = (int)args.body;
        currentIndex = index;

        DeviceEscapeButtonManager.Create().enableDragonKeepEscape = false;

        MoveRightHandler(false);

        if (!buttonList.IsSelected(index))
        {
            OpenTabPanelHandler(index);
            closeAll = false;
            // Only profile and feed have swap-panel pages; cave and arena change scene instead.
            if (index < 2)
            {
                tabPanel.OpenPageAt(index);
            }

            buttonList.OpenPageAt(index);

            if (index == 0)
            {
                DeviceEscapeButtonManager.Create().enableDragonKeepEscape = true;
                dragonProfile.SetData(dragonFeedProxy.CurrentDragon);
                dragonProfile.scrollView.MoveToTop();
            }
            else if (index == 1)
            {
                MoveRightHandler(true);

                //move drop area and show
                Vector3 dragPos = dragDropContainer.transform.localPosition;
                
                // The drop area keeps its x and z, and its y becomes the collider height plus 180;
                // a collider 200 high puts it at y = 380.
                Vector3 tmp = (dragDropContainer.collider as BoxCollider).size;
                dragPos.y = tmp.y + 180;
                dragDropContainer.transform.localPosition = dragPos;

                dragDropContainer.gameObject.SetActive(true);

                dragonFeed.feedList.dragPanel.enabled = true;
                dragonFeed.UpdateFoods(dragonFeedProxy.GetFoodsByDragonType(dragonType));
                
				MoveDragon();
 
            }
            else if (index == 2)
            {
                // When the cave is unlocked, the dragon is cleared and the main scene loads,
                // opening the dragon quest when the build completes. When it is locked,
                // IsDragonQuestLock has already shown the warning, and the panel is closed without
                // the FeedEnd event.
                if (!IsDragonQuestLock())
                {
                    MainContainer.Instance.dragonKeepBg.bg.gameObject.SetActive(false);
                    ClearDragon();
                    var mainAssetArgs = new MainSceneViewVO
                    {
                        MainAsset = "Main",
                        from = MainSceneViewVO.MainSceneFromState.DragonKeep,
                        OnBuildComplete = () =>
                        {
                            Facade.SendNotification("openDragonQuest");
                        }
                    };
                    SyveNia.GIGRoot.Instance.Fsm.ChangeState(SyveNia.GIGRoot.LoadingState, 0, mainAssetArgs);
                    MainContainer.Instance.UnLoadDragonKeepChrome();
                }
                else {
                    CloseTabPanelHandler(index);
                    closeAll = true;
                    dragDropContainer.gameObject.SetActive(false);
                    tabPanel.CloseAll(null);

                    buttonList.UnCheckAllButton();
                }
            }

            else if (index == 3)
            {
                // Arena has no lock check; it always clears the dragon and loads the main scene,
                // then opens the arena list dialog.
                ClearDragon();
                var mainAssetArgs = new MainSceneViewVO
                {
                    MainAsset = "Main",
                    from = MainSceneViewVO.MainSceneFromState.DragonKeep,
                    OnBuildComplete = () =>
                    {
                        DragonArenaDialog.Show(DragonArenaDialog.ENTRY_DRAGON_KEEP, DragonArenaDialog.Status.ArenaList);
                    }
                };
                SyveNia.GIGRoot.Instance.Fsm.ChangeState(SyveNia.GIGRoot.LoadingState, 0, mainAssetArgs);

                MainContainer.Instance.UnLoadDragonKeepChrome();
            }
        }
        else
        {
            CloseTabPanelHandler(index);
            CloseTabPanel();

            currentIndex = -1;
        }
    }

    void ClearDragon()
    {
        this.dragonFeedProxy.SeedDragon(string.Empty);
    }

    /// <summary>
    /// Returns to the no-tab state: escape off, closeAll set, drop area hidden, pages closed and
    /// buttons unchecked, followed by the FeedEnd event.
    /// </summary>
    public void CloseTabPanel()
    {
        DeviceEscapeButtonManager.Create().enableDragonKeepEscape = false;

        closeAll = true;
        dragDropContainer.gameObject.SetActive(false);
        tabPanel.CloseAll(null);

        buttonList.UnCheckAllButton();

        SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_FeedEnd);
    }
    
    /// <summary>
    /// Returns true when the quest is locked. It shows the warning confirmation unless a
    /// confirmation dialog is already open, so repeated clicks do not stack warnings.
    /// </summary>
    bool IsDragonQuestLock()
    {
        bool lock_dragonquest = true;
        var dragonQuestProxy = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;
        if (!dragonQuestProxy.IsUnlocked())
        {
            var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            if(dialogsProxy.OpenedDialogIdentifiers.Contains("confirmation"))
            {
                return lock_dragonquest;
            }
            var confirmVO = new ConfirmationVO(DI18n.T("confirm.dragon-quest.warning1"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT)
            {
                sub_description = DI18n.T("confirm.dragon-quest.warning2"),
                spriteName = string.Empty
            };
            ApplicationFacade.Instance.SendNotification("showConfirmation", confirmVO);
        }
        else
        {
            lock_dragonquest = false;
        }
        return lock_dragonquest;
    }

    /// <summary>
    /// Only raises DragonFeed_BeginFeed; any dragon movement is handled by whoever listens for that
    /// event.
    /// </summary>
    void MoveDragon()
    {
		SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_BeginFeed);
    }

    /// <summary>
    /// Has to be called before tab clicks or feeding, because both read dragonType and
    /// dragonFeedProxy.
    /// </summary>
    public void Show(string dragonType)
    {
        this.dragonType = dragonType;
        this.dragonFeedProxy = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
    }

    public CityDetail city
    {
        get
        {
            return CityProxy.GetCityById(CityProxy.City.id).city;
        }
    }

    /// <summary>
    /// The proxy is looked up in the facade on every access, not cached.
    /// </summary>
    protected DialogsProxy DialogsProxy
    {
        get
        {
            return this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    public PlayerProxy playerProxy
    {
        get
        {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

    protected CityProxy CityProxy
    {
        get
        {
            return Facade.RetrieveProxy("cityProxy") as CityProxy;
        }
    }

    /// <summary>
    /// Checks every frame: Escape closes the open page only while a tab is open and the shared
    /// escape flag allows it.
    /// </summary>
    void Update()
    {
        bool dragon_escape = DeviceEscapeButtonManager.Create().enableDragonKeepEscape;
        if (Input.GetKeyUp(KeyCode.Escape) && !this.closeAll && dragon_escape)
        {
            CloseTabPanelHandler(0);
            this.CloseTabPanel();
        }
    }

}
