/*
 * Connects the main HUD view to the PureMVC facade. OnRegister subscribes handlers to the view's
 * click events, registers child mediators, and sets the initial mail counts, chat rotator and
 * expand states. Most click handlers open a dialog through DialogsProxy or send a notification.
 * HandleNotification reacts to the names from ListNotificationInterests. Its heartBeatCmd case
 * runs the Update* methods on each tick, which recompute icon visibility and countdown labels from
 * proxies and ApplicationVO.CurrentServerTime. The viewState field is set by the view-switch
 * notifications, and it decides which icons show and how the footer buttons are sorted. OnRemove
 * unregisters the child mediators by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// The view is held in m_viewComponent and read through the Mainchrome cast on every access. If
/// anything other than a Mainchrome is assigned, Mainchrome returns null and HandleNotification
/// returns without acting.
/// </summary>
public class MainchromeMediator : GuidanceDependantMediator {
	/// <summary>
	/// The chat bar and the job view implement this. InitExpandedStatus uses it to restore each
	/// one's expanded state from PlayerPrefs under ExpandStatusPlayerPrefsKey, and to write the
	/// state back when its expand button is clicked.
	/// </summary>
	public interface IExpandable {
		event EventHandler ExpandButtonClicked;

		bool IsExpanded { get; }

		void SetExpanded(bool isExpanded);

		string ExpandStatusPlayerPrefsKey { get; }
	}

	/// <summary>
	/// The constructor passes the same literal "mainchrome" to the base, so the two must be changed
	/// together.
	/// </summary>
	public const string NAME = "mainchrome";

	/// <summary>
	/// Assigned once in OnRegister. UpdateOfferToolIcon, the offer tool click and payout_list_ready
	/// all dereference it, so they depend on registration having run.
	/// </summary>
	private PromotionsProxy promotionProxy;

	/// <summary>
	/// Starts as CITY, the enum's first member. It is reassigned by SwitchToCity* and by the
	/// showcityview, showmapview, show_ava_view, dragon_island_show, alliancebase_home_show and
	/// world_boss_show notifications.
	/// </summary>
	private ViewState viewState;

	/// <summary>
	/// Becomes true only when "dailytreaturests" arrives. Until then UpdateDailyTreasure returns at
	/// once on every heartbeat.
	/// </summary>
	private bool ready;

	/// <summary>
	/// Result of the last claim-window test in UpdateRetention. When it changes, RetentionShow is
	/// reset to true.
	/// </summary>
	private bool RetentionClaimable;

	/// <summary>
	/// Decides whether the retention icon is shown. HandleRetentionClicked clears it while the
	/// reward is not claimable, and it comes back the next time claimability flips.
	/// </summary>
	private bool RetentionShow = true;

	/// <summary>
	/// Current link game event. It is filled by BackCityView and by "linkgameEventUpdated", and
	/// read by UpdateLinkGameTime for the countdown label.
	/// </summary>
	private LinkGameEventVO curLinkGameEventVO;

	/// <summary>
	/// Current minigame event. It is filled by BackCityView and by a "minigameEventUpdated" whose
	/// Type is "minigame"; null hides the icon.
	/// </summary>
	private MinigameEventVO curMinigameEventVO;

	/// <summary>
	/// Same as above for the wheel game, selected by notification Type "wheelGame".
	/// </summary>
	private MinigameEventVO curWheelgameEventVO;

	/// <summary>
	/// Makes sure "show_tourname_ico" is sent only once after the tournament time reaches zero. It
	/// is cleared again on any heartbeat while time remains.
	/// </summary>
	private bool haveSendTournament;

	/// <summary>
	/// Target name set by "dailyactivitysetjump". It is acted on only when the
	/// "dailyactivityreward" dialog finishes closing, and it is cleared after every
	/// dialogClosingComplete.
	/// </summary>
	private string _dailyActivityJump;

	public enum ViewState {
		CITY,
		MAP,
		ISLAND,
		AVA,
		ALLIANCEBASE,
		WORLDBOSS
	}

	public ViewState ViewStateValue {
		get {
			return this.viewState;
		}
	}

	public Mainchrome Mainchrome {
		get {
			// The as-cast yields null rather than throwing when the stored component is not a
			// Mainchrome.
			return this.m_viewComponent as Mainchrome;
		}
		set {
			this.m_viewComponent = value;
		}
	}

	private DialogsProxy DialogsProxy {
		get {
			// Looked up from the facade on every access and never cached.
			return this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		}
	}

	public MainchromeMediator(Mainchrome mainchrome)
		: base("mainchrome", mainchrome) {
	}

	/// <summary>
	/// Order matters here. Click handlers are wired first, then child mediators, cached proxies and
	/// initial view state. doSpecialAction runs last, after everything it could need is registered.
	/// </summary>
	public override void OnRegister()
	{
		// The base registration runs first, before any of this mediator's own setup.
		base.OnRegister();
		this.Mainchrome.OnSwitchToCity += SwitchToCity;
		this.Mainchrome.OnSwitchToAlliancebase += SwitchToAlliancebase;
		this.Mainchrome.OnSwitchToCityFromIsland += SwitchToCityFromIsland;
		this.Mainchrome.OnSwitchToCityFromAllianceBaseHome += SwitchToCityFromAllianceBase;
		this.Mainchrome.OnSwitchToCityFromWorldBoss += SwitchToCityFromWorldBoss;
		this.Mainchrome.OnSwitchToMapFromWorldBoss += SwitchToMapFromWorldBoss;
		Mainchrome.OnSwitchToMapFromIsland += SwitchToMapFromIsland;
		Mainchrome.OnSwitchToMapFromAllianceBase += SwitchToMapFromAllianceBase;
		this.Mainchrome.OnSwitchToMap += SwitchToMap;
		this.Mainchrome.OnResourceDetail += OpenResourceDetail;
		this.Mainchrome.OnShopItem += OpenShopItem;
		this.Mainchrome.OnOpenDailySale += OpenDailySale;
		this.Mainchrome.OnAvAShop += OpenAvAShop;
		this.Mainchrome.OnOpenPlayerInfo += OpenPlayerInfoDLG;
		this.Mainchrome.OnMailButtonClicked += OpenMessageListDialog;
		this.Mainchrome.OnQuests += OpenQuestsPanel;
		this.Mainchrome.OnSearch += MoveTo;
		this.Mainchrome.OnAvASearch += AvAMoveTo;
		this.Mainchrome.OnBookmarks += OpenBookmarks;
		this.Mainchrome.OnShowMapLevel += ShowMapLevel;
		this.Mainchrome.OnReturnCityClicked += HandleMainchromeOnReturnCityClicked;
	    this.Mainchrome.OnAvAReturnCityClicked += HandleAvAMainchromeOnReturnCityClicked;
		this.Mainchrome.OnAllianceClicked += HandleMainchromeOnAllianceClicked;
		this.Mainchrome.OnAvAAllianceClicked += HandleMainchromeOnAvAAllianceClicked;
		this.Mainchrome.OnSettingsClicked += HandleMainchromeOnSettingsClicked;
		this.Mainchrome.OnChatRotatorClicked += HandleMainchromeOnChatRotatorClicked;
		this.Mainchrome.OnLeaderBoardClicked += HandleMainchromeOnLeaderBoardClicked;
		this.Mainchrome.OnOpenTroopsDialog += HandleMainchromeOnTroopsClicked;
	    this.Mainchrome.OnOpenAvATroopsDialog += HandleMainchromeOnAvATroopsClicked;
		this.Mainchrome.OnBeginOfferClicked += HandleMainchromeOnBeginOfferClicked;
		this.Mainchrome.OnOfferToolClicked += HandleMainchromeOnOfferToolClicked;
		this.Mainchrome.OnMinigameClicked += HandleMainchromeOnMinigameClicked;
		this.Mainchrome.OnLinkgameClicked += HandleMainchromeOnLinkgameClicked;
		this.Mainchrome.OnWheelGameClicked += HandleMainchromeOnWheelGameClicked;
		this.Mainchrome.OnWorldBossClicked += HandleMainchromeWorldBossClicked;
		this.Mainchrome.OnBeginnerProtectionClicked += HandleMainchromeOnBeginnerProtectionClicked;
		Mainchrome.OnRetentionClicked += HandleRetentionClicked;
		this.Mainchrome.OnHospitalClicked += HandleHospitalClicked;
		Mainchrome.OnOpenTournamentClicked += HandleOnOpenTournamentClicked;
		Mainchrome.OnOpenGloryEntryClicked += HandleOnOpenGloryEntryClicked;
		Mainchrome.OnClickDailyLogin += HandleClickDailyLogin;
	    Mainchrome.OnClickAvAEntry += HandleClickAvAEntry;
		Mainchrome.OnOpenArenaClicked += HandleArenaClicked;
		Mainchrome.OnOpenOfferClicked += HandleOfferClicked;

		Mainchrome.OnOpenDragonArenaClicked += HandleDragonArenaClicked;
		Mainchrome.OnFiveClicked 			+= HandleMainchromFiveClicked;

	    Mainchrome.OnOfferEventClicked += HandleClickOfferEvent;
        Mainchrome.OnSODAClicked += OpenSODA;

	    Mainchrome.OnAvAOverviewClicked += OpenAvAOverview;
	    Mainchrome.OnOpenAvARewards += OpenAvARewards;
	    Mainchrome.OnOpenAvAScoreBoard += OpenAvAScoreBoard;
	    Mainchrome.OnOpenAvAMailBox += OpenAvAMailBox;
	    Mainchrome.OnGotoAvAGreatWonder += GotoAvAGreatWonder;

		Mainchrome.OnBottomGeneralClicked += HandleBottomGeneralClicked;
		Mainchrome.GeneralClickedHander += HandleOnGeneralClicked;
		Mainchrome.FlappyClickedHander += HandleOnFlappyClicked;
		Mainchrome.DragonArenaClickedHandler += HandleOnDragonArenaClicked;
		Mainchrome.DummyItemClickedHandler += HandleOnDummyItemClicked;
		Mainchrome.DailyActivityHandler += HandleOnDailyActivityClicked;
		Mainchrome.DailyTreasureClickedHandler += HandleClickDailyTreasure;
		Mainchrome.CountdownGiftClickedHandler += HandleClickCountdownGift;
		Mainchrome.ExpBackActivityClickedHandler += HandleClickExpBackActivitive;
		Mainchrome.SignInClickedHandler += HandleClickSignInClicked;
		Mainchrome.FieldClickedHander += HandleClickFieldActivitive;
		// The recommended-quest widget starts hidden. Its mediator is registered unless the
		// feature-off list contains "chrome_quest"; a null list counts as every feature on.
		if (this.Mainchrome.RecommendedQuest != null) {
			this.Mainchrome.RecommendedQuest.gameObject.SetActive(false);
			if (ApplicationVO.feature_turn_off == null || !ApplicationVO.feature_turn_off.Contains("chrome_quest")) {
				this.Facade.RegisterMediator(new ChromeQuestMediator(this.Mainchrome.RecommendedQuest));
			}
		}
		// Seeds the rotator from the proxy's current state. Later changes arrive through
		// CHAT_ROTATOR_UPDATED and CHAT_ROTATOR_LINKGAME.
		ChatRotatorProxy chatRotatorProxy = this.Facade.RetrieveProxy("ChatRotatorProxy") as ChatRotatorProxy;
		this.Mainchrome.SetChatRotator(chatRotatorProxy.newUrgentMessage, chatRotatorProxy.chatRotatorVO);

		this.promotionProxy = this.Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;

		this.RegisterGuidanceObjects();

		this.Mainchrome.SetMailCnt(MessageProxy.GetInstance().UnreadMessageCount);
	    this.Mainchrome.SetAvAMailCnt(AvAMailProxy.GetInstance().GetUnreadMailsCount());

		// Menu C is repositioned after the chat bar finishes expanding. It is also placed once
		// right away, together with menu D, for the initial layout.
		this.Mainchrome.chatBar.afterExpandFinished = this.Mainchrome.UpdateIconMenuCPos;
		this.Mainchrome.UpdateIconMenuCPos();
		this.Mainchrome.UpdateIconMenuDPos();

		// Restores the chat bar and job view expand states before their mediators are registered
		// just below.
		this.InitExpandedStatus();

		// These three child mediators, along with the buy-rubies mediator and ChromeQuestMediator,
		// are removed by name in OnRemove.
		this.Facade.RegisterMediator(new JobMediator(this.Mainchrome.jobView));
		this.Facade.RegisterMediator(new ChatBarMediator(this.Mainchrome.chatBar));
		this.Facade.RegisterMediator(new ChatBarWithViewSelectorMediator(this.Mainchrome.chatBar));

		// One mediator serves both the normal header's and the AvA header's buy-rubies buttons.
		var mediator = new BuyRubiesButtonMediator(this.Mainchrome.header.buyRubiesButton);
		mediator.RegisterButton(this.Mainchrome.header_AvA.btnBuyRubies);
		this.Facade.RegisterMediator(mediator);

		this.Mainchrome.RefreshPlayerInfo(PlayerProxy.Instance.PlayerVO);

		// This first call records the completed-quest count in the view. It plays the completion
		// sound only if the view's stored count was not -1 and was lower.
		this.UpdateQuests();

        doSpecialAction();
	}

    /// <summary>
    /// Runs a one-off action requested through MainContainer. For SHOW_QUEST_CAMPAIGN it opens the
    /// quests dialog and then looks up the "questsDialog" mediator to jump straight to the campaign
    /// map, which expects that mediator to exist once OpenDialog returns. Enum values other than
    /// SHOW_QUEST_CAMPAIGN do nothing.
    /// </summary>
    public void doSpecialAction()
    {
        switch (MainContainer.Instance.specialAction)
        {
            case MainContainer.SpecialActionInMain.NONE:
                return;
            case MainContainer.SpecialActionInMain.SHOW_QUEST_CAMPAIGN:
                DialogsProxy.OpenDialog("quests", null, false);
                QuestsDialogMediator mediator = this.Facade.RetrieveMediator("questsDialog") as QuestsDialogMediator;
                mediator.openCampaignMapDirectly();
            break;
        }
    }

	/// <summary>
	/// Unregisters child mediators by their registered names after the base removal.
	/// ChromeQuestMediator's name is removed even when the feature flag stopped it from being
	/// registered.
	/// </summary>
	public override void OnRemove() {
		base.OnRemove();
		this.Facade.RemoveMediator("jobmediator");
		this.Facade.RemoveMediator("chatBar");
		this.Facade.RemoveMediator("chatBarWithViewSelector");
		this.Facade.RemoveMediator("buyRubiesButton");
		this.Facade.RemoveMediator("ChromeQuestMediator");
	}

	/// <summary>
	/// The icon needs three things: RemainGameCount at least 0, flappy enabled in the realm, and
	/// player level 3 or more. The timer shows only while games are used up and the retry time is
	/// still ahead. For example, RemainGameCount 0 with try_again_at at now+90 shows
	/// FormatTime6(90). Any other case clears the label.
	/// </summary>
	private void UpdateFlappy() {
		var temp_proxy = FlappyDragonProxy.Instance;
		this.Mainchrome.HasFlappyIcon = temp_proxy.RemainGameCount >= 0 && temp_proxy.FlappyEnableInRealm && PlayerProxy.Instance.PlayerVO.level >= 3;
		var currentTime = ApplicationVO.CurrentServerTime;
		if (temp_proxy.try_again_at > currentTime && temp_proxy.RemainGameCount <= 0) {
			this.Mainchrome.SetFlappyTime(StringFormatter.FormatTime6(temp_proxy.try_again_at - currentTime));
		} else {
			this.Mainchrome.SetFlappyTime(string.Empty);
		}
	}

	/// <summary>
	/// With no field boss data the icon is left as it was. Otherwise it shows while end_at has not
	/// passed (remainTime &gt;= 0) and status is set, and the count badge appears only when times
	/// is above 0.
	/// </summary>
	private void UpdateField() {
		if (FieldBossProxy.Instance.fieldBossVO != null) {
			var remainTime = FieldBossProxy.Instance.fieldBossVO.result.end_at - ApplicationVO.CurrentServerTime;
			var show = remainTime >= 0 && FieldBossProxy.Instance.fieldBossVO.status;
			this.Mainchrome.HasFieldIcon = show;

			if (show) {
				this.Mainchrome.FieldBossCountLabel.text = FieldBossProxy.Instance.fieldBossVO.result.times.ToString();
				this.Mainchrome.FieldBossTimeLabel.text = StringFormatter.FormatTime6(remainTime);
				this.Mainchrome.FieldBossCountIcon.transform.gameObject.SetActive(FieldBossProxy.Instance.fieldBossVO.result.times > 0);
			}
		}
	}

	/// <summary>
	/// With no exp-back data, both buttons and the flag are turned off. Strictly between begin_at
	/// and end_at (both ends excluded), both buttons are on and the countdown to end_at is written.
	/// Outside that window HasExpBack is false, with only the Active object left on.
	/// </summary>
	private void UpdateExpBackGrown() {
		var _expBackActivityProxy = this.Facade.RetrieveProxy("expBackActivityProxy") as ExpBackActivityProxy;

		if(_expBackActivityProxy.GetExpBackVO() == null) {
			this.Mainchrome.HasExpBack = false;
			this.Mainchrome.ExpBackActivityButtonActive.SetActive(false);
			this.Mainchrome.ExpBackActivityButtonInactive.SetActive(false);
			return;
		}

		var start = _expBackActivityProxy.GetExpBackVO().begin_at;
		var end = _expBackActivityProxy.GetExpBackVO().end_at;
		var current = ApplicationVO.CurrentServerTime;

		if(current > start && current < end) {
			this.Mainchrome.HasExpBack = true;
			this.Mainchrome.ExpBackActivityButtonActive.SetActive(true);
			this.Mainchrome.ExpBackActivityButtonInactive.SetActive(true);

			var remainTime = _expBackActivityProxy.GetExpBackVO().end_at - ApplicationVO.CurrentServerTime;
			var remainTimeStr = StringFormatter.FormatTime6(remainTime);
			this.Mainchrome.lblCountdownExpBackTime.text = remainTimeStr;
		} else {
			this.Mainchrome.HasExpBack = false;
			this.Mainchrome.ExpBackActivityButtonActive.SetActive(true);
			this.Mainchrome.ExpBackActivityButtonInactive.SetActive(false);
		}
	}

	/// <summary>
	/// HasSignIn follows whether sign-in info has loaded. The Inactive object is always switched
	/// on, and the Active object is added on top only when a seven-day reward is claimable.
	/// </summary>
	private void UpdateSevenSignIn() {
		var showBadge = false;
		var _sevenLoginRewardProxy = this.Facade.RetrieveProxy("sevenLoginRewardProxy") as SevenLoginRewardProxy;
		if(_sevenLoginRewardProxy.signInInfiResVO == null) {
			this.Mainchrome.HasSignIn = false;
		} else {
			this.Mainchrome.HasSignIn = true;
			if(SevenLoginRewardProxy.Instance.JudgeHaveSevenSignInReward()) {
				showBadge = true;
			}
		}
		if(showBadge) {
			this.Mainchrome.SignInButtonActive.SetActive(true);
			this.Mainchrome.SignInButtonInactive.SetActive(true);
		} else {
			this.Mainchrome.SignInButtonActive.SetActive(false);
			this.Mainchrome.SignInButtonInactive.SetActive(true);
		}
	}

	/// <summary>
	/// Nothing changes when the treasure data is missing or the countdown treasure is inactive. A
	/// NextClaimTime of -1 hides the icon. A value of 0 leaves remainTime at 0, so the gift shows
	/// as claimable. Otherwise remainTime is next minus now: with next = now+125, the inactive
	/// button shows FormatTime6(125, 4). Menus C and D are repositioned only on paths that reach
	/// the end.
	/// </summary>
	private void UpdateCountdownGift() {
		var _activityManifestProxy = this.Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
		if (_activityManifestProxy.GetTreasureQuestVO() == null || !_activityManifestProxy.GetTreasureQuestVO().countdown_treasure.is_active) { return; }

		if(CountdownGiftProxy.NextClaimTime == -1) {
			this.Mainchrome.HasCountdownGift = false;
			return;
		}
		this.Mainchrome.HasCountdownGift = true;

		var remainTime = 0;

		if(CountdownGiftProxy.NextClaimTime != 0) {
			remainTime = CountdownGiftProxy.NextClaimTime - ApplicationVO.CurrentServerTime;
		}

		if(remainTime > 0) {
			this.Mainchrome.CountdownGiftButtonActive.SetActive(false);
			this.Mainchrome.CountdownGiftButtonInactive.SetActive(true);
			var temp_label = StringFormatter.FormatTime6(remainTime, 4);
			this.Mainchrome.lblCountdownGiftTime.text = temp_label;
		} else {
			this.Mainchrome.CountdownGiftButtonActive.SetActive(true);
			this.Mainchrome.CountdownGiftButtonInactive.SetActive(false);
		}

		this.Mainchrome.UpdateIconMenuCPos();
		this.Mainchrome.UpdateIconMenuDPos();
	}

	/// <summary>
	/// Compares only the time-of-day of each window bound and of the server time, so the two
	/// windows repeat every day. The first window (start excluded, end included) lights the button
	/// only when Status is 0; the second lights it when Status is below 2. For example, with a
	/// 12:00–14:00 first window, 13:00 and Status 0 gives Active.
	/// </summary>
	private void UpdateDailyTreasure() {
		if(!ready) { return; }

		var _activityManifestProxy = this.Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
		if(_activityManifestProxy.GetTreasureQuestVO() == null || _activityManifestProxy.GetTreasureQuestVO().daily_treasure.is_active == 0) {
			this.Mainchrome.HasDailyTreasure = false;
			return;
		}
		this.Mainchrome.HasDailyTreasure = true;


		var daily_treasure_vo = _activityManifestProxy.GetTreasureQuestVO().daily_treasure;

		var _dailyTreasureProxy = this.Facade.RetrieveProxy("dailyTreasureProxy") as DailyTreasureProxy;
		var min_time = Utils.FromUnixTime(daily_treasure_vo.first_begin_at).TimeOfDay;
		var max_time = Utils.FromUnixTime(daily_treasure_vo.first_end_at).TimeOfDay;
		var min_time2 = Utils.FromUnixTime(daily_treasure_vo.second_begin_at).TimeOfDay;
		var max_time2 = Utils.FromUnixTime(daily_treasure_vo.second_end_at).TimeOfDay;
		var current_time = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).TimeOfDay;

		if(current_time > min_time && current_time <= max_time && _dailyTreasureProxy.Status == 0) {
			this.Mainchrome.DailyTreasureButtonActive.SetActive(true);
			this.Mainchrome.DailyTreasureButtonInactive.SetActive(false);
			return;
		}
		if(current_time > min_time2 && current_time <= max_time2 && _dailyTreasureProxy.Status < 2) {
			this.Mainchrome.DailyTreasureButtonActive.SetActive(true);
			this.Mainchrome.DailyTreasureButtonInactive.SetActive(false);
		} else {
			this.Mainchrome.DailyTreasureButtonActive.SetActive(false);
			this.Mainchrome.DailyTreasureButtonInactive.SetActive(true);
		}
	}

	/// <summary>
	/// A null time string is passed when no gacha time remains.
	/// </summary>
	private void UpdateGeneral() {
		var generalProxy = GeneralProxy.Instance;
		var remainTime = generalProxy.ChromeGachaTime;
		this.Mainchrome.SetGeneralTime(generalProxy != null && remainTime > 0 ? StringFormatter.FormatTime6(remainTime) : null);
	}

	/// <summary>
	/// The scoreboard content is refreshed only while it is visible in the hierarchy.
	/// </summary>
	private void UpdateAvAScoreBoard() {
	    if (this.Mainchrome.scoreboard_AvA.gameObject.activeInHierarchy)
	    {
	        this.Mainchrome.scoreboard_AvA.UpdateContent();
	    }
	}

    private void UpdateAvACountdownString()
    {
        if (this.Mainchrome.header_AvA.gameObject.activeInHierarchy)
        {
            this.Mainchrome.header_AvA.UpdateCountdownTimeString();
        }
    }

	/// <summary>
	/// Opens the general dialog with the city's OfficerQuarter building. The entry point is then
	/// set to "0" for this icon; the bottom-bar variant sets "2".
	/// </summary>
	private void HandleOnGeneralClicked(object sender, System.EventArgs e) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
		GeneralDialog.enter_point = "0";
	}

	/// <summary>
	/// Float-button entry. The bottom-bar button uses ENTRY_BOTTOM_BUTTON in
	/// HandleDragonArenaClicked.
	/// </summary>
	private void HandleOnDragonArenaClicked(object sender, System.EventArgs e) {
		DragonArenaDialog.Show(DragonArenaDialog.ENTRY_FLOAT_BUTTOM, DragonArenaDialog.Status.ArenaList);
	}

	private void HandleOnDummyItemClicked(object sender, System.EventArgs e) {
		DummyItemDialog.Show();
	}

	private void HandleOnDailyActivityClicked(object sender, System.EventArgs e) {
		var _dialogsProxy = (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy);
		_dialogsProxy.OpenDialog("dailyactivityreward");
	}

	/// <summary>
	/// The checks run in order: realm enabled, then player level at least 3, then FlappyEnable, and
	/// only then the dialog opens. Each failed check after the first shows its own confirmation.
	/// </summary>
	private void HandleOnFlappyClicked(object sender, System.EventArgs e) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);

		var temp_proxy = FlappyDragonProxy.Instance;
		if(!temp_proxy.FlappyEnableInRealm) {
		}
		else if(PlayerProxy.Instance.PlayerVO.level < 3) {
			var c1 = new ConfirmationVO(DI18n.T("dialogs.flappydragon.upgradedesc"),
			                            DI18n.T("dialogs.flappydragon.cannot"),
			                            false, ConfirmationVO.CONFIRM_BIT, DI18n.T("common.ok"));
			this.SendNotification("showConfirmation", c1);

		} 
		else if (!temp_proxy.FlappyEnable) {

			// The confirm button on this message sends the player to the no-alliance UI. It logs
			// the step and tags the join source through CurrentJoinAllianceBI.
			var c2 = new ConfirmationVO(DI18n.T("dialogs.flappydragon.alliancedesc"),
			                            DI18n.T("dialogs.flappydragon.cannot"), false, ConfirmationVO.CONFIRM_BIT,
			                            DI18n.T("dialogs.alliance.joinalliance"),
			                            delegate() {
				var _proxy = (this.Facade.RetrieveProxy("AllianceProxy")as AllianceProxy);
				_proxy.OpenNoAllianceUI();

				_proxy.SaveAllianceStepLogs("chrome_enter_alliance");

				AllianceProxy.CurrentJoinAllianceBI = 8; // 8 is flappy Alliancel icon

			});
			this.SendNotification("showConfirmation", c2);


		} else {
			_dialogsProxy.OpenDialog("FLAPPY_DRAGON_DIALOG");
		}
	}

	private void HandleOnOpenTournamentClicked (object sender, System.EventArgs e)
	{
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("leaderboard_dialog");
	}

	void HandleOnOpenGloryEntryClicked(object sender, System.EventArgs e) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("glory_leaderboard_dialog");
	}

	void HandleArenaClicked(object sender, System.EventArgs e) {
		ArenaDialog.Show();
	}

	void HandleOfferClicked(object sender, System.EventArgs e) {
		InfoBarDialog.Show("eventpageid", false);
	}

	void HandleBottomGeneralClicked (object sender, EventArgs e)
	{
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
		GeneralDialog.enter_point = "2";
	}

	/// <summary>
	/// The current status is requested from the server first. The dialog opens only in the
	/// callback, and only when the answer still has HasDailyLogin; "chrome-button" is passed as the
	/// dialog's argument.
	/// </summary>
	void HandleClickDailyLogin(object sender, System.EventArgs e) {
		var proxy = this.Facade.RetrieveProxy("dailyLoginProxy") as DailyLoginProxy;
		proxy.RequestCurrentStatus(delegate(DailyLoginVO obj) {
			if (obj.HasDailyLogin) {
				DialogsProxy.OpenDialog("dailyLogin", "chrome-button");
			}
		});
	}

	void HandleClickAvAEntry(object sender, System.EventArgs e) {
	    var proxy = this.Facade.RetrieveProxy("AvAProxy") as AvAProxy;
	    proxy.openAvALeaderboardDialog();
	}

	/// <summary>
	/// Without treasure quest data, the click is only logged and no dialog opens.
	/// </summary>
	void HandleClickDailyTreasure(object sender, System.EventArgs e) {
		var _dailyActivity = this.Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
		if(_dailyActivity.GetTreasureQuestVO() == null) { 
			Logs.log("GetTreasureQuestVO is null", 0, LogData.LogSeverity.NORMAL, string.Empty); 
			return; 
		}
		DialogsProxy.OpenDialog("dailyTreasure");
	}

	void HandleClickCountdownGift(object sender, System.EventArgs e) {
		this.DialogsProxy.OpenDialog("COUNT_DOWN_GIFT_DIALOG");
	}

	void HandleClickExpBackActivitive(object sender, System.EventArgs e) {
		this.DialogsProxy.OpenDialog("expBackActivity");
	}

	/// <summary>
	/// Fetches the login-reward state before opening. Inside the callback it checks again so a
	/// second click does not open a duplicate dialog.
	/// </summary>
	void HandleClickSignInClicked(object sender, System.EventArgs e) {
		var sevenLoginRewardProxy = this.Facade.RetrieveProxy("sevenLoginRewardProxy") as SevenLoginRewardProxy;
		sevenLoginRewardProxy.GetCurrentLoginRewardState(() => {
			if (!DialogsProxy.IsDialogOpened("sevenloginrewarddialog")) {
				DialogsProxy.OpenDialog("sevenloginrewarddialog", null, false, null, false, true);
			}
		}, true, true, false);
	}

	void HandleClickFieldActivitive(object sender, System.EventArgs e) {
		this.DialogsProxy.OpenDialog("fieldBossPanel");
	}

	private PlayerVO Player {
		get {
			return (this.Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
		}
	}

	/// <summary>
	/// PlayerPrefs stores the flag as an int, and any non-zero value reads as expanded. When the
	/// key is missing, the default is expanded unless the feature-off list contains
	/// "chrome_expanded". Each click writes the sender's IsExpanded back as 0 or 1 under the key
	/// captured for that widget.
	/// </summary>
	private void InitExpandedStatus() {
		var expandables = new IExpandable[] { this.Mainchrome.chatBar, this.Mainchrome.jobView };

		foreach (var e in expandables) {
			var playerPrefsKey = e.ExpandStatusPlayerPrefsKey;
			var isExpanded = PlayerPrefs.HasKey(playerPrefsKey) ? Convert.ToBoolean(PlayerPrefs.GetInt(playerPrefsKey)) : (ApplicationVO.feature_turn_off == null || !ApplicationVO.feature_turn_off.Contains("chrome_expanded"));

			e.SetExpanded(isExpanded);
			e.ExpandButtonClicked += (sender, ev) => PlayerPrefs.SetInt(playerPrefsKey, Convert.ToInt32((sender as IExpandable).IsExpanded));
		}
	}

	/// <summary>
	/// Sends the map command with the player's city coordinates as "x"/"y" entries.
	/// </summary>
	void HandleMainchromeOnReturnCityClicked(object sender, EventArgs e) {

		// When in city, move to first city
		var mcCommandVO = new Dictionary<string, int>();
		mcCommandVO.Add("x", CityProxy.GetInstance().City.x);
		mcCommandVO.Add("y", CityProxy.GetInstance().City.y);
		ApplicationFacade.Instance.SendNotification("mapcommand", mcCommandVO);
	}

    /// <summary>
    /// In AvA the target comes from the AvA mediator's first location, and it is sent as
    /// "AvAcommand" rather than "mapcommand".
    /// </summary>
    void HandleAvAMainchromeOnReturnCityClicked(object sender, EventArgs e) {

        // Move to the first location
        var mcCommandVO = new Dictionary<string, int>();
        var avameditor = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;
        mcCommandVO.Add("x", avameditor.getFirstLocationX());
        mcCommandVO.Add("y", avameditor.getFirstLocationY());
        ApplicationFacade.Instance.SendNotification("AvAcommand", mcCommandVO);
    }

	/// <summary>
	/// Registers three chrome objects with the guidance proxy under fixed names. Guidance steps
	/// refer to them by those names.
	/// </summary>
	private void RegisterGuidanceObjects() {
		var guidance = this.Facade.RetrieveProxy("guidance") as GuidanceProxy;
		guidance.RegisterDisplayObject(this.Mainchrome.footer.lBtnQuest.transform.parent.gameObject, "questsButton");
		guidance.RegisterDisplayObject(this.Mainchrome.footer.btnCity.gameObject, "fieldButton");
		guidance.RegisterDisplayObject(this.Mainchrome.header.ResourcesButton, "resourcesButton");

	}

	/// <summary>
	/// Shows or hides the beginner-protection icon according to the proxy's ShowChromeButton. It is
	/// called on register paths and on the payment/show notifications.
	/// </summary>
	private void addBeginnerProtectionIcon() {
		var _beginnerProtectionProxy = this.Facade.RetrieveProxy ("beginnerproxy") as BeginnerProtectionProxy;
		if (_beginnerProtectionProxy.ShowChromeButton ()) {
			this.Mainchrome.AddBeginnerProtectionIcon ();
		} else {
			this.Mainchrome.HideBeginnerProtectionIcon ();
		}
	}

	/// <summary>
	/// Activates the four icon menus and folder B, touching only those that are inactive.
	/// hideIconmenu mirrors it for the map, AvA and world boss views.
	/// </summary>
	void showIconmenu()
	{
		if (!this.Mainchrome.IconsMenuA.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuA.gameObject.SetActive(true);
		}
        if (!this.Mainchrome.folderB.gameObject.activeSelf)
		{
			this.Mainchrome.folderB.gameObject.SetActive(true);
		}
		if (!this.Mainchrome.IconsMenuB.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuB.gameObject.SetActive(true);
		}
		if (!this.Mainchrome.IconsMenuC.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuC.gameObject.SetActive(true);
		}
		if (!this.Mainchrome.IconsMenuD.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuD.gameObject.SetActive(true);
		}
	}

	void hideIconmenu()
	{
		if (this.Mainchrome.IconsMenuA.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuA.gameObject.SetActive(false);
		}
		if (this.Mainchrome.folderB.gameObject.activeSelf)
		{
			this.Mainchrome.folderB.gameObject.SetActive(false);
		}
		if (this.Mainchrome.IconsMenuB.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuB.gameObject.SetActive(false);
		}
		if (this.Mainchrome.IconsMenuC.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuC.gameObject.SetActive(false);
		}
		if (this.Mainchrome.IconsMenuD.gameObject.activeSelf)
		{
			this.Mainchrome.IconsMenuD.gameObject.SetActive(false);
		}
	}

	void HandleMainchromeOnBeginnerProtectionClicked(object sender, EventArgs e) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("beginner_protection_dialog");
	}

	/// <summary>
	/// The claim window is relative to the player's install timestamp. Example: claim_after 86400,
	/// claim_before 172800 and install 1000 give an open window strictly between 87400 and 173800.
	/// remainTime is claim_after minus now, so it is negative once the window has opened. With no
	/// current retention the icon is hidden.
	/// </summary>
	void UpdateRetention() {
		Retention cur = ApplicationVO.CurRetention;
		if (cur != null) {
			int claim_after = cur.claim_after + PlayerProxy.Instance.PlayerVO.installed_timestamp;
			int claim_before = cur.claim_before + PlayerProxy.Instance.PlayerVO.installed_timestamp;
			int c = ApplicationVO.CurrentServerTime;
			bool val = c > claim_after && c < claim_before;
			// Claimability flipping in either direction re-shows the icon, undoing any earlier
			// hide done by a click.
			if (RetentionClaimable != val) {
				RetentionShow = true;
				RetentionClaimable = val;
			}

			int remainTime = claim_after - ApplicationVO.CurrentServerTime;
			this.Mainchrome.SetRetention(RetentionShow, remainTime);
		} else {
			this.Mainchrome.SetRetention(false, 0);
		}
	}

	/// <summary>
	/// The icon needs troops available, none currently recovering, and a Hospital building in the
	/// city. The view is assigned only when the value differs.
	/// </summary>
	void UpdateHospital() {
		var _hospitalProxy = this.Facade.RetrieveProxy("hospital") as HospitalProxy;
		var _building = CityProxy.instance.City.GetBuildingByType("Hospital");
		var val = _hospitalProxy.HasAvailableTroops && !_hospitalProxy.HasTroopsRecovering && _building != null;
		if (Mainchrome.HasHospitalIcon != val) {
			this.Mainchrome.HasHospitalIcon = val;
		}
	}

	/// <summary>
	/// Remaining seconds are the event's end DateTime minus the server time. The label is written
	/// only while the value is positive, so it keeps its last text once the event ends.
	/// </summary>
	private void UpdateLinkGameTime() {
		if(Mainchrome.HasLinkGameIcon && curLinkGameEventVO != null) {
			TimeSpan temp = curLinkGameEventVO.end - Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
			double seconds = temp.TotalSeconds;
			UILabel label = this.Mainchrome.btnLinkGame.transform.Find("lblTime").GetComponent<UILabel>();
			if (seconds > 0) {
				label.text = StringFormatter.FormatTime6((int)seconds);
			}
		}
	}

	/// <summary>
	/// Remaining seconds are clamped to 0 by Math.Max. Once the proxy reports the event inactive,
	/// the icon is turned off and later ticks skip this method.
	/// </summary>
	private void UpdateOfferEventTime() {
		if(Mainchrome.HasOfferEventIcon) {
			var proxy = this.Facade.RetrieveProxy("offerevent") as OfferEventProxy;
			var val = proxy.IsActive;
			if (val) {
				var left_sec = Math.Max(0, proxy.EventVO.end_at - ApplicationVO.CurrentServerTime);
				UILabel label = this.Mainchrome.btnOfferEvent.transform.Find("lblTime").GetComponent<UILabel>();
				label.text = StringFormatter.FormatTime6(left_sec);
			}
			else {
				Mainchrome.HasOfferEventIcon = false;
			}
		}
	}

	/// <summary>
	/// Same pattern as the offer event: the label counts down to endTimeStamp until HasShowIcon
	/// turns false, and then the icon is dropped.
	/// </summary>
	private void UpdateWorldBossTime() {
		if (Mainchrome.HasWorldBossIcon){
			var val = WorldBossProxy.Instance.HasShowIcon();
			if(val) {
				var left_sec = Math.Max(0, WorldBossProxy.Instance.WorldBossActivityVo.endTimeStamp - ApplicationVO.CurrentServerTime);
				UILabel label = this.Mainchrome.btnWorldBoss.transform.Find("lblTime").GetComponent<UILabel>();
				label.text = StringFormatter.FormatTime6(left_sec);
			}
			else {
				Mainchrome.HasWorldBossIcon = false;
			}
		}
	}

	/// <summary>
	/// Works only while the icon is shown. Losing the alliance or its base hides the icon. READY
	/// and UNKNOWN show no time and no red point. RUNNING shows the remaining time, or only the red
	/// point once it reaches 0. FINISHED shows only the red point.
	/// </summary>
	private void UpdateAllianceGrottoTime() {
		if(Mainchrome.HasAllianceGrottoIcon) {
			var isOpen = PlayerProxy.Instance.PlayerVO.alliance != null && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base;
			if (isOpen) {
				var lblTime = this.Mainchrome.btnAllianceGrotto.transform.Find("lblTime").GetComponent<UILabel>();
				var redpoint = this.Mainchrome.btnAllianceGrotto.transform.Find("redpoint");
				
				switch(GrottoProxy.Instance.Status) {
				case GrottoVO.Status.READY:
				case GrottoVO.Status.UNKNOWN:
					lblTime.text = string.Empty;
					redpoint.gameObject.SetActive(false);
					break;
				case GrottoVO.Status.RUNNING:
					var left_sec = Mathf.Max(0, GrottoProxy.Instance.GetRunningRemainTime());
					if(left_sec <= 0) {
						lblTime.text = string.Empty;
						redpoint.gameObject.SetActive(true);
					}
					else {
						lblTime.text = StringFormatter.FormatTime6(left_sec);
						redpoint.gameObject.SetActive(false);
					}
					break;
				case GrottoVO.Status.FINISHED:
					lblTime.text = string.Empty;
					redpoint.gameObject.SetActive(true);
					break;
				}
			}
			else {
				Mainchrome.HasAllianceGrottoIcon = false;
			}
		}
	}
	
	/// <summary>
	/// Same countdown rule as the link game, reading EndTime from the cached minigame event.
	/// </summary>
	private void UpdateMiniGameTime() {
		if(Mainchrome.HasMiniGameIcon && curMinigameEventVO != null) {
			TimeSpan temp = curMinigameEventVO.EndTime - Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
			double seconds = temp.TotalSeconds;
			UILabel label = this.Mainchrome.btnMinigame.transform.Find("lblTime").GetComponent<UILabel>();
			if (seconds > 0) {
				label.text = StringFormatter.FormatTime6((int)seconds);
			}
		}
	}
	
	/// <summary>
	/// Wheel game variant of the same countdown, using the cached wheel game event.
	/// </summary>
	private void UpdateWheelGameTime() {
		if(Mainchrome.HasWheelGameIcon && curWheelgameEventVO != null) {
			TimeSpan temp = curWheelgameEventVO.EndTime - Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
			double seconds = temp.TotalSeconds;
			UILabel label = this.Mainchrome.btnWheelGame.transform.Find("lblTime").GetComponent<UILabel>();
			if (seconds > 0) {
				label.text = StringFormatter.FormatTime6((int)seconds);
			}
		}
	}

	/// <summary>
	/// Always opens the dialog. During the first 86400 seconds after install, while a retention
	/// exists, it returns with the icon kept. After that, clicking while not claimable hides the
	/// icon until claimability flips.
	/// </summary>
	void HandleRetentionClicked(object sender, EventArgs e) {
		DialogsProxy.OpenDialog("retention_dialog");
		if (ApplicationVO.CurRetention != null) {
			if (ApplicationVO.CurrentServerTime < PlayerProxy.Instance.PlayerVO.installed_timestamp + 86400) {
				return;
			}
		}

		if (!RetentionClaimable) {
			RetentionShow = false;
		}
	}

	void HandleHospitalClicked(object sender, EventArgs e) {
		var _building = CityProxy.instance.City.GetBuildingByType("Hospital");
		if (_building != null) {
			_building.jumpTab = true;
			DialogsProxy.OpenDialog("hospitalDialog", _building);
		}
	}

	/// <summary>
	/// The click is ignored while a store purchase is in progress.
	/// </summary>
	void HandleMainchromeOnBeginOfferClicked(object sender, EventArgs e)
	{
		if (StoreKitManager.IsPaying)
		{
			return;
		}
		DialogsProxy.OpenDialog("beginner_offer_dialog");
	}

	void HandleMainchromeOnOfferToolClicked(object sender, EventArgs e)
	{
		promotionProxy.OpenPromotionDialogByTheme(promotionProxy.Promotion, false);
	}

	void HandleMainchromeOnMinigameClicked(object sender, EventArgs e) {
		DialogsProxy.OpenDialog("minigame");
	}

	void HandleMainchromeOnLinkgameClicked(object sender, EventArgs e) {
		DialogsProxy.OpenDialog("LinkGameMediator_DIALOG");
	}

	/// <summary>
	/// Below the unlock level, a message with the required level filled in is shown instead.
	/// Otherwise base info is fetched first, and the dialog opens only if the response status is
	/// true.
	/// </summary>
	void HandleMainchromeWorldBossClicked(object sender, EventArgs e) {
		var unlockPlayerLevel = WorldBossProxy.Instance.EnabledPlayerLevel;
		if (unlockPlayerLevel > PlayerProxy.Instance.PlayerVO.level) {
			var dict = new Dictionary<string, object>();
			dict.Add("level", unlockPlayerLevel);
			var confirm = new ConfirmationVO(DI18n.T("worldboss.errormessage_enter", dict));
			ApplicationFacade.Instance.SendNotification("showConfirmation", confirm);
			return;
		}

		WorldBossProxy.Instance.RequireBaseInfo(true, (response) => {
			if (response.status) {
				DialogsProxy.OpenDialog("WorldBossInfoDialog");
			}
		});
	}
	void HandleMainchromeOnWheelGameClicked(object sender, EventArgs e) {
		DialogsProxy.OpenDialog("wheelGame");
	}
	void HandleMainchromeOnLeaderBoardClicked(object sender, EventArgs e)
	{
		DialogsProxy.OpenDialog("leaderboard_dialog");
	}

	void HandleMainchromeOnSettingsClicked(object sender, EventArgs e)
	{
		DialogsProxy.OpenDialog("settingsDialog");
	}

	/// <summary>
	/// Players with an alliance get the alliance dialog; others get the no-alliance UI plus a step
	/// log. Both paths then send "checkAlliance" and reset the join source to 0.
	/// </summary>
	void HandleMainchromeOnAllianceClicked(object sender, EventArgs e)
	{
		if (PlayerProxy.Instance.PlayerVO.alliance != null)
		{
			DialogsProxy.OpenDialog("allianceDialog");
		}
		else
		{
			var _proxy = (this.Facade.RetrieveProxy("AllianceProxy") as AllianceProxy);
		    _proxy.OpenNoAllianceUI();
			_proxy.SaveAllianceStepLogs("chrome_enter_alliance");
		}
	    SendNotification("checkAlliance");
		AllianceProxy.CurrentJoinAllianceBI = 0; // default
	}

    /// <summary>
    /// Without an alliance no dialog opens, but "checkAlliance" is still sent and the join source
    /// is reset.
    /// </summary>
    void HandleMainchromeOnAvAAllianceClicked(object sender, EventArgs e)
    {
        if (PlayerProxy.Instance.PlayerVO.alliance != null)
        {
            DialogsProxy.OpenDialog("AvA_AllianceDialog");
        }
        SendNotification("checkAlliance");
		AllianceProxy.CurrentJoinAllianceBI = 0;
    }

	/// <summary>
	/// Opening the rotator clears the urgent flag in the proxy and blanks the rotator in the view,
	/// so the alert does not come back on the next CHAT_ROTATOR_UPDATED.
	/// </summary>
	void HandleMainchromeOnChatRotatorClicked(object sender, EventArgs e)
	{
		DialogsProxy.OpenDialog("chatrotators");
		var proxy = this.Facade.RetrieveProxy("ChatRotatorProxy") as ChatRotatorProxy;
		proxy.newUrgentMessage = false;
		this.Mainchrome.SetChatRotator(false, null);
	}

	/// <summary>
	/// Needs a Garrison building. Without one a warning confirmation is shown, since there is no
	/// building to pass to the dialog.
	/// </summary>
	void HandleMainchromeOnTroopsClicked(object sender, EventArgs e)
	{
		var building = CityProxy.GetInstance().City.GetBuildingByType("Garrison");
		if (building != null)
		{
			building.jumpTab = true;
			DialogsProxy.OpenDialog("troopDialog", building);
		}
		else
		{
			SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("confirm.have-no-garrison.description"), DI18n.T("common.warning")));
		}
	}

    void HandleMainchromeOnAvATroopsClicked(object sender, EventArgs e)
    {
        DialogsProxy.OpenDialog("AvA_troops");
    }

	public void SwitchToCity(object target, EventArgs args) {
		this.viewState = ViewState.CITY;
		this.SendNotification("citycommand");
	}
	
	public void SwitchToAlliancebase(object target, EventArgs args) {
	}



	public void SwitchToCityFromIsland(object target, EventArgs args) {
		viewState = ViewState.CITY;
		MainContainer.Instance.sceneSwitch.EnterScene("cityview");
	}

    public void SwitchToCityFromAllianceBase(object target, EventArgs args) {
        viewState = ViewState.CITY;
        MainContainer.Instance.sceneSwitch.EnterScene("cityview");
    }
	
	/// <summary>
	/// Unlike the island and alliance-base returns, this one also rebuilds the icon menus and
	/// footer order itself. It does so after setting viewState to CITY, because RefreshButtonList
	/// sorts by that state.
	/// </summary>
	public void SwitchToCityFromWorldBoss(object target, EventArgs args) {
		viewState = ViewState.CITY;
		MainContainer.Instance.sceneSwitch.EnterScene("cityview");
		UpdateIconMenu();
		RefreshButtonList();
		Mainchrome.UpdateIconMenuCPos();
		Mainchrome.UpdateIconMenuDPos();
	}
	
	/// <summary>
	/// The map switches do not touch viewState. It only becomes MAP when "showmapview" is handled.
	/// </summary>
	public void SwitchToMapFromIsland(object target, EventArgs args) {
		MainContainer.Instance.sceneSwitch.EnterScene("mapView");
		this.SendNotification("mapcommand");
	}
	public void SwitchToMapFromWorldBoss(object target, EventArgs args) {
		MainContainer.Instance.sceneSwitch.EnterScene("mapView");
		this.SendNotification("mapcommand");
	}

    public void SwitchToMapFromAllianceBase(object target, EventArgs args) {
        MainContainer.Instance.sceneSwitch.EnterScene("mapView");
        this.SendNotification("mapcommand");
    }
	
	/// <summary>
	/// Enters mapView and sends "mapcommand", the same steps as the other map switches.
	/// </summary>
	public void SwitchToIslandFromAllianceBase(object target, EventArgs args) {
		MainContainer.Instance.sceneSwitch.EnterScene("mapView");
		this.SendNotification("mapcommand");
	}

	public void SwitchToMap(object target, EventArgs args) {
		this.SendNotification("mapcommand");
	}
	
	public void OpenResourceDetail(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("cityStatusDialog");
	}
	
	public void OpenPlayerInfoDLG(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("playerInfo");
	}
	
	public void OpenShopItem(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("shopDialog");
	}

	/// <summary>
	/// Sale info is fetched first. The success callback opens the sale dialog unless it is already
	/// among the opened dialogs, in which case it logs an error. The failure callback does nothing.
	/// </summary>
	public void OpenDailySale(object target, EventArgs args) {
		SocketRequestVO.OnSucCallBack cb = delegate(object obj) {
			var dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
			// don't open daily sale if it's already open
			if (!(dialogsProxy.OpenedDialogIdentifiers.Contains("daily_sale_dialog"))) {
				dialogsProxy.OpenDialog("daily_sale_dialog");
			} else {
				Debuger.LogError("daily_sale_dialog is open");
			}
		};
		
		SocketRequestVO.OnFailCallBack fail_cb = delegate() {
		};
		
		DailySaleProxy.Instance.GetAllSaleInfo (cb, fail_cb);
	}
	
	public void OpenAvAShop(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("AvA_shop");
	}

	public void OpenSODA(object target, EventArgs args)
	{
		SODAImpl.Instance.OnBombClick();
	}
	
	public void OpenAvAOverview(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs") as DialogsProxy);
		_dialogsProxy.OpenDialog("AvA_Overview");
	}
	
	public void OpenAvARewards(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs") as DialogsProxy);
		// The player's tier is passed to the rewards dialog as a string by concatenating it onto
		// an empty string.
		_dialogsProxy.OpenDialog("AvA_battle_rewards", "" + AvAProxy.Instance.MyTier);
	}

    public void OpenAvAScoreBoard(object target, EventArgs args) {
        SendNotification("open_ava_score_board");
    }

    public void OpenAvAMailBox(object target, EventArgs args) {
        var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs") as DialogsProxy);
        _dialogsProxy.OpenDialog("AvAMailDialog");
    }

    public void GotoAvAGreatWonder(object target, EventArgs args) {
        // Centres the AvA map search on half the column and row counts.
        SendNotification("avasearchmapview", new Vector2(MapConstants.AVA_COLS * 0.5f, MapConstants.AVA_ROWS * 0.5f));
    }
	
	public void OpenQuestsPanel(object target, EventArgs args)
	{
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("quests");
	}
	
	public void OpenBookmarks(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("bookmark");
	}
	
	public void ShowMapLevel(object target, EventArgs args) {
		base.Facade.SendNotification("show_map_level");
	}
	
	/// <summary>
	/// Searches at the coordinates typed into the AvA header.
	/// </summary>
	public void AvAMoveTo(object target, EventArgs args) {
		int mapx = this.Mainchrome.header_AvA.xCoord;
		int mapy = this.Mainchrome.header_AvA.yCoord;
		SendNotification("avasearchmapview", new UnityEngine.Vector2(mapx, mapy));
	}
	
	/// <summary>
	/// Searches at the coordinates typed into the normal map header.
	/// </summary>
	public void MoveTo(object target, EventArgs args) {
		int mapx = this.Mainchrome.mapheader.xCoord;
		int mapy = this.Mainchrome.mapheader.yCoord;
		SendNotification("searchmapview", new UnityEngine.Vector2(mapx,mapy));
	}
	
	public void OpenMessageListDialog(object target, EventArgs args) {
		var _dialogsProxy = (this.Facade.RetrieveProxy("dialogs")as DialogsProxy);
		_dialogsProxy.OpenDialog("messageDialog");
	}
	
	/// <summary>
	/// The base interests are copied and extended with this mediator's names. A case in
	/// HandleNotification fires only for names in this combined list.
	/// </summary>
	public override IList<string> ListNotificationInterests() {
		var noteList =  base.ListNotificationInterests();

		noteList = new List<string>(noteList.Concat(new List<string> {
				"PLAYER_UPDATED",
				"RESOURCE_CHANGED",
				"showcityview",
				"showmapview",
				"show_ava_view",
				"MESSAGE_READ",
				"MESSAGE_DELETE",
				"MESSAGE_DOWNLOAD",
				"AVA_MSG_DELETE",
				"AVA_MSG_READ",
				"AVA_MSG_DOWNLOAD",
				"CHAT_ROTATOR_UPDATED",
				"CHAT_ROTATOR_LINKGAME",
				"heartBeatCmd",
				"promotionUpdated",
				"LEVELUP",
				"storekit_hide_promotion",
				"show_fe_beginner",
				"hide_fe_beginner",
				"buffjobupdate",
				"update_chrome_buff_bar",
				"beginner_protection_payment_sucess",
				"show_tourname_ico",
				"haveLevelUpChest",
				"payout_list_ready",
				"show_alliance_gift",
				"minigameEventUpdated",
				"linkgameEventUpdated",
				"allianceAccept",
				"allianceCreated",
				"allianceDismiss",
				"allianceRemove",
				"update_alliacne_gift_list",
				"dailyLoginUpdated",
				"avaactivityupdated",
				"dragonArenaShowIcon",
				"update_quest_ui",
				"backcityview",
				"showDummyItemIcon",
				"dailyacitivitymanifestloaded",
				"dailyactivitydatachanged",
    			"chatExpandButtonClicked",
				"dailytreaturests",
				"dialogClosingComplete",
				"dailyactivitysetjump",
				"SERVER_MERGE_MESSAGE",
				"SERVER_MERGE_BONUS",
				"OPEN_DRAGON_KEEP_DIALOG",

				"HIDE_DRAGON_KEEP_DIALOG",
				"menifestLoadedComplete",
				"alliancebase_home_show",
				"dragon_island_show",
				"world_boss_show",

				"show_mainchrome_ui",
				"hide_mainchrome_ui",
				"linkgameEventStop",
				"world_boss_statechanged",
				"world_boss_state_notify",
				"new_christmas_enjoying",
				"crossTournamentOpened",
                "PointEventStart",
                "PointEventStop",
				"offer_event_end",
				"offer_event_start"
			}));
		return noteList;
	}

	/// <summary>
	/// Plays the completion sound and sends "questCompleted" only when the count grows from a known
	/// value. Example: stored 4 and completed list of 5 triggers both, then 5 is stored. A stored
	/// -1 suppresses them, and a null list counts as 0.
	/// </summary>
	void UpdateQuests() {
		var currentQuests = PlayerProxy.Instance.PlayerVO.completed_quests;
		var currentCnt = currentQuests != null ? currentQuests.Count : 0;

		var questCnt = this.Mainchrome.QuestCnt;
		if (questCnt != -1 && questCnt < currentCnt) {
			SoundManager.Instance.PlaySound("FEMALE/quest_completed", null, 1, false);
			SendNotification("questCompleted");
		}
		this.Mainchrome.QuestCnt = currentCnt;
	}
	
	/// <summary>
	/// The icon needs all of these: an active promotion flagged for the chrome, a view other than
	/// MAP, a loaded payout list, and time remaining. The texture loads asynchronously, while
	/// HasOfferToolIcon is set at once. With no show_icon the default "BeginnersOffer" texture is
	/// used and the background is shown; for a named icon the background is hidden only when that
	/// name is "SpecialOffer".
	/// </summary>
	void UpdateOfferToolIcon() {
		if(promotionProxy.HasPromotion && promotionProxy.Promotion.show_chrome
			&& viewState != ViewState.MAP
			&& ApplicationVO.payoutList != null
			&& promotionProxy.PromotionRemainingTime(promotionProxy.Promotion) > 0) {
			bool notSpecial = true;
			if(String.IsNullOrEmpty(promotionProxy.Promotion.show_icon)) {
				AssetManager.Instance.LoadTexture("BeginnersOffer", delegate(Texture2D tex) {
					if(tex) {
						this.Mainchrome.btnOfferTool.mainTexture = tex; 
						this.Mainchrome.offerBG.SetActive(true);
					}
				}, this.Mainchrome.btnOfferTool, "UITextures/promotion/BeginnersOffer");
			}
			else {
				AssetManager.Instance.LoadTexture(promotionProxy.Promotion.show_icon, delegate(Texture2D tex) {
					if(tex) {
						this.Mainchrome.btnOfferTool.mainTexture = tex; 
						notSpecial  = (promotionProxy.Promotion.show_icon != "SpecialOffer");
						this.Mainchrome.offerBG.SetActive(notSpecial);
					}
				}, this.Mainchrome.btnOfferTool, "UITextures/promotion/" + promotionProxy.Promotion.show_icon);
			}
			this.Mainchrome.HasOfferToolIcon = true;
		} else {
			this.Mainchrome.HasOfferToolIcon = false;
		}
	}
	
	private DragonArenaProxy DragonArenaProxy {
		get {
			return Facade.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy;
		}
	}
	
	/// <summary>
	/// Rebuilds icon visibility from the proxies for the city, island and alliance-base views.
	/// Unlike the "show_tourname_ico" case, the tournament icon here does not check viewState.
	/// </summary>
	void UpdateIconMenu() {
		showIconmenu();
		addBeginnerProtectionIcon();
		UpdateOfferToolIcon();

		Mainchrome.ShowTournamentIco(((ApplicationVO.tournament_position == 1
		                               || ApplicationVO.tournament_position == -1)
		                              && PlayerProxy.Instance.CurrentTournamentTime > 0));

		// When tournament time is over, the icon is also reset in addition to hidden.
		if(PlayerProxy.Instance.CurrentTournamentTime <= 0) {
			this.Mainchrome.ResetTournamentIco();
		}

		Mainchrome.ShowDragonArenaIco(DragonArenaProxy.HasDragonArena && viewState != ViewState.MAP);
		Mainchrome.ShowDummyItemIco(PlayerProxy.Instance.HasDummyEvent && viewState != ViewState.MAP);
		ShowDailyActivityIcon(DailyActivityProxy.Instance.GetTreasureQuestVO() != null && DailyActivityProxy.Instance.GetTreasureQuestVO().daily_activity.enabled);

		var proxy = Facade.RetrieveProxy("dailyLoginProxy") as DailyLoginProxy;
		this.Mainchrome.HasDailyLogin = proxy.CurrentStatus.HasDailyLogin;

		var avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		this.Mainchrome.HasAvAEntry = avaProxy.HasAvAActivity;

		var _wheelGameProxy = Facade.RetrieveProxy("wheelGame") as WheelGameProxy;
		this.Mainchrome.HasWheelGameIcon = (_wheelGameProxy.CurrentEvent != null);

		var _minigameProxy = Facade.RetrieveProxy("minigame") as MinigameProxy;
		this.Mainchrome.HasMiniGameIcon = (_minigameProxy.CurrentEvent != null);

		var _linkGameProxy = Facade.RetrieveProxy("GreatDragonChestProxy") as LinkGameProxy;
		this.Mainchrome.HasLinkGameIcon = (_linkGameProxy.CurrentEvent != null);

		this.Mainchrome.HasFiveIcon = FivePointEventProxy.Instance.IsFestivalOpened();

		var proxy_OfferEvent = Facade.RetrieveProxy("offerevent") as OfferEventProxy;
		this.Mainchrome.HasOfferEventIcon = proxy_OfferEvent.IsActive;

		this.Mainchrome.HasWorldBossIcon = WorldBossProxy.Instance.HasShowIcon();
		// The alliance grotto never shows on a new server. Elsewhere it needs an alliance that has
		// a base.
		this.Mainchrome.HasAllianceGrottoIcon = !ApplicationVO.IsNewServer() && (PlayerProxy.Instance.PlayerVO.alliance != null && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base);

		ApplicationFacade.Instance.SendNotification("questupdate");
	}
	
	/// <summary>
	/// On returning to the city it releases the chrome quest's delay and re-caches the current
	/// minigame, wheel and link events. It then triggers reloads of the daily activity manifest,
	/// exp-back status, alliance base details (only with a base) and the alliance flag.
	/// </summary>
	void BackCityView() {
		var mediator = ApplicationFacade.Instance.RetrieveMediator("ChromeQuestMediator") as ChromeQuestMediator;
		if(mediator != null) {
			mediator.SetDelayOver();
		}
		
		var wheelgameProxy = Facade.RetrieveProxy("wheelGame") as WheelGameProxy;
		curWheelgameEventVO = wheelgameProxy.CurrentEvent;
		var proxy = Facade.RetrieveProxy("minigame") as MinigameProxy;
		curMinigameEventVO = proxy.CurrentEvent;
		var linkgameProxy = Facade.RetrieveProxy("GreatDragonChestProxy") as LinkGameProxy;
		curLinkGameEventVO = linkgameProxy.CurrentEvent;
		DailyActivityProxy.Instance.LoadMainifest();
		ExpBackActivityProxy.Instance.GetExpBackSts();

		if(PlayerProxy.Instance.PlayerVO.alliance != null && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base) {
			AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id);
		}
		AvALeaderTopProxy.Instance.GetAllianceFlag();

		SODAImpl.Instance.VisibleChange();
		SendNotification("refreshdragonVISIBILITYinview");
	}
	
	/// <summary>
	/// Returns without acting once the view component is gone. The base handler runs before this
	/// mediator's cases.
	/// </summary>
	public override void HandleNotification (INotification notification)
	{
		if(Mainchrome == null)
			return;
		
		base.HandleNotification (notification);
		switch(notification.Name)
		{
		case "backcityview":
				BackCityView();
			break;
		case "dragonArenaShowIcon":
				Mainchrome.ShowDragonArenaIco( DragonArenaProxy.HasDragonArena && viewState != ViewState.MAP);
			break;
		case "showDummyItemIcon":
				Mainchrome.ShowDummyItemIco(PlayerProxy.Instance.HasDummyEvent && viewState != ViewState.MAP);
			break;
		case "show_tourname_ico":
				Mainchrome.ShowTournamentIco(((ApplicationVO.tournament_position == 1
				                               || ApplicationVO.tournament_position == -1) && viewState != ViewState.MAP && PlayerProxy.Instance.CurrentTournamentTime > 0));
			break;
		case "PLAYER_UPDATED":
				this.Mainchrome.RefreshPlayerInfo(PlayerProxy.Instance.PlayerVO);
				// The quest icon effect runs only after the first-time experience is complete and
				// while the player is below level 6.
				if (ApplicationVO.fte_complete && PlayerProxy.Instance.PlayerVO.level < 6) {
					this.Mainchrome.QuestIconEffect = true;
				} else {
					this.Mainchrome.QuestIconEffect = false;
				}
				this.UpdateQuests();
			break;
		case "LEVELUP":
				this.Mainchrome.RefreshPlayerInfo(PlayerProxy.Instance.PlayerVO);
				FreshActivityEnable();
			break;
		case "RESOURCE_CHANGED":
		case "RESOURCE_RATE_CHANGED":
				this.Mainchrome.RefreshResources(CityProxy.GetInstance().CityResources);
			break;
		// Runs on every heartbeat. When tournament time drops to 0, the first tick sends
		// "show_tourname_ico" and sets the flag; later ticks skip it until time is positive again,
		// which resets the flag. The time-based Update* calls follow.
		case "heartBeatCmd":
				if (this.Mainchrome != null) {
					this.Mainchrome.RefreshResources(CityProxy.GetInstance().CityResources);
					this.Mainchrome.header.time.text = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
					if(PlayerProxy.Instance.CurrentTournamentTime > 0) {
						haveSendTournament = false;
						if(this.Mainchrome.tournamentLabel.gameObject.activeInHierarchy) {
							this.Mainchrome.tournamentLabel.text = StringFormatter.FormatTime6(PlayerProxy.Instance.CurrentTournamentTime);
						}
					}
					else if(!haveSendTournament) {
						this.SendNotification("show_tourname_ico");
						haveSendTournament = true;
					}

					// time related
					this.UpdateRetention();
					this.UpdateHospital();
					this.UpdateMiniGameTime();
					this.UpdateLinkGameTime();
					this.UpdateWorldBossTime();
					this.UpdateWheelGameTime();
					this.UpdateAllianceGrottoTime();
					this.UpdateFlappy();
					this.UpdateField();
					this.UpdateGeneral();
					this.UpdateCountdownGift();
					this.UpdateSevenSignIn();
					this.UpdateDailyTreasure();
					this.UpdateExpBackGrown();
					this.UpdateAvAScoreBoard();
		    		this.UpdateAvACountdownString();
					this.UpdateFiveTime();
					this.UpdateOfferEventTime();
				}
			break;
		case "promotionUpdated":
				this.UpdateOfferToolIcon();
			break;
		case "buffjobupdate":
				if(this.Mainchrome.lblBeginnerProtection.gameObject.activeSelf == true)
				{
					this.Mainchrome.lblBeginnerProtection.text = StringFormatter.FormatTime6(BuffInfoProxy.Instance.GetProtectionDuration());
				}
			break;
		case "update_chrome_buff_bar":
				bool isThereBeginningBuff = Convert.ToBoolean(notification.Body);
				this.Mainchrome.UpdateBuffStatus(isThereBeginningBuff);
			break;
		case "beginner_protection_payment_sucess":
				addBeginnerProtectionIcon ();
			break;
		case "show_fe_beginner":
				addBeginnerProtectionIcon();
			break;
		case "hide_fe_beginner":
				this.Mainchrome.HideBeginnerProtectionIcon ();
			break;
		// viewState is set before the refreshes because UpdateIconMenu and RefreshButtonList both
		// read it.
		case "showcityview":
			viewState = ViewState.CITY;
				this.Mainchrome.SwitchTo(viewState);
				UpdateIconMenu();
				RefreshButtonList();
				Mainchrome.UpdateIconMenuCPos();
				Mainchrome.UpdateIconMenuDPos();
			break;
		case "dragon_island_show":
			viewState = ViewState.ISLAND;
				UpdateIconMenu();
				RefreshButtonList();
				Mainchrome.UpdateIconMenuCPos();
				Mainchrome.UpdateIconMenuDPos();
			break;
		case "alliancebase_home_show":
			viewState = ViewState.ALLIANCEBASE;
				UpdateIconMenu();
				RefreshButtonList();
				Mainchrome.UpdateIconMenuCPos();
				Mainchrome.UpdateIconMenuDPos();
			break;
		// The world boss view hides the icon menus and the protection icon, and rechecks the offer
		// tool, without switching the chrome view.
		case "world_boss_show":
			viewState = ViewState.WORLDBOSS;
			hideIconmenu();
			this.Mainchrome.HideBeginnerProtectionIcon();
			UpdateOfferToolIcon();
			break;
			// Type tells which game the body belongs to. A body that is not a MinigameEventVO
			// becomes null and hides that game's icon.
			case "minigameEventUpdated":
			if(notification.Type == "wheelGame"){
					curWheelgameEventVO = notification.Body as MinigameEventVO;
				Mainchrome.HasWheelGameIcon = curWheelgameEventVO != null;
			}
			if(notification.Type == "minigame"){
					curMinigameEventVO = notification.Body as MinigameEventVO;
				Mainchrome.HasMiniGameIcon = curMinigameEventVO != null;
			}
			break;
		case "linkgameEventUpdated":
				curLinkGameEventVO = notification.Body as LinkGameEventVO;
				Mainchrome.HasLinkGameIcon = curLinkGameEventVO != null;
			break;
		case "world_boss_statechanged":
				Mainchrome.HasWorldBossIcon = WorldBossProxy.Instance.HasShowIcon();
			break;
		// The icon is refreshed every time. A prompt is shown only when all of these hold: the
		// body is non-null, the player meets the unlock level, the player is neither in AvA nor in
		// the world boss scene, the info dialog is closed, and no dragon keep mediator is
		// registered. A body of "prepare" or "attack" picks the message, and both jump buttons
		// close all dialogs before opening the info dialog.
		case "world_boss_state_notify":
				Mainchrome.HasWorldBossIcon = WorldBossProxy.Instance.HasShowIcon();
				if (notification.Body == null)
					break;

				if(WorldBossProxy.Instance.EnabledPlayerLevel > this.Player.level)
					break;

				if(SceneSwitch.IsInAva())
					return;
				
				if(SceneSwitch.IsInWorldBoss())
					return;

				if(DialogsProxy.IsDialogOpened("WorldBossInfoDialog"))
					return;

				var _dragonKeepMdt = ApplicationFacade.Instance.RetrieveMediator("dragonKeepDialog") as DragonKeepDialogMediator;
				if(_dragonKeepMdt != null)
					return;

			var state = notification.Body as string;
			if(state == "prepare") {
					var confirm_prepare = new ConfirmationVO(
						DI18n.T("worldboss.confirm_prepare"),
						string.Empty,
						true,
						ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
						DI18n.T("common.jump"),
						delegate() {
							DialogsProxy.CloseAllDialogs();
							DialogsProxy.OpenDialog("WorldBossInfoDialog");
						});
					ApplicationFacade.Instance.SendNotification("showConfirmation", confirm_prepare);
				}
			else if(state == "attack") {
					var confirm_begin = new ConfirmationVO(
						DI18n.T("worldboss.confirm_begin"),
						string.Empty,
						true,
						ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
						DI18n.T("common.jump"),
						delegate() {
							DialogsProxy.CloseAllDialogs();
							DialogsProxy.OpenDialog("WorldBossInfoDialog");
						});
					ApplicationFacade.Instance.SendNotification("showConfirmation", confirm_begin);
				}
			break;
		// On the map, the icon menus and protection icon are hidden. The offer tool is rechecked
		// because it needs a view other than MAP.
		case "showmapview":
			viewState = ViewState.MAP;
				this.Mainchrome.SwitchTo(viewState);
				hideIconmenu();
			this.Mainchrome.HideBeginnerProtectionIcon();
				UpdateOfferToolIcon();
			break;
		// AvA closes its scoreboard, hides the city menus, re-sorts the footer for AVA and
		// refreshes the AvA unread mail count.
		case "show_ava_view":
			viewState = ViewState.AVA;
				this.Mainchrome.SwitchTo(viewState);
			    this.Mainchrome.scoreboard_AvA.ForceClose();
				hideIconmenu();
				this.Mainchrome.HideBeginnerProtectionIcon();
				UpdateOfferToolIcon();
				RefreshButtonList();
			this.Mainchrome.SetAvAMailCnt(AvAMailProxy.GetInstance().GetUnreadMailsCount());

			break;
		case "growth_event_new":
				UpdateExpBackGrown();
			break;
		// The payout list is a condition of UpdateOfferToolIcon, so the icon is rechecked before
		// the offer bonus dialog opens.
		case "payout_list_ready":
				UpdateOfferToolIcon();
			promotionProxy.OpenOfferBonusDialog(promotionProxy.Promotion, true);
			break;
		case "MESSAGE_DOWNLOAD":
				SoundManager.Instance.PlaySound("SFX/new_message", null, 0, false);
			this.Mainchrome.SetMailCnt( System.Convert.ToInt32(MessageProxy.GetInstance().UnreadMessageCount) );
			break;
		case "MESSAGE_READ":
		case "MESSAGE_DELETE":
				this.Mainchrome.SetMailCnt( System.Convert.ToInt32(MessageProxy.GetInstance().UnreadMessageCount) );
			break;
		case "AVA_MSG_DOWNLOAD":
				SoundManager.Instance.PlaySound("SFX/new_message", null, 0, false);
			this.Mainchrome.SetAvAMailCnt( System.Convert.ToInt32(AvAMailProxy.GetInstance().GetUnreadMailsCount()) );
			break;
		case "AVA_MSG_READ":
		case "AVA_MSG_DELETE":
				this.Mainchrome.SetAvAMailCnt( System.Convert.ToInt32(AvAMailProxy.GetInstance().GetUnreadMailsCount()) );
			break;
		case "CHAT_ROTATOR_UPDATED":
			var _chatRatateProxy = (this.Facade.RetrieveProxy("ChatRotatorProxy")as ChatRotatorProxy);
				this.Mainchrome.SetChatRotator(_chatRatateProxy.newUrgentMessage , _chatRatateProxy.chatRotatorVO);
			break;
		case "CHAT_ROTATOR_LINKGAME":
			var _chatRatateProxy2 = (this.Facade.RetrieveProxy("ChatRotatorProxy")as ChatRotatorProxy);
				this.Mainchrome.SetChatRotator(true , _chatRatateProxy2.chatRotatorVO);
			break;
		case "haveLevelUpChest":
				SetLevelUpChestAnimation();
			break;

		// cleaning the alliance gift data
		case "allianceCreated":
		case "allianceAccept":
		case "allianceDismiss":
		case "allianceRemove":
		case "show_alliance_gift":
		case "update_alliacne_gift_list":
			var _giftProxy = (this.Facade.RetrieveProxy("AllianceGiftProxy")as AllianceGiftProxy);

			if(PlayerProxy.Instance.PlayerVO.alliance == null) {
					_giftProxy.ClearData();
			}
			this.Mainchrome.ShowAllianceGiftIco(_giftProxy.Hasgift && _giftProxy.IsGiftFeaturedOpen && PlayerProxy.Instance.PlayerVO.alliance != null);
			this.Mainchrome.HasAllianceGrottoIcon = !ApplicationVO.IsNewServer() && (PlayerProxy.Instance.PlayerVO.alliance != null && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base);
			break;
		case "dailyLoginUpdated":
			// The body is cast directly, so a body that is not a DailyLoginVO throws
			// InvalidCastException.
			this.Mainchrome.HasDailyLogin = ((DailyLoginVO)notification.Body).HasDailyLogin;
			break;
		// A null or non-AvAProxy body hides the entry. When the entry should show and the player
		// has an alliance, the AvA building is added to the city view; otherwise it is hidden. If
		// the city view is unavailable, 1 (show) or 2 (hide) is recorded on the city mediator
		// instead, and 0 once the building was changed directly.
		case "avaactivityupdated":
				var currentProxy = notification.Body as AvAProxy;
				if(currentProxy == null) {
					this.Mainchrome.HasAvAEntry = false;
					break;
				}
				this.Mainchrome.HasAvAEntry = currentProxy.HasAvAActivity;
			CityMeditor mediator = ApplicationFacade.Instance.RetrieveMediator("cityview") as CityMeditor;
				bool hasAlliance = false;
				if (PlayerProxy.Instance.PlayerVO != null && PlayerProxy.Instance.PlayerVO.alliance != null) {
					hasAlliance = true;
				}
				CityView view = mediator.GetCityView() as CityView;
				if(this.Mainchrome.HasAvAEntry && hasAlliance) {
					if (view == null)
					{
						mediator.ShowOrHideAvABuilding = 1;
					}
					else
					{
						view.AddSpecialBuilding(CityView.SpecialBuildingType.AVA_ENTRY);
						mediator.ShowOrHideAvABuilding = 0;
					}
				} else {
					if (view == null)
					{
						mediator.ShowOrHideAvABuilding = 2;
					}
					else
					{
						view.HideSpecialBuilding(CityView.SpecialBuildingType.AVA_ENTRY);
						mediator.ShowOrHideAvABuilding = 0;
					}
					
				}
			
			break;
		case "update_quest_ui":
			this.Mainchrome.IconsMenuA.UpdateLayout();
			this.Mainchrome.IconsMenuB.UpdateLayout();
			this.Mainchrome.IconsMenuC.UpdateLayout();
			this.Mainchrome.IconsMenuD.UpdateLayout();
			break;
		// With treasure data loaded, claim status is requested only when the daily treasure is
		// active. The countdown chest info is always requested, and the daily activity icon
		// follows the enabled flag.
		case "dailyacitivitymanifestloaded":
			var activityManifestProxy = Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
			if(activityManifestProxy.GetTreasureQuestVO() == null) {
				ShowDailyActivityIcon(false);
			}
			else {
				var daily_treasure_vo = activityManifestProxy.GetTreasureQuestVO().daily_treasure;
				if(daily_treasure_vo.is_active != 0) {
					var _dailyTreasureProxy = (this.Facade.RetrieveProxy("dailyTreasureProxy") as DailyTreasureProxy);
					_dailyTreasureProxy.GetClaimSts();
				}
				CountdownGiftProxy.RequestCurrentChestInfo();
				
				if(activityManifestProxy.GetTreasureQuestVO().daily_activity.enabled) {
					ShowDailyActivityIcon(true);
				}
				else {
					ShowDailyActivityIcon(false);
				}
			}
			break;
		case "dailyactivitydatachanged":
			Mainchrome.SetDailyActivityCount(DailyActivityProxy.Instance.GetClaimCount());
			break;

		case "chatExpandButtonClicked":
			Mainchrome.TransferIconMenuC();
			Mainchrome.TransferIconMenuD();
			break;
		// Marks daily treasure data as ready, which lets UpdateDailyTreasure run on later
		// heartbeats.
		case "dailytreaturests":
				var _activityManifestProxy = Facade.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy;
				var _dailyTreasureVO = _activityManifestProxy.GetTreasureQuestVO().daily_treasure;
				Mainchrome.HasDailyTreasure = !(0 == _dailyTreasureVO.is_active);
			this.ready = true;
			break;
		// notification.Type carries the name of the dialog that closed. The stored jump is
		// followed only after "dailyactivityreward" closes, but it is cleared after any close, so
		// a jump is lost if another dialog closes first. Folder B's scroll position is reset on
		// every close.
		case "dialogClosingComplete":
			var dialog = Facade.RetrieveProxy("dialogs") as DialogsProxy;
			var jump = _dailyActivityJump;
			string dialogMediatorName = notification.Type;
			if(dialogMediatorName == "dailyactivityreward") {
				if(jump == "generals") {
					dialog.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
				} else if(jump == "arena") {
					ArenaDialog.Show();
				} else if(jump == "dragonkeep") {
					DragonFeedProxy.CurrentEnterDragonFeedBI = 3;
					DragonKeepProxy.Instance.OpenDragonKeepDialog("GreatDragon",2);
				} else if(jump == "dragonarena") {
					DragonArenaDialog.Show(DragonArenaDialog.ENTRY_DAILY_ACTIVITY, DragonArenaDialog.Status.ArenaList);
				} else if(jump == "dragonquest") {
					ApplicationFacade.Instance.SendNotification("openDragonQuest");
				} else if(jump == "dragonskill") {
					DragonFeedProxy.CurrentEnterDragonFeedBI = 3;
					DragonKeepProxy.Instance.OpenDragonKeepDialog("GreatDragon",1);
				} else if(jump == "alliancesignin") {
					AllianceSignInProxy.Instance.RequireState(() => {
						var _dialog = Facade.RetrieveProxy("dialogs") as DialogsProxy;
						_dialog.OpenDialog("alliancesignindialog");
					});
				} else if(jump == "upgradegeneral") {
					var _dialog = Facade.RetrieveProxy("dialogs") as DialogsProxy;
					_dialog.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
					if (Player.general_fte_complete) {
						GeneralDialogMediator generalMediator = Facade.RetrieveMediator ("generalDialog") as GeneralDialogMediator;
						generalMediator.OpenGeneralListID ();
					}
				} else if(jump == "alliancedonate") {
					// Base details are fetched before the donate panel opens. In the callback the
					// current dialog is closed first.
					AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo (PlayerProxy.Instance.PlayerVO.alliance.id, delegate(AllianceBaseDetailResponseVO detail) {
						var _dialog = Facade.RetrieveProxy("dialogs") as DialogsProxy;
						_dialog.CloseCurrentDialog();
						_dialog.OpenDialog("allianceDonatePanel");
					});
				}
			}
			else if(dialogMediatorName == "allianceDialog") {
				this.Mainchrome.UpdateIconMenuCPos();
				this.Mainchrome.UpdateIconMenuDPos();
			}
			_dailyActivityJump = string.Empty;
			this.Mainchrome.folderB.draggablePanel.transform.localPosition = new Vector3(0, -204.75f - this.Mainchrome.folderB.draggablePanel.clipRange.y, 0);
			break;
		case "dailyactivitysetjump":
			_dailyActivityJump = notification.Body as string;
			break;
		case "SERVER_MERGE_BONUS":
				ServerMergedPopup.Show();
			break;

		// The dragon keep hides the whole chrome and turns on the separate background object, its
		// component and camera. HIDE_DRAGON_KEEP_DIALOG undoes each step.
		case "OPEN_DRAGON_KEEP_DIALOG":
				this.Mainchrome.gameObject.SetActive(false);
				MainContainer.Instance.dragonKeepBg.bg.gameObject.SetActive(true);
				MainContainer.Instance.dragonKeepBg.enabled = true;
				MainContainer.Instance.dragonKeepBg.cam.gameObject.SetActive(true);
			MainContainer.Instance.dragonKeepBg.LoadBg("dragonkeepbg", "UITextures/dragonkeepbg");
			break;
		case "HIDE_DRAGON_KEEP_DIALOG":
				MainContainer.Instance.dragonKeepBg.bg.gameObject.SetActive(false);
				this.Mainchrome.gameObject.SetActive(true);
				MainContainer.Instance.dragonKeepBg.enabled = false;
				MainContainer.Instance.dragonKeepBg.cam.gameObject.SetActive(false);
			break;
		case "menifestLoadedComplete":
				this.Mainchrome.Layout();
				RefreshButtonList();
			break;
		case "show_mainchrome_ui":
				this.Mainchrome.gameObject.SetActive(true);
			break;
		case "hide_mainchrome_ui":
				this.Mainchrome.gameObject.SetActive(false);
			break;
		case "linkgameEventStop":
			Mainchrome.SetChatRotator(false , null);
			break;
		case "new_christmas_enjoying":
			Mainchrome.SetFestivalIcons();
			break;
		case "crossTournamentOpened":
			Mainchrome.SetCrossTournamentIcon();
			break;
            case "PointEventStart":
            this.Mainchrome.HasFiveIcon = FivePointEventProxy.Instance.IsFestivalOpened();
			break;
            case "PointEventStop":
            this.Mainchrome.HasFiveIcon = false;
			break;
		case "offer_event_start":
			var proxy_OfferEvent = Facade.RetrieveProxy("offerevent") as OfferEventProxy;
			this.Mainchrome.HasOfferEventIcon = proxy_OfferEvent.IsActive;
			break;
		case "offer_event_end":
			this.Mainchrome.HasOfferEventIcon = false;
			break;
		}
	}
	
	/// <summary>
	/// Showing or hiding the icon also refreshes its claim count from the daily activity proxy.
	/// </summary>
	public void ShowDailyActivityIcon (bool isShow)
	{
		Mainchrome.ShowDailyActivityIcon(isShow);

		Mainchrome.SetDailyActivityCount(DailyActivityProxy.Instance.GetClaimCount());
	}

	private CountdownGiftProxy CountdownGiftProxy {
		get {
			return Facade.RetrieveProxy("CountdownGiftProxy") as CountdownGiftProxy;
		}
	}
	
	/// <summary>
	/// Reads the minigame proxy's current event on each access, not the cached field.
	/// </summary>
	private MinigameEventVO MinigameEvent {
		get {
			var _minigameProxy = Facade.RetrieveProxy("minigame") as MinigameProxy;
			return _minigameProxy.CurrentEvent;
		}
	}

	/// <summary>
	/// The header chest animation is on exactly while the player has a completed chest.
	/// </summary>
	private void SetLevelUpChestAnimation ()
	{
		if(PlayerProxy.Instance.PlayerVO.has_completed_chest) {
			Mainchrome.header.SetChestIconAnimation(true);
		}
		else {
			Mainchrome.header.SetChestIconAnimation(false);
		}
	}

	void HandleDragonArenaClicked (object sender, EventArgs e)
	{
		DragonArenaDialog.Show(DragonArenaDialog.ENTRY_BOTTOM_BUTTON, DragonArenaDialog.Status.ArenaList);
	}

	/// <summary>
	/// Re-sorts the footer buttons for the current viewState. Nothing happens if the autosort
	/// component is absent.
	/// </summary>
	public void RefreshButtonList ()
	{
		var _proxyBtn = Mainchrome.footer.buttonList.GetComponent<MainchromeIconsMenuAutosort> ();
		if(_proxyBtn != null)
		{
			_proxyBtn.OnInit(viewState);
		}
	}

	/// <summary>
	/// On level up only the world boss icon is re-evaluated, since its visibility can depend on
	/// player level.
	/// </summary>
	void FreshActivityEnable ()
	{
		Mainchrome.HasWorldBossIcon = WorldBossProxy.Instance.HasShowIcon();
	}

	void HandleClickOfferEvent (object sender, EventArgs e)
	{
		DialogsProxy.OpenDialog("offer_event_dialog");
	}

	/// <summary>
	/// The required level is 5 on a new server and 10 otherwise, and a non-empty dict means the
	/// player is below it. Example: level 7 on an older server puts 10 in the dict and shows the
	/// error. Otherwise scores are fetched and the dialog opens in the callback.
	/// </summary>
	void HandleMainchromFiveClicked(object sender, EventArgs e) {
		var currentLevel = PlayerProxy.Instance.PlayerVO.level;
		var dict = new Dictionary<string, object>();
		if (ApplicationVO.IsNewServer()) {
			if (currentLevel < 5) {
				dict["level"] = 5;
			}
		}
		else {
			if (currentLevel < 10) {
				dict["level"] = 10;
			}
		}
		
		if (dict.Count > 0) {
			var confirm = new ConfirmationVO(DI18n.T("pointevent.level.errormessage", dict));
			SendNotification("showConfirmation", confirm);
			return;
		}
		var _proxy = ApplicationFacade.Instance.RetrieveProxy("fivePointEventProxy") as FivePointEventProxy;
		_proxy.GetFivePointScoreResponse(() => {
			DialogsProxy.OpenDialog("five_dialog");
		}, true, false);
	}
	
	/// <summary>
	/// Hides the point event icon once end_at has passed (left time 0 or less). Otherwise it writes
	/// the remaining time to the button's label.
	/// </summary>
	private void UpdateFiveTime() {
		if(Mainchrome.HasFiveIcon) {
			var leftTime = FivePointEventProxy.Instance.fivePointVo.end_at - ApplicationVO.CurrentServerTime;
			if (leftTime <= 0) {
				Mainchrome.HasFiveIcon = false;
				return;
			}
			var lblTime = this.Mainchrome.btnFive.transform.Find("lblTime").GetComponent<UILabel>();
			lblTime.text = StringFormatter.FormatTime6(leftTime);
		}
	}
}
