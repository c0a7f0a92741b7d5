/*
 * Drives the main HUD chrome: the header variants, the footer, the chat bar and four icon menus
 * that hold optional feature buttons. Button callbacks either raise one of many EventHandler
 * events for outside listeners or act directly, while the Has, Show and Set members toggle icons
 * and relayout the menu that owns them. SwitchTo ties footer buttons, headers and the rotator to
 * the current view state, and the named transition methods add an event and a toaster message on
 * top. Update polls server time every frame to run the item-sale countdown, a delayed sales-data
 * request, a deferred quests event and the AvA countdown. Layout, with the static Size and Scale,
 * computes screen-relative sizes and positions every part.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class Mainchrome : MonoBehaviour
{
	/// <summary>
	/// Subtracted from the header background scale and the footer height in HeadHeight and
	/// FootHeight before scaling by the chrome's own scale.
	/// </summary>
	private const float HEIGHT_ARRANGE = 5f;
	/// <summary>
	/// Server time after which Update requests sales data from the server; zero means no request is
	/// pending, and Update resets it to zero once the request is sent.
	/// </summary>
	private int m_time2RequestSaleEventTime;
	/// <summary>
	/// Starts at -1, matching the "-1" text that Awake writes into the footer quest label before
	/// any real count arrives.
	/// </summary>
	private int questCnt = -1;

	/// <summary>
	/// Handlers below are raised directly by the matching click or switch methods; most of those
	/// methods do not check for null, so a subscriber must be attached before the button can be
	/// used.
	/// </summary>
	public event EventHandler OnSwitchToCity;
	public event EventHandler OnSwitchToCityFromIsland;
	public event EventHandler OnSwitchToCityFromAllianceBaseHome;
	public event EventHandler OnSwitchToCityFromWorldBoss;
	public event EventHandler OnSwitchToMapFromWorldBoss;
	public event EventHandler OnSwitchToAlliancebase;
	public event EventHandler OnSwitchToMapFromIsland;
	public event EventHandler OnSwitchToMapFromAllianceBase;
	public event EventHandler OnSwitchToMap;
	public event EventHandler OnResourceDetail;
	public event EventHandler OnShopItem;
	public event EventHandler OnOpenDailySale;
	public event EventHandler OnAvAShop;
	public event EventHandler OnOpenPlayerInfo;
	public event EventHandler OnMailButtonClicked;
	public event EventHandler OnQuests;
	public event EventHandler OnSearch;
	public event EventHandler OnAvASearch;
	public event EventHandler OnBookmarks;
	public event EventHandler OnShowMapLevel;
	public event EventHandler OnAllianceClicked;
	public event EventHandler OnAvAAllianceClicked;
	public event EventHandler OnSettingsClicked;
	public event EventHandler OnChatRotatorClicked;
	public event EventHandler OnOpenTroopsDialog;
	public event EventHandler OnOpenAvATroopsDialog;
	public event EventHandler OnLeaderBoardClicked;
	public event EventHandler OnBeginOfferClicked;
	public event EventHandler OnOfferToolClicked;
	public event EventHandler OnMinigameClicked;
	public event EventHandler OnLinkgameClicked;
	public event EventHandler OnWheelGameClicked;
	public event EventHandler OnWorldBossClicked;
	public event EventHandler OnBeginnerProtectionClicked;
	public event EventHandler OnRetentionClicked;
	public event EventHandler OnHospitalClicked;
	public event EventHandler OnReturnCityClicked;
	public event EventHandler OnAvAReturnCityClicked;
	public event EventHandler OnOpenTournamentClicked;
	public event EventHandler OnOpenGloryEntryClicked;
	public event EventHandler OnBottomGeneralClicked;
	public event EventHandler OnOpenArenaClicked;
	public event EventHandler OnOpenOfferClicked;
	public event EventHandler OnOpenDragonArenaClicked;
	public event EventHandler OnSODAClicked;
	public event EventHandler OnAvAOverviewClicked;
	public event EventHandler OnOpenAvARewards;
	public event EventHandler OnOpenAvAScoreBoard;
	public event EventHandler OnOpenAvAMailBox;
	public event EventHandler OnGotoAvAGreatWonder;
	public event EventHandler OnFiveClicked;
	public event EventHandler OnOfferEventClicked;

	/// <summary>
	/// Unlike the events above, these are checked for null before being raised and are raised with
	/// a null sender rather than this component.
	/// </summary>
	public event EventHandler FlappyClickedHander;
	public event EventHandler FieldClickedHander;
	public event EventHandler GeneralClickedHander;
	public event EventHandler DragonArenaClickedHandler;
	public event EventHandler DummyItemClickedHandler;
	public event EventHandler DailyActivityHandler;
	public event EventHandler DailyTreasureClickedHandler;
	public event EventHandler CountdownGiftClickedHandler;
	public event EventHandler SignInClickedHandler;
	public event EventHandler ExpBackActivityClickedHandler;
	public event EventHandler OnClickDailyLogin;
	public event EventHandler OnClickAvAEntry;

	public GameObject FlappyButton;
	/// <summary>
	/// Cached screen size for Size(); an x of zero means it has not been computed yet.
	/// </summary>
	private static Vector2 _size = new Vector2();
	/// <summary>
	/// Schedules a sales-data request for two seconds from now; Update sends it once
	/// CurrentServerTime is strictly greater, so with whole-second times the request goes out at
	/// now + 3 or later.
	/// </summary>
	public void RequestSaleEventLeftTime()
	{
		m_time2RequestSaleEventTime = ApplicationVO.CurrentServerTime + 2;
	}
	public void OnFlappyClicked()
	{
		if (FlappyClickedHander != null) {
			FlappyClickedHander (null, EventArgs.Empty);
		}
	}
	public GameObject FieldBossButton;
	public UILabel FieldBossCountLabel;
	public UILabel FieldBossTimeLabel;
	public UISprite FieldBossCountIcon;
	public void OnFieldClicked()
	{
		if (FieldClickedHander != null) {
			FieldClickedHander (null, EventArgs.Empty);
		}
	}
	public GameObject GeneralButton;
	/// <summary>
	/// Looks up the "lblTime" child under GeneralButton on every access, so that child must exist
	/// or the access throws.
	/// </summary>
	public UILabel lblGeneralTime
	{
		get{
			return GeneralButton.transform.Find ("lblTime").GetComponent<UILabel> ();
		}
	}
	public void OnGeneralClicked()
	{
		if (GeneralClickedHander != null) {
			GeneralClickedHander (null, EventArgs.Empty);
		}
	}

	public GameObject DragonArenaButton;
	public void OnDragonArenaClicked()
	{
		if (DragonArenaClickedHandler != null) {
			DragonArenaClickedHandler (null, EventArgs.Empty);
		}
	}
	public GameObject DummyItemButton;
	public void OnDummyItemClicked()
	{
		if (DummyItemClickedHandler != null) {
			DummyItemClickedHandler (null, EventArgs.Empty);
		}
	}

	public GameObject DailyActivityButton;
	public UISprite dailyActivityBG;
	public UILabel dailyActivityCount;
	public void OnDailyActivityClicked()
	{
		if (DailyActivityHandler != null) {
			DailyActivityHandler (null, EventArgs.Empty);
		}
	}

	public GameObject DailyTreasureButton;
	public GameObject DailyTreasureButtonActive;
	public UIPanel DailyTreasureActivePanel;
	public GameObject DailyTreasureButtonInactive;
	public void OnDailyTreasureClicked()
	{
		if (DailyTreasureClickedHandler != null)
		{
			DailyTreasureClickedHandler (null, EventArgs.Empty);
		}
	}

	public GameObject CountdownGiftButton;
	public GameObject CountdownGiftButtonActive;
	public UIPanel CountdownGiftActivePanel;
	public GameObject CountdownGiftButtonInactive;
	public UILabel lblCountdownGiftTime;
	public void OnCountdownGiftClicked()
	{
		if (CountdownGiftClickedHandler != null)
		{
			CountdownGiftClickedHandler (null, EventArgs.Empty);
		}
	}

	public GameObject SignInButton;
	public GameObject SignInButtonActive;
	public UIPanel SignInActivePanel;
	public GameObject SignInButtonInactive;
	public UILabel SignInTime;
	/// <summary>
	/// Raised from the sign-in icon; does nothing when no handler is subscribed.
	/// </summary>
	public void SevenLoginRewardClicked(){
		if (SignInClickedHandler != null)
		{
			SignInClickedHandler (null, EventArgs.Empty);
		}
	}

	public GameObject ExpBackActivityButton;
	public GameObject ExpBackActivityButtonActive;
	public GameObject ExpBackActivityButtonInactive;
	public UIPanel ExpBackActivePanel;
	public UILabel lblCountdownExpBackTime;
	public void ExpBackActivityClicked()
	{
		if (ExpBackActivityClickedHandler != null)
		{
			ExpBackActivityClickedHandler (null, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Raises OnSODAClicked with no null check, so a handler must be attached first.
	/// </summary>
	public void OnClickSODA()
	{
		OnSODAClicked(this, EventArgs.Empty);
	}

	public JobView jobView;
	public ChatBarWithViewSelector chatBar;
	public GameObject offerGroup;
	public GameObject offerBG;
	public UITexture btnOfferTool;
	public GameObject btnHospital;
	public GameObject btnMinigame;
	public GameObject btnWheelGame;
	public GameObject btnLinkGame;
	public GameObject btnWorldBoss;
	public GameObject btnAllianceGrotto;
	public GameObject dailyLoginIcon;
	public GameObject btnAvAEntry;
	public UILabel lblAvACD;
	public UISprite btnBeginnerProtection;
	public UILabel lblBeginnerProtection;

	public UISprite headbg;
	public ChromeHeader header;
	public ChromeFooter footer;
	public MapHeader mapheader;
	public AvAHeader header_AvA;
	public AvAScoreBoard scoreboard_AvA;
	private int serverTime;

	public GameObject beginnerProtectionGroup;
	public GameObject retention;

	public GameObject TournamentGroup;
	public UILabel tournamentLabel;

	public Toaster SwitchViewToaster;
	public UISlicedSprite SwitchViewToasterBg;

	public ChromeQuest RecommendedQuest;
	public ChromeRotator rotator;

	public UIImageButton btnResource;
	public UISprite allianceGiftIco;

	public MainchromeIconsMenu IconsMenuA;
	public MainchromeIconsMenu IconsMenuB;
	public MainchromeMenuFolder folderB;

	public MainchromeIconsMenu IconsMenuC;
	public MainchromeIconsMenu IconsMenuD;

	public ItweenUtil itweenUtil;

	public MainchromeFestivalIcons festivalIcons;

	public GameObject btnFive;
	public GameObject btnOfferEvent;

	public UILabel lblFlappyTime;

	// For item sale discount countdown
	private int m_itemSaleDiscountCountdown = 0;
	/// <summary>
	/// Server time at the moment the current item-sale countdown was set; Update subtracts it from
	/// the current time to find how many seconds have passed.
	/// </summary>
	private int m_itemSaleDiscountPivotTime = 0;

	/// <summary>
	/// Set by OpenQuests while the "fte_taskB" guidance task is running; Update then waits for the
	/// task to advance before raising OnQuests.
	/// </summary>
	private bool needWaitFTE;
	/// <summary>
	/// Guidance step index recorded when the quests request was deferred; a different current index
	/// tells Update the step has moved on.
	/// </summary>
	private int fteCurIdx;

	/// <summary>
	/// Skips all setup outside play mode. In play mode it hides the mail badges by calling the mail
	/// setters with zero, attaches coordinate validation to both map headers, and wires the
	/// header's power toggle to ChangePowerShow before building the icon menus.
	/// </summary>
	public void Awake()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		// Forces batched materials on the three activity panels before anything else touches them.
		CountdownGiftActivePanel.ForceBatchMaterial = true;
		ExpBackActivePanel.ForceBatchMaterial = true;
		DailyTreasureActivePanel.ForceBatchMaterial = true;

		footer.lblQuestCnt.text = "-1";
		SetMailCnt ();
		SetAvAMailCnt ();
		mapheader.inputX.OnChanged = Validations.OnMapCoordInput;
		mapheader.inputY.OnChanged = Validations.OnMapCoordInput;
		header_AvA.inputX.OnChanged = Validations.OnMapCoordInput;
		header_AvA.inputY.OnChanged = Validations.OnMapCoordInput;
		header.ChangePowerShowHandler = ChangePowerShow;
		InitIcons ();
	}

	/// <summary>
	/// Start and OnEnable both reload the footer sale countdown, so it is refreshed each time the
	/// chrome is shown again, not only on first load.
	/// </summary>
	private void Start()
	{
		SetItemSaleDiscountCountdown(ItemsManifestProxy.itemsManifestVO.GetItemSaleDisplayOnChromeFooterTime());
	}

	void OnEnable()
	{
		SetItemSaleDiscountCountdown(ItemsManifestProxy.itemsManifestVO.GetItemSaleDisplayOnChromeFooterTime());
	}

	/// <summary>
	/// Registers every optional button with the menu that lays it out, then hides the icons that
	/// appear only on demand. Each Has setter relayouts its menu, and SetGeneralTime(null) hides
	/// the general button because an empty time means hidden.
	/// </summary>
	void InitIcons()
	{
		IconsMenuA.AddIcon (btnAvAEntry);
		IconsMenuA.AddIcon (RecommendedQuest.gameObject);
		IconsMenuA.AddIcon (dailyLoginIcon);
		IconsMenuA.AddIcon (offerGroup);
		IconsMenuA.AddIcon (retention);

		IconsMenuB.AddIcon (btnWorldBoss);
		IconsMenuB.AddIcon (btnAllianceGrotto);
		IconsMenuB.AddIcon (DailyActivityButton);
		IconsMenuB.AddIcon (FieldBossButton);
		IconsMenuB.AddIcon (GeneralButton);
		IconsMenuB.AddIcon (TournamentGroup);
		IconsMenuB.AddIcon (btnWheelGame);
		IconsMenuB.AddIcon (btnMinigame);
		IconsMenuB.AddIcon (btnLinkGame);
		IconsMenuB.AddIcon (DragonArenaButton);
		IconsMenuB.AddIcon (DummyItemButton);
		IconsMenuB.AddIcon (btnHospital);
		IconsMenuB.AddIcon (FlappyButton);
		IconsMenuB.AddIcon (beginnerProtectionGroup);
		IconsMenuB.AddIcon (btnFive);
		IconsMenuB.AddIcon (btnOfferEvent);

		IconsMenuC.AddIcon (CountdownGiftButton);
		IconsMenuC.AddIcon (DailyTreasureButton);
		IconsMenuC.AddIcon (ExpBackActivityButton);

		IconsMenuD.AddIcon (SignInButton);

		// Hide only on-click-to-appear icons
		HasOfferToolIcon = false;
		HasMiniGameIcon = false;
		HasLinkGameIcon = false;
		HasWorldBossIcon = false;
		HasWheelGameIcon = false;
		HasHospitalIcon = false;
		HasFlappyIcon = false;
		HasDailyLogin = false;
		HasAvAEntry = false;

		// Hide features chest icons
		HasDailyTreasure = false;
		HasCountdownGift = false;
		HasSignIn = false;
		HasExpBack = false;
		HasFiveIcon = false;
		HasOfferEventIcon = false;

		SetGeneralTime (null);
		SetFestivalIcons();
	}

	/// <summary>
	/// Applies festival icons only while NewFestivalProxy reports the festival UI is in use;
	/// otherwise the current icons are left as they are.
	/// </summary>
	public void SetFestivalIcons()
	{
		if (NewFestivalProxy.Instance.IsEnjoyingMainChromeUI()){
			festivalIcons.Set();
		}
	}

	public void SetCrossTournamentIcon(){
		festivalIcons.SetCrossTournamentIcon();
		SetMenuTournamentCrossIco ();
	}

	/// <summary>
	/// Picks the buff or normal sprite and writes it only when it differs from the current target
	/// sprite, updating target, normal and hover together so the button does not flip back on
	/// hover.
	/// </summary>
	public void UpdateBuffStatus( bool haveBuff ){
		string spriteName = string.Empty;
		if ( haveBuff){
			spriteName = "button_userinfo_buff";
		}else{
			spriteName = "button_userinfo_normal";
		}
		if ( btnResource.target.spriteName != spriteName ){
			btnResource.target.spriteName = spriteName;
			btnResource.normalSprite = spriteName;
			btnResource.hoverSprite = spriteName;
		}
	}

	public void ShowAllianceGiftIco(bool isVisible){
		allianceGiftIco.gameObject.SetActive (isVisible);
	}

	/// <summary>
	/// Getter-and-setter icons like this one relayout their menu on every set, even when the value
	/// is unchanged; the setter-only ones below compare activeSelf first and relayout only on a
	/// real change.
	/// </summary>
	public bool HasOfferToolIcon {
		get{
			return offerGroup.gameObject.activeSelf;
		}
		set{
			offerGroup.gameObject.SetActive(value);
			IconsMenuA.UpdateLayout ();
		}
	}
	public bool HasMiniGameIcon {
		get{
			return btnMinigame.activeSelf;
		}
		set{
			btnMinigame.SetActive(value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasWheelGameIcon {
		get{
			return btnWheelGame.activeSelf;
		}
		set{
			btnWheelGame.SetActive(value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasLinkGameIcon {
		get{
			return btnLinkGame.activeSelf;
		}
		set{
			btnLinkGame.SetActive(value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasOfferEventIcon {
		get{
			return btnOfferEvent.activeSelf;
		}
		set{
			btnOfferEvent.SetActive(value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasWorldBossIcon {
		get {
			return btnWorldBoss.activeSelf;
		}
		set {
			btnWorldBoss.SetActive (value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasAllianceGrottoIcon {
		get {
			return btnAllianceGrotto.activeSelf;
		}
		set {
			btnAllianceGrotto.SetActive (value);
			IconsMenuB.UpdateLayout ();
		}
	}

	public bool HasHospitalIcon {
		get {
			return btnHospital.activeSelf;
		}
		set {
			btnHospital.SetActive (value);
			IconsMenuB.UpdateLayout ();
		}
	}

	/// <summary>
	/// Write-only; the layout of IconsMenuB is refreshed only when visibility actually changes.
	/// </summary>
	public bool HasFieldIcon {
		set {
			if (FieldBossButton.activeSelf != value) {
				FieldBossButton.SetActive (value);
				IconsMenuB.UpdateLayout ();
			}
		}
	}

	public bool HasFlappyIcon {
		set {
			if (FlappyButton.activeSelf != value) {
				FlappyButton.SetActive (value);
				IconsMenuB.UpdateLayout ();
			}
		}
	}

	public bool HasFiveIcon {
		get {
			return btnFive.activeSelf;
		}
		set {
			btnFive.SetActive (value);
			IconsMenuB.UpdateLayout ();
		}
	}

	/// <summary>
	/// Activates the daily login icon and always relayouts IconsMenuA, whether or not the state
	/// changed.
	/// </summary>
	public bool HasDailyLogin {
		set {
			dailyLoginIcon.SetActive (value);
			IconsMenuA.UpdateLayout ();
		}
	}

	public bool HasAvAEntry {
		get {
			return btnAvAEntry.activeSelf;
		}
		set {
			btnAvAEntry.SetActive (value);
			IconsMenuA.UpdateLayout ();
		}
	}

	/// <summary>
	/// Icons in IconsMenuC and IconsMenuD follow the same rule: visibility and relayout happen only
	/// when the requested state differs from the current one.
	/// </summary>
	public bool HasDailyTreasure{
		set{
			if( DailyTreasureButton.activeSelf != value){
				DailyTreasureButton.SetActive( value );
				IconsMenuC.UpdateLayout();
			}
		}
	}

	public bool HasCountdownGift{
		set{
			if ( CountdownGiftButton.activeSelf != value){
				CountdownGiftButton.SetActive( value );
				IconsMenuC.UpdateLayout();
			}
		}
	}

	public bool HasExpBack{
		set{
			if( ExpBackActivityButton.activeSelf != value){
				ExpBackActivityButton.SetActive(value);
				IconsMenuC.UpdateLayout ();
			}
		}
	}

	public bool HasSignIn{
		set{
			if ( SignInButton.activeSelf != value){
				SignInButton.SetActive( value );
				IconsMenuD.UpdateLayout();
			}
		}
	}

	/// <summary>
	/// A null or empty time hides the general button; any other string shows it and becomes the
	/// label text. For example, SetGeneralTime("01:00") shows the button with "01:00", and a later
	/// SetGeneralTime("") hides it without clearing the label.
	/// </summary>
	public void SetGeneralTime( string t ){
		bool isShow = !string.IsNullOrEmpty(t);
		if (GeneralButton.activeSelf != isShow)
		{
			GeneralButton.SetActive(isShow);
			IconsMenuB.UpdateLayout();
		}
		if (isShow)
		{
			lblGeneralTime.text = t;
		}
	}

	public void SetFlappyTime(string str){
		lblFlappyTime.text = str;
	}

	/// <summary>
	/// Shows and hides the beginner-protection group inside IconsMenuB, always relayouting the menu
	/// afterwards.
	/// </summary>
	public void AddBeginnerProtectionIcon()
	{
		beginnerProtectionGroup.SetActive(true);
		IconsMenuB.UpdateLayout ();
	}

	public void HideBeginnerProtectionIcon()
	{
		beginnerProtectionGroup.SetActive(false);
		IconsMenuB.UpdateLayout ();
	}

	/// <summary>
	/// Applies the cross-server sprite before activating the group, so the icon never appears with
	/// the wrong look; hiding leaves the sprite as it is.
	/// </summary>
	public void ShowTournamentIco( bool isShow )
	{
		if (isShow) {
			SetMenuTournamentCrossIco ();
		}
		TournamentGroup.gameObject.SetActive(isShow);
		IconsMenuB.UpdateLayout ();
	}
		
	/// <summary>
	/// Swaps the tournament button to the cross-server atlas and sprite only when the leaderboard
	/// proxy reports a cross-server tournament and the player's tournament time is above zero; in
	/// any other case the sprite is left unchanged, and ResetTournamentIco is the way back through
	/// festivalIcons.
	/// </summary>
	public void SetMenuTournamentCrossIco(){
		LeaderBoardProxy leaderBPxoxy = ApplicationFacade.Instance.RetrieveProxy ("LeaderBoardProxy") as LeaderBoardProxy;

		if (leaderBPxoxy.IsCrossServerTournament () && PlayerProxy.Instance.CurrentTournamentTime > 0) {
			UISprite tournamentSprite = TournamentGroup.transform.Find ("ImageButton/Background").GetComponent<UISprite>();	
			UIAtlas tournamentatlas = Resources.Load<UIAtlas>( "Atlases/festival_chris_2017" );
			tournamentSprite.atlas = tournamentatlas;
			tournamentSprite.spriteName = "tournamentcross_ico";
		}
	}

	public void ResetTournamentIco(){
		festivalIcons.ResetTournamentIcon ();
	}

	public void ShowDragonArenaIco(bool isShow)
	{
		DragonArenaButton.gameObject.SetActive(isShow);
		IconsMenuB.UpdateLayout ();
	}

	public void ShowDummyItemIco(bool isShow)
	{
		DummyItemButton.gameObject.SetActive(isShow);
		IconsMenuB.UpdateLayout ();
	}

	public void ShowDailyActivityIcon(bool isShow)
	{
		DailyActivityButton.gameObject.SetActive(isShow);
		IconsMenuB.UpdateLayout ();
	}

	/// <summary>
	/// Zero or a negative count hides both the badge and its background; a positive count shows
	/// them with the number, for example 3 shows "3".
	/// </summary>
	public void SetDailyActivityCount(int count){

		if (count <= 0) {
			dailyActivityCount.gameObject.SetActive (false);
			dailyActivityBG.gameObject.SetActive (false);
		} else {
			dailyActivityCount.gameObject.SetActive (true);
			dailyActivityCount.text = count.ToString ();
			dailyActivityBG.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Any nonzero time, negative values included, shows the five footer sale widgets, and zero
	/// hides them. The time and the current server time are stored as the countdown baseline for
	/// Update, and the label is drawn at once with the given value.
	/// </summary>
	public void SetItemSaleDiscountCountdown(int time)
	{
		footer.lblItemsCountdown.gameObject.SetActive(time != 0);
		footer.itemsCountdownIco.gameObject.SetActive(time != 0);
		footer.itemsCountdownClock.gameObject.SetActive(time != 0);
		footer.itemsCountdownFocus.gameObject.SetActive(time != 0);
		footer.itemsCountdownSaleTag.gameObject.SetActive(time != 0);
		m_itemSaleDiscountCountdown = time;
		m_itemSaleDiscountPivotTime = ApplicationVO.CurrentServerTime;
		updateItemSaleDiscountCountdown(time);
	}

	private void updateItemSaleDiscountCountdown(int time)
	{
		footer.lblItemsCountdown.text = StringFormatter.FormatTime8(time);
	}

	/// <summary>
	/// The default of zero hides the badge, which is how Awake clears it; the text is still
	/// written, and the badge background is resized to fit the label either way.
	/// </summary>
	public void SetMailCnt( int count = 0 ){
		footer.mailNumIco.gameObject.SetActive (count != 0 );
		footer.lblMailCnt.gameObject.SetActive (count != 0 );
		footer.lblMailCnt.text = count.ToString ();
		SetBgSize ( footer.mailNumIco, footer.lblMailCnt, new Vector2(21f, 11f) );
	}

	public void SetAvAMailCnt( int count = 0 ){
		footer.mailNumIco_AvA.gameObject.SetActive (count != 0 );
		footer.lblMailCnt_AvA.gameObject.SetActive (count != 0 );
		footer.lblMailCnt_AvA.text = count.ToString ();
		SetBgSize ( footer.mailNumIco_AvA, footer.lblMailCnt_AvA, new Vector2(21f, 11f) );
	}

	/// <summary>
	/// Only a value above zero shows the quest badge; zero or -1 hides it but still stores the
	/// value and writes it as text.
	/// </summary>
	public int QuestCnt{
		get{
			return questCnt;
		}
		set{
			bool show = value > 0;
			footer.questNumIco.gameObject.SetActive(show);
			footer.lblQuestCnt.gameObject.SetActive(show);
			questCnt = value;
			footer.lblQuestCnt.text = value.ToString();
			SetBgSize ( footer.questNumIco, footer.lblQuestCnt, new Vector2(21f, 11f) );
		}
	}

	/// <summary>
	/// Returns the label's relative size multiplied by its local scale; a missing or destroyed
	/// label gives zero, so SetBgSize then sizes the badge from the padding and atlas size alone.
	/// </summary>
	private Vector2 GetLabelSize(UILabel label)
	{
		if (!label)
		{
			return Vector2.zero;
		}
		var scale = (Vector2)label.transform.localScale;
		var labelSize = Vector2.Scale(label.relativeSize, scale);
		return labelSize;
	}

	/// <summary>
	/// Scales the badge sprite to whichever is larger per axis: its atlas sprite's outer rect, or
	/// the label size plus padding. Example: label relativeSize (1.5, 1) at scale (16, 16) gives 24
	/// x 16; plus padding (21, 11) gives 45 x 27; with an outer rect of 30 x 30 the sprite scale
	/// becomes (45, 30, 1).
	/// </summary>
	private void SetBgSize(UISprite sprite, UILabel label, UnityEngine.Vector2 padding)
	{
		if (!sprite)
		{
			return;
		}

		var orinalRect = sprite.GetAtlasSprite().outer;
		var labelSize = GetLabelSize(label);

		var newSize = labelSize + padding;
		var scale = new Vector3(Mathf.Max(orinalRect.width, newSize.x), Mathf.Max(orinalRect.height, newSize.y), 1f);
		sprite.transform.localScale = scale;
	}

	public void OnPlayerInfo(){
		OnOpenPlayerInfo(this,EventArgs.Empty);
	}

	public void ClickOffer( ){
		OnBeginOfferClicked (this, EventArgs.Empty);
	}

	public void ClickOfferTool()
	{
		OnOfferToolClicked (this, EventArgs.Empty);
	}

	public void ClickMinigame()
	{
		OnMinigameClicked (this, EventArgs.Empty);
	}

	public void ClickLinkgame()
	{
		OnLinkgameClicked (this, EventArgs.Empty);
	}

	public void OpenWheelGame()
	{
		OnWheelGameClicked (this, EventArgs.Empty);
	}

	public void ClickWorldBoss()
	{
		OnWorldBossClicked(this, EventArgs.Empty);
	}

	public void ClickFive()
	{
		OnFiveClicked(this, EventArgs.Empty);
	}

	public void ClickOfferEvent()
	{
		OnOfferEventClicked(this, EventArgs.Empty);
	}

	/// <summary>
	/// Acts directly instead of raising an event, jumping straight to the alliance grotto through
	/// GrottoProxy.
	/// </summary>
	public void OnAllianceGrottoClicked()
	{
		GrottoProxy.JumpToAllianceGrotto (1);
	}

	public void ClickBeginerProtection()
	{
		OnBeginnerProtectionClicked (this, EventArgs.Empty);
	}

	/// <summary>
	/// A missing retention object is ignored. The menu is relayouted only when visibility changes;
	/// while shown, a positive leftTime is formatted into the "lblTime" child and zero or less
	/// blanks it, and hiding leaves the label untouched.
	/// </summary>
	public void SetRetention(bool show, int leftTime=0)
	{
		if (retention == null)
		{
			return;
		}

		if (retention.activeSelf != show)
		{
			retention.SetActive(show);
			IconsMenuA.UpdateLayout();
		}
		if (show)
		{
			UILabel lblTime = retention.transform.Find("lblTime").GetComponent<UILabel>();
			if (leftTime > 0)
			{
				lblTime.text = StringFormatter.FormatTime6(leftTime);
			}
			else
			{
				lblTime.text = string.Empty;
			}
		}
	}

	public void ClickRetention()
	{
		if (OnRetentionClicked != null)
		{
			OnRetentionClicked(this, EventArgs.Empty);
		}
	}

	public void ClickHospital()
	{
		if (OnHospitalClicked != null)
		{
			OnHospitalClicked(this, EventArgs.Empty);
		}
	}

	public void ClickDailyLogin()
	{
		if (OnClickDailyLogin != null)
		{
			OnClickDailyLogin(this, EventArgs.Empty);
		}
	}

	public void ClickAvAEntry()
	{
		if (OnClickAvAEntry != null)
		{
			OnClickAvAEntry(this, EventArgs.Empty);
		}
	}

	protected void ShowSwitchViewToasterMessage(string text)
	{
		this.SwitchViewToaster.Open(text, null, true);
	}

	/// <summary>
	/// Shows at most one header: the AvA header for AVA, the map header for MAP, and the main
	/// header for CITY, ISLAND and ALLIANCEBASE; WORLDBOSS shows none of the three.
	/// </summary>
	public void SetHeadVisible( MainchromeMediator.ViewState state){
		header_AvA.gameObject.SetActive ( state == MainchromeMediator.ViewState.AVA );
		mapheader.gameObject.SetActive( state == MainchromeMediator.ViewState.MAP);
		header.gameObject.SetActive( state == MainchromeMediator.ViewState.CITY || state == MainchromeMediator.ViewState.ISLAND || state == MainchromeMediator.ViewState.ALLIANCEBASE);
	}

	/// <summary>
	/// Shows only the footer button that matches the view state and hides the switch background
	/// only on the island. It also updates the headers, blocks rotator popups in AvA and world boss
	/// views, and plays the view-select sound on every call, even if the state did not change.
	/// </summary>
	public void SwitchTo(MainchromeMediator.ViewState viewState)
	{
		footer.btnCity.gameObject.SetActive (viewState == MainchromeMediator.ViewState.CITY);
		footer.btnMap.gameObject.SetActive (viewState == MainchromeMediator.ViewState.MAP);
		footer.btnIsland.gameObject.SetActive (viewState == MainchromeMediator.ViewState.ISLAND);
		footer.btnAvA.gameObject.SetActive (viewState == MainchromeMediator.ViewState.AVA);
		footer.btnAllianceBase.gameObject.SetActive (viewState == MainchromeMediator.ViewState.ALLIANCEBASE);
		footer.btnWorldBoss.gameObject.SetActive (viewState == MainchromeMediator.ViewState.WORLDBOSS);
		footer.switchBg.gameObject.SetActive (viewState != MainchromeMediator.ViewState.ISLAND);

		SetHeadVisible (viewState);
		rotator.CanPopupRotator (viewState != MainchromeMediator.ViewState.AVA && viewState != MainchromeMediator.ViewState.WORLDBOSS);
		SoundManager.Instance.PlaySound ("SFX/view_select");
	}

	/// <summary>
	/// The SetIn methods only change the chrome; apart from SetInAllianceBase, they raise no event
	/// and show no toaster.
	/// </summary>
	public void SetInIsland()
	{
		SwitchTo(MainchromeMediator.ViewState.ISLAND);
	}

	public void SetInCity()
	{
		SwitchTo(MainchromeMediator.ViewState.CITY);
	}

	public void SetInMap()
	{
		SwitchTo(MainchromeMediator.ViewState.MAP);
	}

	public void SetInAllianceBase()
	{
		SwitchTo(MainchromeMediator.ViewState.ALLIANCEBASE);
		OnSwitchToAlliancebase(this, EventArgs.Empty);
	}

	/// <summary>
	/// Clears alliance-base jobs before switching, then follows the usual order: switch the chrome,
	/// notify listeners, and show the city toaster.
	/// </summary>
	public void SwitchToCityFromAllianceBaseHome()
	{
		AllianceBaseProxy.Instance.ClearJobs();
		SwitchTo(MainchromeMediator.ViewState.CITY);
		OnSwitchToCityFromAllianceBaseHome(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage(DI18n.T("toaster.switch2city"));
	}

	public void SetInWorldBoss()
	{
		SwitchTo(MainchromeMediator.ViewState.WORLDBOSS);
	}

	public void SwitchToCityFromWorldBoss()
	{
		SwitchTo(MainchromeMediator.ViewState.CITY);
		OnSwitchToCityFromWorldBoss(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2city"));
	}

	public void SwitchToMapFromWorldBoss()
	{
		SwitchTo(MainchromeMediator.ViewState.MAP);
		OnSwitchToMapFromWorldBoss(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2map"));
	}

	public void SwitchToCityFromIsland()
	{
		SwitchTo(MainchromeMediator.ViewState.CITY);
		OnSwitchToCityFromIsland(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2city"));
	}

	public void SwitchToMapFromIsland()
	{
		SwitchTo(MainchromeMediator.ViewState.MAP);
		OnSwitchToMapFromIsland(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2map"));
	}

	public void SwitchToMapFromAllianceBase()
	{
		SwitchTo(MainchromeMediator.ViewState.MAP);
		OnSwitchToMapFromAllianceBase(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2map"));
	}

	/// <summary>
	/// Switches the chrome to the island state only; the dragonType argument is not used and no
	/// event or toaster follows.
	/// </summary>
	public void SwitchToIslandFromAllianceBase(string dragonType)
	{
		SwitchTo(MainchromeMediator.ViewState.ISLAND);
	}

	public void SwitchToCity()
	{
		SwitchTo(MainchromeMediator.ViewState.CITY);
		OnSwitchToCity(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2city"));
	}

	public void SwitchToMap()
	{
		SwitchTo(MainchromeMediator.ViewState.MAP);
		OnSwitchToMap(this, EventArgs.Empty);
		ShowSwitchViewToasterMessage( DI18n.T("toaster.switch2map"));
	}

	public void OpenShopItem(){
		OnShopItem(this,EventArgs.Empty);
	}
	
	public void OpenDailySale(){
		OnOpenDailySale(this,EventArgs.Empty);
	}

	public void OpenAvAShop()
	{
		OnAvAShop(this,EventArgs.Empty);
	}
		
	/// <summary>
	/// Runs three timers each frame. First, a deferred quests event is raised once the guidance
	/// step index moves away from the one recorded by OpenQuests, and only while "fte_taskB" is
	/// still the running task.
	/// </summary>
	void Update(){
		if (needWaitFTE) {
			GuidanceProxy gp = ApplicationFacade.Instance.RetrieveProxy ("guidance") as GuidanceProxy;
			if( gp.HasTaskRunning && gp.CurrentTaskID == "fte_taskB" )
			{
				if( fteCurIdx != gp.CurrentStepIndex )
				{
					needWaitFTE = false;
					OnQuests (this, EventArgs.Empty);
					Debuger.Log ("OnQuests new");
				}
			}
		}

		// Remaining sale time is the stored countdown minus the seconds since the pivot. Example:
		// a countdown of 120 set at server time 1000 shows 90 at 1030, reaches 0 at 1120, and at
		// 1121 the result is -1, which clears the countdown and schedules a new sales request.
		if (m_itemSaleDiscountCountdown > 0)
		{
			int timePast = ApplicationVO.CurrentServerTime - m_itemSaleDiscountPivotTime;
			if (timePast >= 0)
			{
				int time = m_itemSaleDiscountCountdown - timePast;
				if (time >= 0)
				{
					updateItemSaleDiscountCountdown(time);
				}
				else
				{
					SetItemSaleDiscountCountdown(0);
					MainContainer.Instance.mainchrome.RequestSaleEventLeftTime();
				}
			}
			else
			{
				SetItemSaleDiscountCountdown(0);
				MainContainer.Instance.mainchrome.RequestSaleEventLeftTime();
			}
		}

		// Sends the scheduled request once and resets the stamp so it is not sent again until
		// RequestSaleEventLeftTime schedules another.
		if (m_time2RequestSaleEventTime != 0 && ApplicationVO.CurrentServerTime>m_time2RequestSaleEventTime)
		{
			m_time2RequestSaleEventTime = 0;
			ItemsManifestProxy.GetSalesDataFromServer();
		}

		// The AvA countdown is driven only while the AvA entry icon is active; a null time state
		// from the flow delegate leaves the label as it was.
		if (HasAvAEntry) {
			var avaProxy = ApplicationFacade.Instance.RetrieveProxy ("AvAProxy") as AvAProxy;

			var timeState = avaProxy.FlowControlDelegate.Update();
			if (timeState != null)
			{
				// When the event has completed, AvA is closed and its leaderboard dialog is
				// removed only if the AvA map is missing or inactive, so an open map is not pulled
				// away; the label shows zero in both cases.
				if (timeState.eventCompleted)
				{
					// check if AvA leaderboard/map window are open
					var avaMediator = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;
					if(avaMediator.Map == null || !avaMediator.Map.activeSelf){
						avaProxy.CloseAvA();
						var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
						dialogsProxy.CloseDialogByID("AvA_Leaderboard");
					}
					lblAvACD.text = StringFormatter.FormatTime8(0);
				}
				else
				{
					// Seconds until the next key time. Example: nextKeyTime 5000 at server time
					// 4700 shows 300 seconds, formatted by FormatTime8.
					var cdTime = timeState.nextKeyTime - ApplicationVO.CurrentServerTime;
					lblAvACD.text = StringFormatter.FormatTime8(cdTime);
				}
			}
		}
	}

	/// <summary>
	/// While the "fte_taskB" guidance task runs, the quests event is deferred to Update and the
	/// current step index is stored; otherwise it is raised immediately.
	/// </summary>
	public void OpenQuests(){

		GuidanceProxy gp = ApplicationFacade.Instance.RetrieveProxy ("guidance") as GuidanceProxy;
		if (gp.HasTaskRunning && gp.CurrentTaskID == "fte_taskB") {
			needWaitFTE = true;
			fteCurIdx = gp.CurrentStepIndex;
		} else {
			OnQuests(this,EventArgs.Empty);
		}
	}
	 
	public void OpenMessageListDialog () {
		OnMailButtonClicked(this,EventArgs.Empty);
	}		

	public void OpenTroopsDialog () {
		OnOpenTroopsDialog(this,EventArgs.Empty);
	}

	public void OpenAvATroopsDialog () {
		OnOpenAvATroopsDialog(this,EventArgs.Empty);
	}

	public void OnResource(){
		OnResourceDetail(this,EventArgs.Empty);
	}	
	
	public void Search(){
		OnSearch(this,EventArgs.Empty);
	}

	public void AvASearch(){
		OnAvASearch(this,EventArgs.Empty);
	}

	public void OpenBookmarks(){
		OnBookmarks(this,EventArgs.Empty);
	}

	public void ShowMapLevel(){
		OnShowMapLevel(this,EventArgs.Empty);
	}	
	
	public void OpenCity(){
		OnReturnCityClicked(this, EventArgs.Empty);
	}

	public void AvAOpenCity(){
		OnAvAReturnCityClicked(this, EventArgs.Empty);
	}

	public void OpenAlliance(){
		OnAllianceClicked(this,EventArgs.Empty);
	}

	public void OpenAvAAlliance(){
		OnAvAAllianceClicked(this,EventArgs.Empty);
	}

	public void OpenSettings(){
		OnSettingsClicked(this, EventArgs.Empty);
	}

	public void OpenLeaderBoard(){
		OnLeaderBoardClicked(this, EventArgs.Empty);
	}

	public void OpenAvAOverview(){
		OnAvAOverviewClicked(this, EventArgs.Empty);
	}

	public void OpenAvARewards(){
		OnOpenAvARewards(this, EventArgs.Empty);
	}

	public void OpenAvAScoreBoard(){
		OnOpenAvAScoreBoard(this, EventArgs.Empty);
	}

	public void OpenAvAMailBox(){
		OnOpenAvAMailBox(this, EventArgs.Empty);
	}

	public void GotoAvAGreatWonder(){
		OnGotoAvAGreatWonder (this, EventArgs.Empty);
	}

	public void RefreshResources( ResourcesVO res ){
		header.RefreshResources (res);
	}

	public void OpenLeaderBorad(){
		OnOpenTournamentClicked(this, EventArgs.Empty);
	}

	public void OpenGloryEntry(){
		OnOpenGloryEntryClicked(this, EventArgs.Empty);
	}
	
	public void OpenGeneralDialog(){
		OnBottomGeneralClicked(this, EventArgs.Empty);
	}

	public void OpenArenaDialog(){
		OnOpenArenaClicked(this, EventArgs.Empty);
	}

	public void OpenOfferDialog(){
		OnOpenOfferClicked(this, EventArgs.Empty);
	}

	public void OpenDragonArenaDialog()
	{
		OnOpenDragonArenaClicked(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// Resets the header to power mode: power sprite, localized power caption, abbreviated might in
	/// both value labels, and the localized level prefix with the player's level.
	/// </summary>
	public void RefreshPlayerInfo(PlayerVO player){
		
		header.powerIcon.spriteName = "power";
		header.power.text = DI18n.T("common.power")+": ";
		header.powerValue.text = string.Empty + Utils.AbbrevFormattedNumber(player.Might);
		header.powerValueExp.text = header.powerValue.text;
		header.level.text = DI18n.T("common.level-abbreviation")+" "+player.level;
	}
	
	/// <summary>
	/// Called by the header through ChangePowerShowHandler, set in Awake. True shows the player's
	/// might with the "power" icon; false shows glory with the "glory" icon.
	/// </summary>
	private void ChangePowerShow(bool power){
		if(power){
			header.powerValue.text = string.Empty + Utils.AbbrevFormattedNumber(PlayerProxy.Instance.PlayerVO.Might);
			header.powerIcon.spriteName = "power";
		}else{
			header.powerValue.text = string.Empty + Utils.AbbrevFormattedNumber(PlayerProxy.Instance.PlayerVO.glory);
			header.powerIcon.spriteName = "glory";
		}
	}
	
	public void SetChatRotator( bool newurgent, ChatRotatorVO chatrotatorvo){
		rotator.SetChatRotator(newurgent, chatrotatorvo);
	}
	
	public void ClickChatRotator(){
		if (OnChatRotatorClicked != null)
		{
			OnChatRotatorClicked(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Turns the quest effect's alpha tween and its object on or off together, so a hidden effect
	/// is not left tweening.
	/// </summary>
	public bool QuestIconEffect{
		set {
			footer.questEffectIcon.GetComponent<TweenAlpha>().enabled = value;
			footer.questEffectIcon.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Example: a header background y scale of 100 with a chrome y scale of 1.2 gives (100 - 5) *
	/// 1.2 = 114.
	/// </summary>
	public float HeadHeight { 
		get {
			var height = (headbg.transform.localScale.y - HEIGHT_ARRANGE);
			height *= transform.localScale.y;
			return height;
		}
	}

	public float FootHeight { 
		get {
			var height = (footer.Height() - HEIGHT_ARRANGE);
			height *= transform.localScale.y;
			return height;
		}
	}

	/// <summary>
	/// Sets the alpha of every child UIWidget, then forces the toaster background back to 0.71
	/// whatever value was passed.
	/// </summary>
	public void SetAlpha(float a)
	{
		a = Mathf.Max(a, 0.001f);	// To ensure ChromeHeader will be set properly
		Utils.TraverseChild<UIWidget>(gameObject.transform, delegate(UIWidget obj) {
			obj.alpha = a;
		});
		SwitchViewToasterBg.alpha = 0.71f;
	}

	/// <summary>
	/// Becomes true only when a FadeOut tween finishes and false as soon as FadeIn starts, so it
	/// stays false while a fade-out is still running.
	/// </summary>
	private bool m_hidden = false;

	public bool hidden
	{
		get {return m_hidden;}
	}

	/// <summary>
	/// Activates the chrome before starting the 0-to-1 alpha tween; the toaster and its background
	/// stay hidden until the tween finishes.
	/// </summary>
	public void FadeIn(float duration)
	{
		gameObject.SetActive(true);
		m_hidden = false;
		SwitchViewToasterBg.gameObject.SetActive(false);
		SwitchViewToaster.gameObject.SetActive(false);

		TweenChomeAlpha tw = UITweener.Begin<TweenChomeAlpha>(this.gameObject, duration);
		tw.from = 0f;
		tw.to = 1f;
		tw.onFinished = delegate(UITweener tween)
		{
			SwitchViewToasterBg.gameObject.SetActive(true);
			SwitchViewToaster.gameObject.SetActive(true);
		};
	}

	/// <summary>
	/// Hides the toaster at once, then tweens alpha from 1 to 0 and deactivates the whole chrome
	/// only when the tween finishes.
	/// </summary>
	public void FadeOut(float duration)
	{
		SwitchViewToasterBg.gameObject.SetActive(false);
		SwitchViewToaster.gameObject.SetActive(false);

		TweenChomeAlpha tw = UITweener.Begin<TweenChomeAlpha>(this.gameObject, duration);
		tw.from = 1f;
		tw.to = 0f;
		tw.onFinished = delegate(UITweener tween)
		{
			m_hidden = true;
			this.gameObject.SetActive(false);
		};
	}

	/// <summary>
	/// Computes the size once and caches it: width clamped to 640..768, height scaled by the screen
	/// aspect, minus the safe-area inset. Example: a 1080 x 1920 screen gives x = 768 and y = 768 /
	/// 1080 * 1920 = 1365.33 minus the inset. Because x is at least 640 after that, later screen
	/// changes are not picked up.
	/// </summary>
	public static Vector2 Size()
	{
		if ( _size.x == 0 ) { 
			_size.x = Mathf.Max(640, Mathf.Min(768, Screen.width));
			_size.y = _size.x / (float)Screen.width * Screen.height;
			_size.y -= ScreenAdapter.GetAdapterSafeAreaInset();
		}
		return _size;
	}

	/// <summary>
	/// Uniform scale that maps the first UIRoot's manual width onto Size().x; for example,
	/// manualWidth 640 over width 768 gives 0.833. At least one UIRoot must exist.
	/// </summary>
	public static Vector3 Scale
	{
		get {  
			var width = Size().x;
			var scale = UIRoot.list[0].manualWidth / width;
			return new Vector3(scale, scale, scale);
		}
	}

	/// <summary>
	/// Applies Scale to the chrome, then positions each part in that scaled space. The header
	/// background and toaster background start at -1 and are stretched to width + 2 so they
	/// overhang both edges by one unit, and the toaster text is centred.
	/// </summary>
	public void Layout()
	{
		var screenWidth = Size().x;
		var screenHeight = Size().y;
		gameObject.transform.localScale = Scale;

		var arrangeWidth = 1f;

		System.Action<Transform,float> SetX = delegate (Transform tran,float x) {
			var tempLocalScale = tran.localScale;
			tempLocalScale.x = x;
			tran.localScale = tempLocalScale;
		};

		System.Action<Transform,float> SetPosX = delegate 	(Transform tran,
			float x) {
			var tempLocalPosition = tran.localPosition;
			tempLocalPosition.x = x;
			tran.localPosition = tempLocalPosition;
		};

		SetPosX (headbg.gameObject.transform, -arrangeWidth);
		SetX (headbg.gameObject.transform, screenWidth + 2 * arrangeWidth);

		SetPosX (SwitchViewToasterBg.gameObject.transform, -arrangeWidth);
		SetX (SwitchViewToasterBg.gameObject.transform, screenWidth + 2 * arrangeWidth);
		SetPosX (SwitchViewToaster.LabelField.transform, (screenWidth / 2));

		header.Layout (screenWidth, screenHeight);
		mapheader.Layout (screenWidth, screenHeight);
		header_AvA.Layout(screenWidth, screenHeight);
		SetPosX (scoreboard_AvA.gameObject.transform,(screenWidth / 2));

		rotator.Layout (screenWidth, screenHeight); 

		// The chat bar is placed just above the footer, and the job view just above the chat bar
		// at the right edge. Both subtract the chat bar parent's y offset so the result is correct
		// in that parent's local space.
		var chatBarParentPosY = chatBar.gameObject.transform.parent.localPosition.y;
		chatBar.gameObject.transform.localPosition = new Vector3 (0, -(screenHeight - footer.Height ()) - chatBarParentPosY - 1, 0);
		chatBar.Layout (screenWidth, screenHeight, true);
		jobView.gameObject.transform.parent.localPosition = new Vector3 (screenWidth, -(screenHeight - footer.Height () - chatBar.Height ()) - chatBarParentPosY - 2, 20);

		// The footer's origin is put at the bottom of the scaled screen, with z -3, before it lays
		// out its own children.
		footer.gameObject.transform.localPosition  = new Vector3 (0, -screenHeight, -3);
		footer.Layout (screenWidth, screenHeight );

		SetPosX (folderB.transform, screenWidth - 77);
	}

	/// <summary>
	/// Aligns IconsMenuD's y with the middle of the chat bar's expander button by summing the
	/// parent offsets and half the expander height; UpdateIconMenuCPos does the same for
	/// IconsMenuC.
	/// </summary>
	public void UpdateIconMenuDPos()
	{
		Vector3 localPos = IconsMenuD.gameObject.transform.localPosition;
		float parentPosY = chatBar.gameObject.transform.parent.localPosition.y;
		float expanderScaleY = chatBar.ExpanderButtonBg.transform.localScale.y;
		float expanderParentPosY = chatBar.ExpanderButtonBg.transform.parent.localPosition.y;
		localPos.y = parentPosY + chatBar.gameObject.transform.localPosition.y + expanderParentPosY + expanderScaleY / 2;
		IconsMenuD.gameObject.transform.localPosition = localPos;
	}

	/// <summary>
	/// Toggles the menu between two heights: pos1 sits an expander height above the footer and pos2
	/// a message-background height higher still. Whichever is farther from the current y is the
	/// target, reached with a 0.1 second tween. Example: footer y -1000, footer height 100 and
	/// expander 40 give pos1 -860; a message background of 200 gives pos2 -660.
	/// </summary>
	public void TransferIconMenuD()
	{
		Vector3 localPos = IconsMenuD.gameObject.transform.localPosition;
		float expanderScaleY = chatBar.ExpanderButtonBg.transform.localScale.y;
		float pos1 = footer.gameObject.transform.localPosition.y + footer.Height () + expanderScaleY;
		float pos2 = pos1 + chatBar.MessageBackground.transform.localScale.y;
		if (Math.Abs (localPos.y - pos1) < Math.Abs (localPos.y - pos2)) {
			localPos.y = pos2;
		} else {
			localPos.y = pos1;
		}
		itweenUtil.TransformPos (IconsMenuD.gameObject, IconsMenuD.gameObject.transform.localPosition, localPos, 0.1f);
	}

	public void UpdateIconMenuCPos()
	{
		Vector3 localPos = IconsMenuC.gameObject.transform.localPosition;
		float parentPosY = chatBar.gameObject.transform.parent.localPosition.y;
		float expanderScaleY = chatBar.ExpanderButtonBg.transform.localScale.y;
		float expanderParentPosY = chatBar.ExpanderButtonBg.transform.parent.localPosition.y;
		localPos.y = parentPosY + chatBar.gameObject.transform.localPosition.y + expanderParentPosY + expanderScaleY / 2;
		IconsMenuC.gameObject.transform.localPosition = localPos;
	}

	public void TransferIconMenuC()
	{
		Vector3 localPos = IconsMenuC.gameObject.transform.localPosition;
		float expanderScaleY = chatBar.ExpanderButtonBg.transform.localScale.y;
		float pos1 = footer.gameObject.transform.localPosition.y + footer.Height () + expanderScaleY;
		float pos2 = pos1 + chatBar.MessageBackground.transform.localScale.y;
		if (Math.Abs (localPos.y - pos1) < Math.Abs (localPos.y - pos2)) {
			localPos.y = pos2;
		} else {
			localPos.y = pos1;
		}
		itweenUtil.TransformPos (IconsMenuC.gameObject, IconsMenuC.gameObject.transform.localPosition, localPos, 0.1f);

	}

	/// <summary>
	/// Reactivates the chrome and recomputes the IconsMenuB scroll view bounds, since its icon set
	/// may have changed while it was hidden.
	/// </summary>
	public void ShowMainChrome()
	{
		gameObject.SetActive(true);
		IconsMenuB.scrollView.UpdateBounds ();
	}
}
