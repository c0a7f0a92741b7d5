using System;
using UnityEngine;

/// <summary>
/// The root behaviour of the main scene's resource (Prefabs/MainScene/MainResource, kept across
/// scene loads): it holds the parts of the main screen that the commands and mediators reach
/// (the game socket, the loading screens, the scene switch, the chrome, the toaster, the dialog
/// manager, the guidance masks, the dragon backgrounds and the UI camera), starts the main scene
/// ("startup" with itself, which runs StartupCommand), beats the game's heart once a second
/// ("heartBeatCmd", and "nextDayComeCmd" when the server's day changes), reports the socket's
/// connection changes ("socket_observe_cmd") and hands the application's pauses to the
/// application proxy.
/// </summary>
public class MainContainer : MonoBehaviour
{
    /// <summary>
    /// An action the chrome runs once the main screen is up again (set before leaving it).
    /// </summary>
    public enum SpecialActionInMain
    {
        NONE,
        SHOW_QUEST_CAMPAIGN,
    }

    private const float HeartBeatInterval = 1f;

    public static MainContainer Instance { get; private set; }

    /// <summary>
    /// Raised when the player taps the screen's background button (the chat bar collapses).
    /// </summary>
    public static event EventHandler BackgroundButtonClicked;

    public GameSocket socket;
    public AvAScreenLoading screenLoading;
    public AvAScreenLoading avaScreenLoading;
    public OtaScreenLoading otaScreenLoading;
    public SceneSwitch sceneSwitch;
    public Mainchrome mainchrome;
    public Toaster Toaster;
    public DialogsManager DialogsManager;
    public ItemPopuFrame itemPopuFrame;
    public Camera cam;
    public DragonBg dragonBg;
    public DragonBg dragonKeepBg;
    public DragonStage dragonStage;
    public DragonDialog dragonKeepChrome;
    public GameObject dialogMask;
    public GameObject dragonStoryBoard;
    public Storyboard Storyboard;
    public GameObject backgroundButton;
    public ChatBarMessagesContainer messagesContainer;
    public GameObject guidanceFramePrefab;
    public GameObject guidanceTaskMaskPrefab;

    [NonSerialized] public GuidanceFrame GuidanceFrame;
    [NonSerialized] public GuidanceTaskMask GuidanceMaskFrame;
    [NonSerialized] public SpecialActionInMain specialAction = SpecialActionInMain.NONE;

    private bool mouseEnabled = true;
    private bool touchDown;
    private bool socketObserved;
    private bool socketConnected;
    private DateTime serverDay;

    public static GameObject BackgroundButton
    {
        get { return Instance.backgroundButton; }
    }

    public static ChatBarMessagesContainer MessagesContainer
    {
        get { return Instance.messagesContainer; }
    }

    /// <summary>
    /// Whether the city and map take taps (off while a dialog opens or a battle scene plays).
    /// </summary>
    public bool MouseEnabled
    {
        get { return mouseEnabled; }
        set { mouseEnabled = value; }
    }

    /// <summary>
    /// Whether a finger (or the mouse button) is down on the screen now.
    /// </summary>
    public bool HasTouchDown
    {
        get { return touchDown || Input.touchCount > 0; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ApplicationFacade.Instance.SendNotification("startup", this);
        // The game's mode state machine (the city, a dragon keep, the dragon arena's fights), on
        // this start's facade; its root mediator plays the arena's fights.
        SyveNia.GIGRoot.Instance.Init();
        serverDay = ServerDay();
        RegisterSocketObserve();
        InvokeRepeating("HeartBeat", HeartBeatInterval, HeartBeatInterval);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchDown = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            touchDown = false;
        }
    }

    /// <summary>
    /// The application goes to the background (true) or comes back (false): the application proxy
    /// keeps the time or brings the game up to date.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        (ApplicationFacade.Instance.RetrieveProxy(ApplicationProxy.NAME) as ApplicationProxy).ApplicationPaused(paused);
    }

    void OnDestroy()
    {
        UnRegisterSocketObserve();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region heart beat

    private void HeartBeat()
    {
        ApplicationFacade.Instance.SendNotification(ApplicationFacade.heartBeatCmd);
        DateTime today = ServerDay();
        if (today != serverDay)
        {
            serverDay = today;
            ApplicationFacade.Instance.SendNotification(ApplicationFacade.nextDayComeCmd);
        }
    }

    private static DateTime ServerDay()
    {
        return PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToUniversalTime().Date;
    }

    /// <summary>
    /// Run by the asset loader 5 seconds after the CDN failed too often: the CDN gets its turn
    /// again.
    /// </summary>
    private void UpdateTime()
    {
        GameAsset.LoadProcessor.CurrentLoadCDNFailCount = 0;
    }

    #endregion

    #region socket

    /// <summary>
    /// Reports each change of the socket's connection as "socket_observe_cmd" with
    /// {was connected, is connected}.
    /// </summary>
    public void RegisterSocketObserve()
    {
        if (socketObserved || socket == null)
        {
            return;
        }
        socketObserved = true;
        socketConnected = socket.IsConnected;
        socket.Connected += OnSocketConnected;
        socket.Disconnected += OnSocketDisconnected;
    }

    public void UnRegisterSocketObserve()
    {
        if (!socketObserved)
        {
            return;
        }
        socketObserved = false;
        socket.Connected -= OnSocketConnected;
        socket.Disconnected -= OnSocketDisconnected;
    }

    private void OnSocketConnected(object sender, EventArgs e)
    {
        SocketStateChanged(true);
    }

    private void OnSocketDisconnected(object sender, EventArgs e)
    {
        SocketStateChanged(false);
    }

    private void SocketStateChanged(bool connected)
    {
        bool was = socketConnected;
        socketConnected = connected;
        ApplicationFacade.Instance.SendNotification("socket_observe_cmd", new bool[] { was, connected });
    }

    /// <summary>
    /// After the first-time tutorial (played offline): the game socket goes online.
    /// </summary>
    public void Setup()
    {
        RegisterSocketObserve();
        if (!socket.IsConnected)
        {
            socket.Connect();
        }
    }

    #endregion

    #region main scene

    /// <summary>
    /// Back from another scene (dragon keep, dragon arena): the chrome shows again, and runs the
    /// special action the other scene left for the main one (the armour pack's go-to), once.
    /// </summary>
    public void LoadMainScene()
    {
        mainchrome.gameObject.SetActive(true);
        MouseEnabled = true;
        MainchromeMediator chrome = ApplicationFacade.Instance.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator;
        if (chrome != null)
        {
            chrome.doSpecialAction();
        }
        specialAction = SpecialActionInMain.NONE;
    }

    /// <summary>
    /// Leaving the main scene: the chrome is hidden, and the city's dragons, which go with the
    /// scene, give up their mediators (the dragon keep's scene registers its own under the dragon's
    /// type; the city registers them again when it is rebuilt). The UI camera stays: the keep's
    /// scene camera leaves the UI layer to it, and it takes the keep chrome's presses.
    /// </summary>
    public void UnloadMainScene()
    {
        mainchrome.gameObject.SetActive(false);
        foreach (GreatDragon dragon in CityProxy.GetInstance().City.Dragons)
        {
            ApplicationFacade.Instance.RemoveMediator(dragon.type);
        }
    }

    /// <summary>
    /// The dragon keep's chrome for the dragon of vo, driven by DragonKeepDialogMediator.
    /// </summary>
    public void LoadDragonKeepChrome(DragonkeepVO vo)
    {
        dragonKeepChrome.gameObject.SetActive(true);
        DragonKeepDialogMediator mediator = ApplicationFacade.Instance.RetrieveMediator(DragonKeepDialogMediator.NAME) as DragonKeepDialogMediator;
        if (mediator == null)
        {
            mediator = new DragonKeepDialogMediator(dragonKeepChrome);
            ApplicationFacade.Instance.RegisterMediator(mediator);
        }
        mediator.Show(vo);
    }

    /// <summary>
    /// The chrome is kept for the next entry, which starts with no tab chosen as a new one would.
    /// </summary>
    public void UnLoadDragonKeepChrome()
    {
        ApplicationFacade.Instance.RemoveMediator(DragonKeepDialogMediator.NAME);
        dragonKeepChrome.dragonKeep.Bottom.CloseTabPanel();
        dragonKeepChrome.gameObject.SetActive(false);
    }

    /// <summary>
    /// The dark mask behind a full-screen dialog (the dragon quests).
    /// </summary>
    public void SetDialogMask(bool visible)
    {
        dialogMask.SetActive(visible);
    }

    public void InitDragonStoryBoard()
    {
        dragonStoryBoard.SetActive(true);
    }

    public void DestroyDragonStoryBoard()
    {
        if (dragonStoryBoard != null)
        {
            Destroy(dragonStoryBoard);
            dragonStoryBoard = null;
        }
    }

    /// <summary>
    /// The tutorial's storyboard is no longer needed (the tutorial is done): it goes.
    /// </summary>
    public void DestroyStoryBoard()
    {
        if (Storyboard != null)
        {
            Destroy(Storyboard.gameObject);
            Storyboard = null;
        }
    }

    #endregion

    #region guidance

    public void CreateGuidanceMask()
    {
        if (GuidanceFrame == null)
        {
            GuidanceFrame = NGUITools.AddChild(gameObject, guidanceFramePrefab).GetComponent<GuidanceFrame>();
        }
    }

    public void CreateGuidanceTaskMask()
    {
        if (GuidanceMaskFrame == null)
        {
            GuidanceMaskFrame = NGUITools.AddChild(gameObject, guidanceTaskMaskPrefab).GetComponent<GuidanceTaskMask>();
        }
    }

    /// <summary>
    /// A scene switch ended while a quest's guidance runs: the guidance goes on in the new scene
    /// (the dragon keep's feed or armour step, or the building slot step).
    /// </summary>
    public void OpenSceneGuidanceTask()
    {
        GuidanceTaskMeditor guidance = GuidanceTaskMeditor.Instance;
        if (guidance.IsDragonType)
        {
            guidance.DragonKeepFeedType();
        }
        else if (guidance.IsDragonArmor)
        {
            guidance.DragonKeepArmorType();
        }
        else
        {
            guidance.CityFieldslotBuildComplate();
        }
    }

    /// <summary>
    /// Back in the city view with a dragon armour guidance pending: it goes on.
    /// </summary>
    public void OpenMapDragonArmorTask()
    {
        GuidanceTaskMeditor.Instance.DragonKeepArmorType();
    }

    /// <summary>
    /// Resumes the guidance of the quest (after the quests dialog closed).
    /// </summary>
    public void OpenGuidanceTask(QuestVO quest)
    {
        GuidanceTaskMeditor.Instance.SetTaskGuidance(quest);
    }

    /// <summary>
    /// Resumes the guidance to what a requirement lacks (after a building dialog closed).
    /// </summary>
    public void OpenGuidanceResource(ResourceLackVO lack)
    {
        GuidanceTaskMeditor.Instance.ResourceLackGoTo(lack);
    }

    #endregion

    /// <summary>
    /// The background button's click (its UIButtonMessage names this method).
    /// </summary>
    void OnBackgroundButtonClicked()
    {
        if (BackgroundButtonClicked != null)
        {
            BackgroundButtonClicked(this, EventArgs.Empty);
        }
    }
}
