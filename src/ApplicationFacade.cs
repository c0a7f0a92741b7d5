using PureMVC.Patterns;

/// <summary>
/// The game's PureMVC facade, one for the whole run: proxies, mediators and commands register
/// with it, and it carries the notification names several parts share. RefreshGameCommand drops
/// it (Instance = null) so that the next access builds a fresh one.
/// </summary>
public class ApplicationFacade : Facade
{
    #region notification names

    public const string heartBeatCmd = "heartBeatCmd";
    public const string nextDayComeCmd = "nextDayComeCmd";
    public const string requestPaymentList = "requestPaymentList";
    public const string SHOW_CONFIRMATION = "showConfirmation";
    public const string dailysale_item_fresh = "dailysale_item_fresh";

    public const string DRAGON_ARENA_LIST_RESPONSE = "dragonArenaListResponse";
    public const string DRAGON_ARENA_REWARD_RESPONSE = "dragonArenaRewardResponse";
    public const string DRAGON_ARENA_ENTER_RESPONSE = "dragonArenaEnterResponse";
    public const string DRAGON_ARENA_FORMATION_RESPONSE = "dragonArenaFormationResponse";
    public const string DRAGON_ARENA_BATTLE_RESPONSE = "dragonArenaBattleResponse";
    public const string DRAGON_ARENA_RANK_RESPONSE = "dragonArenaRankResponse";
    public const string DRAGON_ARENA_SHOW_ICON = "dragonArenaShowIcon";

    #endregion

    protected ApplicationFacade()
    {
    }

    public new static ApplicationFacade Instance
    {
        get
        {
            if (!(m_instance is ApplicationFacade))
            {
                new ApplicationFacade();
            }
            return (ApplicationFacade)m_instance;
        }
        set
        {
            m_instance = value;
        }
    }

    protected override void InitializeController()
    {
        base.InitializeController();
        // What the two scenes send first: the Loading scene's LoadingContainer and the Main
        // scene's MainContainer.
        RegisterCommand("startupLoadingScene", typeof(LoadingSceneStartupCommand));
        RegisterCommand("startup", typeof(StartupCommand));
    }

    /// <summary>
    /// The root behaviour of the Loading scene, set when that scene starts the facade; the sign-in
    /// screens and the loading-scene dialogs hang under it.
    /// </summary>
    public LoadingContainer LoadingContainer { get; set; }

    /// <summary>
    /// The root behaviour of the Main scene (null until it exists).
    /// </summary>
    public MainContainer MainContainer
    {
        get { return MainContainer.Instance; }
    }

    /// <summary>
    /// The shop's item proxy (the one InitializeModelCommand registers).
    /// </summary>
    public ItemProxy ItemProxy
    {
        get { return ItemProxy.getInstance(); }
    }

    /// <summary>
    /// Shows a confirmation dialog (through ConfirmationMediator, which listens to
    /// SHOW_CONFIRMATION).
    /// </summary>
    public void PopupConfirmDialog(ConfirmationVO vo)
    {
        SendNotification(SHOW_CONFIRMATION, vo);
    }
}
