/*
 * Coordinates a player's session on the client. Login collects device and account details and
 * posts them to "login". LoginCompleteHandler copies the reply into ApplicationVO and PlayerPrefs,
 * loads the language, and then either shows the terms of service or starts loading game data. The
 * email and GameCenter logins share one return-code dispatch. That dispatch may open confirmation
 * dialogs, so it keeps the last response in a field for their callbacks to use. PostLoginComplete
 * is a coroutine that feeds the post-login payload into many other proxies in stages about one
 * second apart. ApplicationPaused uses the pause and launch timestamps to decide between a full
 * refresh, a partial refresh and plain job updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using WooCode.Security;
using PrivetorUtilities;

public class ApplicationProxy : Proxy
{
    /// <summary>
    /// Key under which the facade registers and retrieves this proxy; it is passed to the base
    /// constructor.
    /// </summary>
    public const string NAME = "ApplicationProxy";
    // the value (seconds) determines how long a game stays in background then wants some pre-fetch proper actions
    public const int MAX_PAUSED_TIME = 2;
    // the value (seconds) determines how long a game must be reconnected and refreshed
    public const int MAX_RUNNING_TIMESPAN = 60 * 60 * 24;
    //the left time of application to go when creating a socket connection.
    public const int MAX_HANDLE_TIMESPAN = 300;
    /// <summary>
    /// Ten minutes in seconds. CheckOfferTimeSpan compares it with the time elapsed since the app
    /// was paused; once it is passed, the promotions are requested again.
    /// </summary>
    public const int MAX_OFFER_TIME = 600;

    /// <summary>
    /// Reply shape shared by "signup", "login_by_email" and "login_by_gamecenter".
    /// HandleLoginCompletedResponse picks its branch from return_code, using the constants below.
    /// </summary>
    class SignupVO : BaseVO
    {
        public int return_code;
        public class ReturnResult
        {
            public long naid;
            public string gcid;
            public string email;
            public String access_token;
            public bool restart;
            public int rubies;
            /// <summary>
            /// When non-null, this replaces PlayerVO.items as a whole in UpdateDataAfterSignup; it
            /// is not merged.
            /// </summary>
            public Dictionary<string, int> items;
        }
        public ReturnResult return_result;

        /// <summary>
        /// Game center id has be bound with other naid
        /// </summary>
        public const int RETURN_CODE_GC_HAS_BIND_OTHER_NAID = -1;
        /// <summary>
        /// Game center id is not exist and create new user
        /// </summary>
        public const int RETURN_CODE_GC_SHOULD_CREATE_NEW_USER = -2;
        /// <summary>
        /// Now mobile in using and game center has bind other naid
        /// </summary>
        public const int RETURN_CODE_GC_BIND_ERROR = -3;
        /// <summary>
        /// Bind normal
        /// </summary>
        public const int RETURN_CODE_GC_BIND_OK = 1;
        /// <summary>
        /// Game center login separably
        /// </summary>
        public const int RETURN_CODE_GC_LOGIN = 2;
    }

    /// <summary>
    /// The most recent sign-up or login reply. HandleSwitchGameAccount and ShowConfirmDialog read
    /// it later, possibly from a dialog callback, so it must be assigned before either of them
    /// runs.
    /// </summary>
    private SignupVO signupResponse;
    /// <summary>
    /// Set to "privetor" or "gamecenter" by the login methods and kept until the next one runs. The
    /// value "privetor" makes ShowConfirmDialog ignore the cancel-count limit.
    /// </summary>
    private string signupType;

    /// <summary>
    /// Reply from "feature_flags.json"; only gift_code is read, into IsOpenGiftGode.
    /// </summary>
    public class FestureVOResponse : BaseVO {
		public bool gift_code;
	}

    public class FieldDropItem : BaseVO
    {
        public List<string> items;
    }
    // cache keep status for eclipsing too many same recent exception in a short time
    private Dictionary<string,int> exceptionLastPostTimes;

    /// <summary>
    /// Created on first access. Keys are the first line of an error text; values are Unix seconds
    /// of the last time that error was posted.
    /// </summary>
    public Dictionary<string,int> ExceptionLastPostTimes
    {
        get
        {
            if (this.exceptionLastPostTimes == null)
            {
                this.exceptionLastPostTimes = new Dictionary<string,int>();
            }
            return this.exceptionLastPostTimes;
        }
    }
    /// <summary>
    /// Read once when the proxy is constructed, so LoadingContainer and its loginPanel must already
    /// exist on the facade at that point.
    /// </summary>
    PrivetorLoginPanel loginPanel = ApplicationFacade.Instance.LoadingContainer.loginPanel;
    /// <summary>
    /// When true, PostLoginComplete does not pop up the no-alliance UI.
    /// </summary>
    public bool ViewFTE{get;set;}
    /// <summary>
    /// Registers under NAME and starts with the FTE view off and no ruby mine status.
    /// </summary>
    public ApplicationProxy()
        : base(NAME)
    {
        ViewFTE = false;
        ruby_mine_status = null;
    }

    /// <summary>
    /// Builds the parameters for the "login" request and posts it; the reply arrives in
    /// LoginCompleteHandler. In the develop build, the optional arguments let a tester pick the
    /// account, the admin credentials and the language.
    /// </summary>
    public void Login(
        string mobileId = "",
        string naidString = "",
        string admin = "",
        string password ="",
        string lan = "en"
    )
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        
        string language;
        // In release builds, the stored mobile id is reused unless it is "0". In that case the
        // native id is fetched and saved, so later calls reuse it.
        if (AltatixVersion.IsDevelopVersion == false)
        {
            if (GameSettings.GetMobileId() != "0")
            {
                mobileId = GameSettings.GetMobileId();
            }
            else
            {
                mobileId = NativeCaller.GetMobileId();
                GameSettings.SetMobileId(mobileId);
            }
            // The language is read and written straight back, so it is persisted even when it was
            // only a default.
            language = GameSettings.getGameLanguage();
            GameSettings.setGameLanguage(language);
        }
        else
        {
            // Develop path. Only when the caller passes no mobile id does it take the native id,
            // seed "naid" from the input and send the admin credentials. A caller-supplied id
            // leaves the stored preferences as they are.
            if (mobileId.Length == 0)
            {
                mobileId = NativeCaller.GetMobileId();

                // Get naids and access_tokens from input fields
                PlayerPrefs.SetString("naid", naidString);
                // With the key removed, the GetString below returns Unity's empty default, so no
                // stored token is sent.
                PlayerPrefs.DeleteKey("access_token");

                para.Add("admin", admin);
                para.Add("password", password);
            }
            language = lan;
            GameSettings.setGameLanguage(language);
        }

        ApplicationVO.mobileID = mobileId;

        string accessToken = PlayerPrefs.GetString("access_token");
        string accountNaid = GameSettings.GetNaID();
        // "-1" is treated as "no account": naid is sent as an empty string and the "nm" parameter
        // is left out.
        if (accountNaid == "-1")
        {
            accountNaid = string.Empty;
        }
        if (accountNaid != null && accountNaid.Length > 0)
        {
            // "nm" is the MD5 hash of the naid joined with a fixed suffix. It is added only when a
            // naid is present.
            para.Add("nm", PrivetorLab.Util.KUtil.getMD5Hash(accountNaid + "hello"));
        }
        // Dictionary.Add throws on a repeated key. None of these keys collide with "admin" and
        // "password" added above.
        para.Add("naid", accountNaid);
        para.Add("access_token", accessToken);
        para.Add("mobile_id", mobileId);
        para.Add("model", SystemInfo.deviceModel);
        para.Add("os", Utils.GetOSSystem());
        para.Add("os_version", Utils.GetOSVersion());
        para.Add("game_version", "8.3.0");
        para.Add("language", language);
        para.Add("os_language", NativeCaller.GetSystemLanguage());
        // "true" only for local-network (Wi-Fi) reachability; a carrier data connection sends
        // "false".
        para.Add("wifi", (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ? "true" : "false");
        para.Add("openudid", NativeCaller.OpenUDID());
        // add carrier information
        para.Add("carrier", NativeCaller.Carrier());
        para.Add("mnc", NativeCaller.MNC());
        para.Add("mcc", NativeCaller.MCC());
        para.Add("mac", NativeCaller.GetMacAddress());
        para.Add("googleplay_advertising_id", NativeCaller.GetGoogleplayAdvertisingId());
        para.Add("android_id", NativeCaller.GetAndroidId());
        //Inititialize Adtracking tools
        NativeCaller.InitNanigans();
        NativeCaller.InitFacebook();
        NativeCaller.Chartboost();
        Debuger.Log("--------1 Post<SignInVO>");
        GATABI.SetEvent ("login");
        // The flag arguments belong to DServerConnection.Post; the success callback is
        // LoginCompleteHandler.
        DServerConnection.instance.Post<SignInVO>("login", para, LoginCompleteHandler, null, false, true, true, true);
    }

    /// <summary>
    /// Runs from HandleSwitchGameAccount only when the server does not ask for a restart. It
    /// applies the token, rubies and items from the reply to local state.
    /// </summary>
    private void UpdateDataAfterSignup(SignupVO response) {
		//Store the access token
		if (response.return_result.access_token != null) {
			PlayerPrefs.SetString("access_token", response.return_result.access_token);
		}

		//Close all login dialogs if they are open
		DialogsProxy dialogsProxy = (DialogsProxy)this.Facade.RetrieveProxy("dialogs");
		// Closes the current dialog only if it is one of these three login-related ids; any other
		// open dialog stays.
		if (dialogsProxy.CurrentOpenedDialogID == "privetor_login_panpel" ||
			dialogsProxy.CurrentOpenedDialogID == "settingsDialog" ||
            dialogsProxy.CurrentOpenedDialogID == "privetor_pop_login_panel") {
			dialogsProxy.CloseCurrentDialog();
		}

		//Update the GUI
		PlayerProxy.Instance.PlayerVO.rubies = response.return_result.rubies;
		//Update items
		if (response.return_result.items != null) {
			PlayerProxy.Instance.PlayerVO.items = response.return_result.items;
		}
		// Sent after rubies and items are assigned, so listeners read the new values.
		this.SendNotification("updateRuby");
        
    }
        
    //在设置中通过kabam账号登录接口志连
    public void SignupPrivetor(string email, string password, bool isQueue = true)
    {
        // Binds the current naid and device to the email account through "signup". The success
        // delegate saves the credentials and then goes through the shared return-code dispatch.
        string naid = GameSettings.GetNaID();
        signupType = "privetor";
        DServerConnection.instance.Post<SignupVO>("signup", new Dictionary<string, string> { { "naid", naid }, { "mobile_id", NativeCaller.GetMobileId() },  { "email", email },  { "password", password } }, delegate(SignupVO response) {
            if (ManifestProxy.manifestVO.login_privetor)
            {
                // The app-rater prompt is tied to the manifest's login_privetor flag and appears
                // only on this sign-up path.
                this.SendNotification("showAppRater", "sign_up");
            }
            //Store the email and password in user defaults for auto sign in
            GameSettings.UpdateAccount(email, password);
            HandleLoginCompletedResponse(response, isQueue);
        }, null, true, true, false, true);
    }
	
	//初次通过kabam进行登录
    public void LoginPrivetor(string email, string password, bool isQueue = true)
    {
        // Same flow as SignupPrivetor against "login_by_email", without the rater prompt. The
        // login panel handler calls it with isQueue false.
        signupType = "privetor";
        DServerConnection.instance.Post<SignupVO>("login_by_email", new Dictionary<string, string> 
			{ 
				{ "mobile_id", NativeCaller.GetMobileId() },  
				{ "email", email },  
				{ "password", password }, 
				{ "naid",GameSettings.GetNaID()}
			}   ,
            delegate(SignupVO response)
            {
                //Store the email and password in user defaults for auto sign in
            	GameSettings.UpdateAccount(email, password);
            	HandleLoginCompletedResponse(response, isQueue);
            }, null, true, true, false, true);
    }
	
	//通过GameCenter进行登录
    public void LoginByGameCenter(bool success)
    {
        // Both the platform's authentication state and the caller's success flag must hold;
        // otherwise only the failure notification is sent.
        if (GameCenter.IsPlayerAuthenticated() && success) {
			//Get a game center ID
			string gameCenterID = GameCenter.GameCenterId();
			// The id is sent encrypted with XXTea. HandleSwitchGameAccount decrypts the gcid that
			// comes back.
			string encGameCenterId = XXTea.EncryptToString(gameCenterID);

			//Inform the server
			signupType = "gamecenter";
			// The server call and the success notification below are issued in the same call. The
			// notification does not depend on the reply's return_code.
			DServerConnection.instance.Post<SignupVO>(
				"login_by_gamecenter", 
				new Dictionary<string, string> { { "gcid", encGameCenterId }, { "naid", PlayerPrefs.GetString("naid" ) } }, 
                delegate(SignupVO vo) { HandleLoginCompletedResponse(vo); },
                null, false, false, false, true);

			//Report save GameCenter status
			if (false == GameSocial.Instance.IsAchievementCompleted(GameSocial.SAVE_GAME_CENTER_ID)) {
				// Reported at 100 only when not already completed, so repeated logins do not
				// report it again.
				GameSocial.Instance.ReportAchievementProgress(GameSocial.SAVE_GAME_CENTER_ID, 100);
			}
			// Means "authenticated and request sent"; the account outcome is decided later in
			// HandleLoginCompletedResponse.
			this.SendNotification("login_gamecenter_success");
		} else {
			this.SendNotification("login_gamecenter_fail");
		}
    }

    //通过GameServices进行登录
    public void LoginByGameServices(bool success)
    {
        // Makes no server request and sends no notification; it only reports the achievement once
        // the user is authenticated.
        if (GameSocial.Instance.IsAuthenticated() && success)
        {
			//Report save GameCenter status
			if (false == GameSocial.Instance.IsAchievementCompleted(GameSocial.SAVE_GAME_CENTER_ID)) {
				GameSocial.Instance.ReportAchievementProgress(GameSocial.SAVE_GAME_CENTER_ID, 100);
			}
        }
    }

    /// <summary>
    /// Stores the reply, then acts on return_code. BIND_ERROR and any code not listed (for example
    /// 0) do nothing. -1 and -2 ask the user through ShowConfirmDialog. 1 and 2 hide the login
    /// panel and apply the account at once.
    /// </summary>
    private void HandleLoginCompletedResponse(SignupVO response, bool isQueue = true) {
        
		// Must happen before the switch, because every branch that acts reads signupResponse
		// rather than the parameter.
		signupResponse = response;
        switch (response.return_code)
        {
            case SignupVO.RETURN_CODE_GC_BIND_ERROR: //换机绑定GameCenter失败
				break;
            case SignupVO.RETURN_CODE_GC_HAS_BIND_OTHER_NAID:  //这个机型已经登陆过，连续起两次测试这个账号
			case SignupVO.RETURN_CODE_GC_SHOULD_CREATE_NEW_USER: 
				// The GameCenter ID does not have a record on the server
				// enable the bottom "Login" button
                ShowConfirmDialog(isQueue);
				break;
			case SignupVO.RETURN_CODE_GC_BIND_OK:    //账号绑定成功(换机情况下)
			case SignupVO.RETURN_CODE_GC_LOGIN:
			// The panel may already be destroyed, so both the component and its gameObject are
			// checked before it is hidden.
			if (loginPanel != null && loginPanel.gameObject != null) {
				loginPanel.gameObject.SetActive(false);
			}
			HandleSwitchGameAccount();
			break;
        }
    }

    /// <summary>
    /// For non-"privetor" logins, the prompt appears only while the stored cancel count is below 3.
    /// For example, "2" still shows it, while "3" or the "999" written by
    /// HandleConfirmNeverSyncAgain suppresses it. Nothing happens when the prompt is suppressed.
    /// </summary>
    private void ShowConfirmDialog(bool isQueue)
    {
        if (signupType == "privetor" || CalcCancelCount() < 3)
        {
            string msg;
            // -2 means the GameCenter id has no account yet, so it gets the new-user text. Every
            // other code reaching here (only -1 from the dispatch) gets the other-user text.
            if (signupResponse.return_code == SignupVO.RETURN_CODE_GC_SHOULD_CREATE_NEW_USER)
            {
                msg = DI18n.T("confirm.game-center.login-as-a-new-user");
            }
            else
            {
                msg = DI18n.T("confirm.game-center.login-other-user");
            }

            // Confirm applies the account through HandleSwitchGameAccount; Cancel counts the
            // refusal through HandleCancelSwitchGameAccount.
            ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(msg,
                    DI18n.T("common.warning"), false,
                    ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                    DI18n.T("common.confirm"), HandleSwitchGameAccount,
                    HandleCancelSwitchGameAccount, false, isQueue));
        }
    }

    /// <summary>
    /// Just popup one time
    /// </summary>
    private void ShowNeverSyncAgainDialog()
    {
        // Confirm stops future prompts; Cancel reopens the account-switch prompt through
        // HandleCancelConfirmNeverSyncAgain.
        ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(DI18n.T("confirm.game-center.never-show-sync-dialog-again"),
                    DI18n.T("common.warning"), false,
                    ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                    DI18n.T("common.confirm"), HandleConfirmNeverSyncAgain,
                    HandleCancelConfirmNeverSyncAgain, false, false));
    }

    /// <summary>
    /// Turns the stored cancel count into an int. The empty string gives 0; any other text goes
    /// through Convert.ToInt32, which throws on non-numeric input.
    /// </summary>
    private int CalcCancelCount()
    {
        string count = GameSettings.GetCancelLoginConfirmCount();
        int iCount = 0;
        if (count == string.Empty)
        {
            iCount = 0;
        }
        else
        {
            iCount = Convert.ToInt32(count);
        }
        return iCount;
    }

    ///
    /// Start method block for confirmation diaplog on GameCenter
    /// 

    private void HandleConfirmNeverSyncAgain()
    {
        // Any value of 3 or more fails the check in ShowConfirmDialog, so non-"privetor" prompts
        // stop for good.
        GameSettings.SetCancelLoginConfirmCount("999");
    }

    private void HandleCancelConfirmNeverSyncAgain()
    {
        // Declining "never show again" puts the switch prompt back in the dialog queue;
        // signupResponse still holds the reply that caused it.
        ShowConfirmDialog(true);
    }

   /// <summary>
   /// Counts a refused switch. Trace from empty: 0+1=1 saves "1", then "2". On the next cancel,
   /// 2+1=3 opens the never-sync dialog instead of saving, so "2" stays stored unless the user
   /// confirms and "999" is written.
   /// </summary>
   private void HandleCancelSwitchGameAccount()
   {
       int count = CalcCancelCount() + 1;
       if (count == 3)
       {
           ShowNeverSyncAgainDialog();
       }
       else
       {
           GameSettings.SetCancelLoginConfirmCount(count.ToString());
       }
   }

	private void HandleSwitchGameAccount() {
		//Switch – The server sent an update to the GameCenter ID.  
		// Update the Naid that is stored locally.
	
		if (signupResponse.return_result.gcid != null) {
			// The server returns the gcid encrypted, the same way LoginByGameCenter sent it, so it
			// is decrypted before being stored.
			GameSettings.SetGameCenterID(XXTea.DecryptFromString(signupResponse.return_result.gcid.ToString()));
		}
		
		// The in-memory naid always takes the reply value, even 0. The stored copy is updated only
		// for a non-zero naid, so a 0 never overwrites a saved account.
		ApplicationVO.naid = signupResponse.return_result.naid;
		
		// Also save this in player defaults.
		if (signupResponse.return_result.naid != 0) {
			GameSettings.SetNaID(signupResponse.return_result.naid.ToString());
		}
		
		// Token, email and gcid are applied only when the reply carries them, so missing fields
		// keep the previous values.
		if (signupResponse.return_result.access_token != null) {
			ApplicationVO.access_token = signupResponse.return_result.access_token;
			PlayerPrefs.SetString("access_token", signupResponse.return_result.access_token);
		}
		
		if (signupResponse.return_result.email != null) {
			GameSettings.SetEmail(signupResponse.return_result.email);
		}
		
		// With restart, the whole game is refreshed and UpdateDataAfterSignup is skipped, so
		// rubies and items are not applied here.
		if (signupResponse.return_result.restart) {
            this.SendNotification("refreshGame");
		}
		else {
			// Restart operation leaves nothing, so lets assume 
			// we don't have to refresh if restart is needed...
			UpdateDataAfterSignup(signupResponse);
		}
	}
	///End method block for confirmation dialog on GameCenter
	///
    

    private PlayerProxy PlayerProxy
    {
        get
        {
            // Looked up by name through the facade on each access; the value is not cached.
            return this.Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

    /// <summary>
    /// Feeds the "player/post_login" payload into the feature proxies. It yields one second between
    /// groups (six waits, so at least six seconds in total) and then starts several follow-up
    /// requests. postLoginData is stored first, so code running in later frames can read it.
    /// </summary>
    IEnumerator PostLoginComplete(PostLoginData data)
    {
        ApplicationVO.postLoginData = data;
		//Re-create retention notification
		if (data.result.rebuild_retention_noti || !PlayerPrefs.HasKey("retentionNoti")){
			ApplicationVO.ScheduleRetentionNotification();
			PlayerPrefs.SetString("retentionNoti","re");
		}
        //gacha model
        if (data.result.general_gacha_list!=null)
        {
            // The free-times count is set after the list is seeded, and the notification is sent
            // last so its listeners see both values.
            GeneralProxy.Instance.SeedGachaList(data.result.general_gacha_list.gacha_list);
            GeneralProxy.Instance.free_times = data.result.general_gacha_list.free_times;
            SendNotification("show_gacha_free_times");
        }

        DialogsProxy dialogsProxy = (DialogsProxy)this.Facade.RetrieveProxy("dialogs");

        //<Exclusive>
        if (ApplicationVO.IsEsServer () && PlayerPrefs.HasKey ("ExclusiveWelcome") && bool.Parse(PlayerPrefs.GetString ("ExclusiveWelcome"))) {
            // Set to "false" before the dialog opens, so the welcome appears only once per saved
            // flag.
            PlayerPrefs.SetString ("ExclusiveWelcome", "false");
            DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy ("dialogs") as DialogsProxy;
            HelpContentMediator.ExclParam info = new HelpContentMediator.ExclParam ();
            info.title = "exclusive.welcome.title";
            info.desc = DI18n.T ("exclusive.welcome.content");
            proxy.OpenDialog ("helpContentDialog", info, false);
        }
        //</Exclusive>

        ApplicationVO.month = data.result.login_reward != null ? data.result.login_reward.month : Utils.FromUnixTime(ApplicationVO.CurrentServerTime).Month;

        // The seven-day reward check runs only after the FTE is complete and when that proxy is
        // registered. Its callback either opens the reward dialog or lets the dialog queue
        // continue.
        SevenLoginRewardProxy loginRewardProxy = this.Facade.RetrieveProxy("sevenLoginRewardProxy") as SevenLoginRewardProxy;
        if (ApplicationVO.fte_complete && loginRewardProxy != null)
        {
            loginRewardProxy.GetCurrentLoginRewardState(
                () =>
                {
                    if (loginRewardProxy.JudgeHaveSevenSignInReward())
                    {
                        dialogsProxy.OpenDialog("sevenloginrewarddialog", null, false);
                    }
                    else
                    {
                        dialogsProxy.CheckWaitingInQueueDialogsPermission();
                    }
                }, false, false , true
            );
        }

        // Moves dialog requests held temporarily into the queue. After a one-second wait, the
        // queue is allowed to open them.
        dialogsProxy.AddopenDialogRequestQueueFromTemporary();
        yield return new WaitForSeconds(1);

		dialogsProxy.CheckWaitingInQueueDialogsPermission();

        //new guy is on homeland and has no alliance, pop allianceUI
        if (data.result.top_recommended_alliance != null) {

            // The recommended alliance is stored whenever it is present. The UI pops up only when
            // the player is loaded, has no alliance, and is not viewing the FTE.
            AllianceProxy allianceProxy = this.Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
            allianceProxy.topAlliance = data.result.top_recommended_alliance;

            if (PlayerProxy.Instance.PlayerVO != null && PlayerProxy.Instance.PlayerVO.alliance == null && !ViewFTE)
            {
                allianceProxy.PopupNoallianceUI(true, true);
                allianceProxy.SaveAllianceStepLogs("initialize_enter_alliance");
            }
        }

        yield return new WaitForSeconds(1);

        //festival event
		if(data.result.festival_sales != null){
	        FestivalProxy festivalProxy = (FestivalProxy)Facade.RetrieveProxy("festivalProxy");

			// Each event below is refreshed only when its section is present in the payload; a
			// missing section leaves that proxy's data unchanged.
			festivalProxy.SeedFestivals(data.result.festival_sales);
		}

        if (data.result.mini_game != null)
        {
            MinigameProxy minigameProxy = (MinigameProxy)Facade.RetrieveProxy("minigame");
            minigameProxy.RefreshCurrentEventData(data.result.mini_game, true);
        }

        if (data.result.wheel_game != null)
        {
            WheelGameProxy wheelGameProxy = (WheelGameProxy)Facade.RetrieveProxy("wheelGame");
            wheelGameProxy.RefreshCurrentEventData(data.result.wheel_game, true);
        }
        //Add for Link Game
        if (data.result.link_game != null)
        {
            // The proxy is retrieved by the registration name shown here, which differs from its
            // type name.
            LinkGameProxy linkGameProxy = (LinkGameProxy)Facade.RetrieveProxy("GreatDragonChestProxy");
            linkGameProxy.RefreshCurrentEventData(data.result.link_game, true);
        }

        TroopUpgradeProxy troopUpgradeProxy = (TroopUpgradeProxy)Facade.RetrieveProxy("TroopUpgradeProxy");
        // Requested on every post-login, whatever the payload contains.
        troopUpgradeProxy.GetTroopUpgradeSaleEvent();

        DailyLoginProxy dailyLoginProxy = (DailyLoginProxy)this.Facade.RetrieveProxy("dailyLoginProxy");
        // Seeded even when login_reward is null, so the proxy also learns that no reward exists.
        dailyLoginProxy.SeedCurrentStatusServerData(data.result.login_reward);

        // pop up dailyLogin if it fits business criterion, otherwise will let queue handle it.
        if (data.result.login_reward != null ){
			// With the player flag set, the dialog opens only if there is a reward and it has not
			// yet been shown on this calendar day. The time is recorded, and the flag is cleared
			// either way. Without the flag, any reward opens the dialog.
			if (PlayerProxy.shouldPopDailyLogin) {
				if (dailyLoginProxy.CurrentStatus.HasDailyLogin && ShouldPopDailyLogin) {		            
					PlayerPrefs.SetInt("DAILY_LOGIN_ONCE", ApplicationVO.CurrentServerTime);
					dialogsProxy.OpenDialog("dailyLogin", "auto-popup");
		        }					
				PlayerProxy.shouldPopDailyLogin = false;
			} else {
				dialogsProxy.OpenDialog("dailyLogin", "auto-popup");
			}
        }

        // A player whose realm has been merged gets the merge's bonus (its pop-up).
        if (ApplicationVO.hasMergeServer)
        {
            (Facade.RetrieveProxy(ServerMergeProxy.NAME) as ServerMergeProxy).GetServerMergeBonus();
        }

        //world boss data
        WorldBossProxy.Instance.RequireBaseInfo(false, delegate (WorldBossActivityVO response) {
			// The notification is sent only when the world boss reply reports a true status.
			if (response.status) {
				ApplicationFacade.Instance.SendNotification("world_boss_statechanged");
			}
		});

        //dragon training path
        if(data.result.dragon_training != null){
            DragonQuestProxy dragonQuestProxy = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;
            dragonQuestProxy.dragon_caves_trainning = data.result.dragon_training.dragon_training;
        }

		// Gifts are initialized only when present, but the Hasgift flag on the same proxy is set
		// on every post-login.
		if (data.result.alliance_gifts != null) {
			AllianceGiftProxy allianceGiftProxy = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
			allianceGiftProxy.InitGift(data.result.alliance_gifts);
		}
		(Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy).Hasgift = data.result.has_gift;
        yield return new WaitForSeconds(1);

        // The cache breaker is checked only when one was received; the ready flag is then set
        // regardless.
        if(!String.IsNullOrEmpty(ApplicationVO.chat_rotator_cachebreaker))
        {
            ChatRotatorProxy chatRotatorProxy = ApplicationFacade.Instance.RetrieveProxy("ChatRotatorProxy") as ChatRotatorProxy;
            chatRotatorProxy.CheckCacheBreaker(ApplicationVO.chat_rotator_cachebreaker);
        }
        ApplicationVO.chatRotatorIsBool = true;

        RubymineProxy rubyMineProxy = this.Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
        // The status is kept on this proxy even when the feature is off, but the ruby mine state
        // is updated only when the feature is on.
        this.ruby_mine_status = data.result.ruby_mine_status;
        if (rubyMineProxy.IsRubyMineFeaturedOn)
        {
            rubyMineProxy.UpdateRubyMineState(data.result.ruby_mine_status, true);
        }
        //Flappy Dragon remain game count control
        FlappyDragonProxy.Instance.RemainGameCount = data.result.remain_count;
        // Both flappy values are copied directly from the payload, without checks.
        FlappyDragonProxy.Instance.try_again_at = data.result.try_again_at;

        yield return new WaitForSeconds(1);

        //arena
        ArenaProxy arenaProxy = this.Facade.RetrieveProxy("ArenaProxy") as ArenaProxy;

        // Arena timing and store cache values are set before PostLoginDone; the base info is
        // applied only when present.
        arenaProxy.Arena_end_at = data.result.arena_end_at;
        arenaProxy.Cache_break_arena_store = data.result.cache_break_arena_store;
        if(data.result.player_arena_info != null) {
            arenaProxy.SetBaseInfoVO(data.result.player_arena_info, false);
        }
        arenaProxy.PostLoginDone();
        // The dialog queue is checked again, so dialogs unlocked by the arena data can open.
        dialogsProxy.CheckWaitingInQueueDialogsPermission();
        // dragon skill and infusion
        DragonSkillProxy dragon = this.Facade.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
        DragonFeedProxy dragonFeedProxy = this.Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
        // The new-skill feature flag picks which proxy receives the skill levels. Experience,
        // level and food always go to the feed proxy.
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DRAGON_SKILL))
        {
            dragon.SeedPostLoginSkillsLevel(data.result.dragon_skills);
        }
        else
        {
            dragonFeedProxy.SeedPostLoginSkillLevels(data.result.dragon_skills);
            dragonFeedProxy.SeedPostLoginSkillExps(data.result.skill_exp);
        }
        dragonFeedProxy.SeedPostLoginDragonExp(data.result.dragon_exp);
        dragonFeedProxy.SeedPostLoginDragonLevel(data.result.dragon_level);
        dragonFeedProxy.SeedPostLoginFood(data.result.dragon_feed);
        //  dragon skill
        Dictionary<int, int> player_skill_level_tmp = new Dictionary<int, int>();
        // Keeps the first entry of each skill array and skips empty arrays. For example, {3: [5,
        // 120], 4: []} becomes {3: 5}. Both this loop and the next require dragon_skills and
        // skill_exp to be non-null.
        foreach(int key in data.result.dragon_skills.Keys)
        {
            if(data.result.dragon_skills[key].Length>0)
                player_skill_level_tmp.Add(key, data.result.dragon_skills[key][0]);
        }
        dragonFeedProxy.SeedPostLoginSkillLevel(player_skill_level_tmp);

        Dictionary<int, int> player_skill_exp_tmp = new Dictionary<int, int>();
        foreach (int key in data.result.skill_exp.Keys)
        {
            if(data.result.skill_exp[key].Length>0)
                player_skill_exp_tmp.Add(key, data.result.skill_exp[key][0]);
        }
        dragonFeedProxy.SeedPostLoginSkillExp(player_skill_exp_tmp);
        dragonFeedProxy.SeedPostLoginFoodBoughtTime(data.result.dragon_feed_bought_time);
        // Signalled only after every feed-proxy seed above has run.
        dragonFeedProxy.PostLoginDataReady();

        yield return new WaitForSeconds(1);

        DragonArenaProxy dragonArenaProxy = ApplicationFacade.Instance.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy;
        dragonArenaProxy.UpdateDragonArenaIco(data.result.has_dragon_arena);


        // The four speed-up values are assigned before UpdateFreeSpeedUpTime and the notification,
        // so both see the new numbers.
        ApplicationVO.free_speedup_base = data.result.free_speedup_base;
        ApplicationVO.free_speedup_alliance = data.result.free_speedup_alliance;
        ApplicationVO.free_speedup_pay = data.result.free_speedup_pay;
        ApplicationVO.is_pay = data.result.is_pay;
        PlayerProxy.Instance.UpdateFreeSpeedUpTime();
        this.SendNotification("application_free_speed_changed");

        // Starts the feature-flag request; IsOpenGiftGode is set only when it returns.
        GetGiftIsOpen();

        // Starts the realm drop request; fielditem is filled only when it returns.
        GetAllRealmDropInfo();

        // task #33625, call get all after enter home, instead of enter city, then can destroy this call.
        FieldBossProxy.Instance.GetAllFieldBossInfo(true, false);
        
        DailyActivityProxy.Instance.LoadMainifest();
        
        ExpBackActivityProxy.Instance.GetExpBackSts();

        AvALeaderTopProxy.Instance.GetAllianceFlag();

        // Alliance base details and the explore data are requested only for a player whose
        // alliance has a base.
        if (PlayerProxy.Instance.PlayerVO.alliance != null && 
            PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base) {
            AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id);
            GrottoProxy.Instance.RequireMyExplore();
        }


        //#33585 load version info from file
        InfoBarProxy infoBarProxy = this.Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
        infoBarProxy.LoadVersionInfoList();

        // Sent after the version info has started loading, before the last one-second wait.
        this.SendNotification("CITY_UPDATED");
        yield return new WaitForSeconds(1);

        // Passes this proxy as the notification body.
        this.SendNotification("avaactivityupdated", this);

        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        // The AvA cache breaker from the payload goes into the status request.
        avaProxy.RequestCurrentStatus(data.result.ava_cb);

        LeaderBoardProxy leaderBoardProxy = ApplicationFacade.Instance.RetrieveProxy("LeaderBoardProxy") as LeaderBoardProxy;
        leaderBoardProxy.LoadTournamentList(1, LeaderBoardResponse.PER_PAGE);
        
		// Requests the activities once, with retry and auto-retry both off.
		this.GetActivies(false, false);

        yield break;
    }

    /// <summary>
    /// Requests "activities". A failed reply, or one with no result, is ignored. Otherwise, each
    /// section present (point event, exclusive realm time, purchase event) is handed to its proxy,
    /// and missing sections leave those proxies as they were.
    /// </summary>
    private void GetActivies(bool retry = false, bool autoRetry = false) {
        string path = "activities";

        DServerConnection.instance.Get<FivePointResponseVO>(path, (response) => {

            if (!response.status || response.result == null) {
                return;
            }
            if (response.result.point_event != null) {
                FivePointEventProxy proxy = ApplicationFacade.Instance.RetrieveProxy("fivePointEventProxy") as FivePointEventProxy;
                proxy.Init(response.result.point_event);
            }
            if (response.result.exclusive_realm_activity != null)
            {
                ((RealmsProxy)Facade.RetrieveProxy("realms")).exclusiveRealmTimeVO = response.result.exclusive_realm_activity;
            }
            if (response.result.purchase_event != null) {
                OfferEventProxy proxy = ApplicationFacade.Instance.RetrieveProxy("offerevent") as OfferEventProxy;
                proxy.Init(response.result.purchase_event);
            }
        }, null, false, retry, autoRetry);
    }

    /// <summary>
    /// Requests "wildness_drops/" followed by the current realm id, for example
    /// "wildness_drops/12", and stores the nested reply as it is in fielditem.
    /// </summary>
    private void GetAllRealmDropInfo()
    {
        string targetRealmId = ApplicationVO.realmId.ToString();
        string realmDropInfoPath = "wildness_drops/" + targetRealmId;
        DServerConnection.instance.Get<Dictionary<string, Dictionary<string,Dictionary<string,List<string>>>>>(realmDropInfoPath,delegate(Dictionary<string, Dictionary<string,Dictionary<string,List<string>>>> response) {
            this.fielditem = response;
        }, null, false, true, false);
    }

    /// <summary>
    /// Filled from the post-login payload, even when the ruby mine feature is off.
    /// </summary>
    public List<RubymineStatus> ruby_mine_status = null;
    /// <summary>
    /// Nested drop table returned by GetAllRealmDropInfo; it stays null until that request
    /// succeeds.
    /// </summary>
    public Dictionary<string,Dictionary<string, Dictionary<string, List<string>>>> fielditem =null;
    
    /// <summary>
    /// Judge should pop the daily login dialog since last time is not today
    /// </summary>
    /// <value><c>true</c> if should pop daily login; otherwise, <c>false</c>.</value>
    private bool ShouldPopDailyLogin
    {
        // True when nothing has been recorded, or when the server time falls on a different
        // calendar day than the recorded time. Both year and day of year are compared: a record on
        // day 100 and a current time on day 101 give true, while two times on day 100 give false.
        get
        {
            string prefKey = "DAILY_LOGIN_ONCE";
            if (!PlayerPrefs.HasKey(prefKey))
            {
                return true;
            }

            int lastSawCheckWithUnixTimeStamp = PlayerPrefs.GetInt(prefKey);
            DateTime curDateTime = Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
            DateTime lastDateTime = Utils.FromUnixTime(lastSawCheckWithUnixTimeStamp);

            return !(curDateTime.Year == lastDateTime.Year &&
                curDateTime.DayOfYear == lastDateTime.DayOfYear);
        }
    }

    /// <summary>
    /// The payload is processed as a coroutine, with MainContainer.Instance as the host that runs
    /// it.
    /// </summary>
    void PostLoginCompleteHandle(PostLoginData data)
    {
        MainContainer.Instance.StartCoroutine(this.PostLoginComplete(data));
    }
    
    /// <summary>
    /// Requests "player/post_login"; the reply starts PostLoginComplete through
    /// PostLoginCompleteHandle.
    /// </summary>
    public void PostLogin()
    {
        DServerConnection.instance.Get<PostLoginData>("player/post_login", PostLoginCompleteHandle, null ,false , true,true);
    }

    /// <summary>
    /// Requests "feature_flags.json" and copies gift_code into IsOpenGiftGode when the reply
    /// arrives.
    /// </summary>
    private void GetGiftIsOpen()
    {
        string path = "feature_flags.json";
        DServerConnection.instance.Get<FestureVOResponse>(path, delegate(FestureVOResponse response)
        {
            IsOpenGiftGode = response.gift_code;
        }, null, false, true, false);
    }
	
	/// <summary>
	/// Stays false until GetGiftIsOpen receives its reply.
	/// </summary>
	public bool IsOpenGiftGode;

    
    /// <summary>
    /// Copies the login reply into the static ApplicationVO fields and into PlayerPrefs. It clears
    /// local caches when the server's data versions change, and seeds the player and capital
    /// proxies.
    /// </summary>
    public void SeedApplicationVOFromSignInVO(SignInVO signInVO) {
        ApplicationVO.gangster = signInVO.gangster;
        ApplicationVO.sessionId = signInVO._session_id;
        // player_id and capital_id go through Convert.ToInt32, so they must be numeric.
        ApplicationVO.playerId = Convert.ToInt32(signInVO.player_id);
        ApplicationVO.capitalId = Convert.ToInt32(signInVO.capital_id);
        ApplicationVO.socketServer = signInVO.socket_server;
        ApplicationVO.socketPort = signInVO.socket_port;
        ApplicationVO.item_group = signInVO.item_group;
        ApplicationVO.loginToken = signInVO.login_token;
        // Launch time comes from the local clock at seeding. CheckApplicationRunTimeSpan measures
        // against it.
        ApplicationVO.appLaunchTime = Utils.ToUnixTime(System.DateTime.Now);
        ApplicationVO.fte_complete = signInVO.fte_complete;
        ApplicationVO.needMergeServer = signInVO.needMergeServer;
        ApplicationVO.hasMergeServer = signInVO.hasMergeServer;
        ApplicationVO.InformationBarPopup = signInVO.InformationBarPopup;

        ApplicationVO.clientCachebreaker = signInVO.client_cachebreaker;
        ApplicationVO.localeCachebreaker = signInVO.locale_cachebreaker;

        ApplicationVO.localeDbCachebreaker = signInVO.locale_db_cb;
        ApplicationVO.itemManifestDbCachebreaker = signInVO.im_db_cb;
        ApplicationVO.manifestDbCachebreaker = signInVO.m_db_cb;
        ApplicationVO.manifestCachebreaker = signInVO.manifest_cachebreaker;
        ApplicationVO.itemsManifestCachebreaker = signInVO.items_manifest_cachebreaker;

        ApplicationVO.item_sale_events_cachebreaker = signInVO.item_sale_events_cachebreaker;
        ApplicationVO.general_manifest_cachebreaker = signInVO.general_manifest_cachebreaker;
        ApplicationVO.ab_version_cachebreaker = signInVO.ab_version_cachebreaker;
        ApplicationVO.feature_turn_off = signInVO.feature_turn_off;
        
        ApplicationVO.facebook_connected = signInVO.facebook_connected;
        ApplicationVO.tournament_position = signInVO.tournament_position;

        ApplicationVO.realmId = signInVO.realm_id.ToString();
        ApplicationVO.naid = signInVO.naid;
        ApplicationVO.access_token = signInVO.access_token;

        ApplicationVO.player_quests_on_login = signInVO.player_quests_on_login;
        ApplicationVO.alliance_base_switch = signInVO.alliance_base_switch;
        ApplicationVO.gds_group = signInVO.gds_group;
        ApplicationVO.server_type = signInVO.server_type;

        ApplicationVO.gate_flag = signInVO.gate_enabled;
        ApplicationVO.gate_port = signInVO.gate_port;
        ApplicationVO.gate_port_new = signInVO.gate_port_new;

        ApplicationVO.isOpenGuidanceTask = signInVO.guidance_task_switch;
        // The platform flag is the inverse of isPrivetorPlatform.
        ApplicationVO.IsWeltevelPlatform = !signInVO.isPrivetorPlatform;

		// Ruby warnings stay on unless the server sends ruby_warn_off.
		RubyWarn.HUANWEN_ON = !(signInVO.ruby_warn_off);
        // check cached user data
        if (PlayerPrefs.HasKey("client_user_data"))
        {
            // If the stored user-data version differs from the server's (for example, stored 4 and
            // received 5), the new one is saved and all cached files are removed. On first launch,
            // the version is only recorded.
            if (PlayerPrefs.GetInt("client_user_data") != signInVO.client_user_data)
            {
                PlayerPrefs.SetInt("client_user_data", signInVO.client_user_data);
                FileSystem.CleanAllCache();
            }
        }
        else
        {
            PlayerPrefs.SetInt("client_user_data", signInVO.client_user_data);
        }

        //check cached bundle data
        if (PlayerPrefs.HasKey("client_bundle_data")) 
        {
            // Same rule for asset bundles: a changed version clears the bundle cache, and the
            // first launch only records it.
            if (PlayerPrefs.GetInt("client_bundle_data") != signInVO.client_bundle_data)
            {
                PlayerPrefs.SetInt("client_bundle_data", signInVO.client_bundle_data);
                GameAsset.CacheManager.Instance.CleanCache();
            }
        }
        else
        {
            PlayerPrefs.SetInt("client_bundle_data", signInVO.client_bundle_data);
        }


        // The naid, cache breaker and token are saved only when present, so empty replies do not
        // erase stored values.
        if (signInVO.naid != 0) PlayerPrefs.SetString("naid", signInVO.naid.ToString());
        if (signInVO.locale_cachebreaker != null) PlayerPrefs.SetString("locale_cachebreaker", signInVO.locale_cachebreaker.ToString());
        if (signInVO.access_token != null) PlayerPrefs.SetString("access_token", signInVO.access_token);

        //for profile page
        PlayerPrefs.SetString("naid_" + ApplicationVO.mobileID, signInVO.naid.ToString());
        // The keys tied to the mobile id are written on every login, even when naid is 0.
        PlayerPrefs.SetString("access_token_" + ApplicationVO.mobileID, signInVO.access_token);

        GameSettings.SetEmail(signInVO.email);
        // The player and capital are seeded only when the reply includes them.
        if (signInVO.player != null) PlayerProxy.Instance.Seed(signInVO.player);
        if (signInVO.capital != null) CityProxy.instance.Seed(signInVO.capital);

        AltatixLogger.InitNaid(ApplicationVO.naid.ToString());
                      
        ApplicationVO.treasure_quest_cachebreak = signInVO.treasure_quest_cachebreak;

        ApplicationVO.version_info_cachebreak = signInVO.version_info_cachebreak;
        ApplicationVO.event_info_cachebreak = signInVO.event_info_cachebreak;
    }
  
    //暂时保存需要展示的TOS
    private SignInVO tosVo;

    /// <summary>
    /// Keeps the reply in tosVo for the language callback, then seeds the application state. The
    /// language load completes in LoadLanguageCompleteHandler.
    /// </summary>
    private void LoginCompleteHandler(SignInVO vo)
    {
        Debuger.Log("--------1 LoginCompleteHandler");
        tosVo = vo;
        SeedApplicationVOFromSignInVO(vo);
        // RoleLogin reads PlayerVO.level, so it relies on the player having been seeded just
        // above.
        if (ApplicationVO.sessionId != null) {
			Debuger.LogWarning("GATALogin");
            GATA.GATALogin(ApplicationVO.sessionId, string.Empty);
			GATA.RoleLogin(ApplicationVO.sessionId, ApplicationVO.realmId.ToString(), PlayerProxy.Instance.PlayerVO.level);
		}
		
		//加载完成语言后会触发LoadLanguageCompleteHandler
		DI18n.Load(GameSettings.getGameLanguage(),LoadLanguageCompleteHandler);
	}
	
	/// <summary>
	/// If the reply carries terms of service, they are shown. Otherwise complteHandler continues
	/// with the reply. tosVo is then cleared, so this handler expects one language load per login.
	/// </summary>
	private void LoadLanguageCompleteHandler(){
		if (tosVo.tos != null) {
			TermsOfService.Instance.Show(tosVo);
		} else {
			complteHandler (tosVo);
		}
		tosVo = null;
	}
	
	/// <summary>
	/// Logs loading step "0" and signs in to SODA with the player certificate. Then it either shows
	/// the login panel for re-login or starts the data loading.
	/// </summary>
	public void complteHandler(SignInVO vo)
	{
		LoadingDataProxy proxy = (LoadingDataProxy)Facade.RetrieveProxy("DataLoadProxy");
		proxy.SaveLoadingStepLogs("0"); //Login step 0
		NativeCaller.TrackNanigansInstall(ApplicationVO.naid.ToString());
   		
		//Call SODA Login with naid and player certificate
   		string naidString = ApplicationVO.naid.ToString();
        SODAImpl.Instance.SODASignin(naidString, vo.playerCertificate);
      
        AltatixLogger.UserId = ApplicationVO.sessionId;

        
		// need_relogin shows the email login panel; any other value removes the login view and
		// continues loading.
		if (vo.need_relogin == true) {
            

            Vector3 pos = loginPanel.transform.localPosition;
            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(loginPanel.transform);
            
            // Centers the panel against a 640x960 layout. For example, a bounds center of (100,
            // 200) gives x = (640-100)*0.5 = 270 and y = -(960-200)*0.5 = -380.
            pos.x = (640 - b.center.x) * 0.5f;
            pos.y = -(960 - b.center.y) * 0.5f;
            loginPanel.transform.localPosition = pos;


			loginPanel.gameObject.SetActive(true);
			loginPanel.txtEmail.text = GameSettings.GetEmail();
			// When an email is stored, it is shown as a fixed label and the email input is hidden.
			if( loginPanel.txtEmail.text != string.Empty )
			{
				loginPanel.lblUserEmail.gameObject.SetActive(true);
				loginPanel.lblUserEmail.text = loginPanel.txtEmail.text;
				loginPanel.txtEmail.gameObject.SetActive(false);
			}
            // Each pass through this branch adds one more subscription of the handler to the panel
            // event.
            loginPanel.OnChangePrivetorHandler += HandleLoginPanelOnLoginHandler;
        }     
		else
		{
			SendNotification ("deleteLogView");
			// A loading rotator in the reply changes the loading background; otherwise data
			// loading starts directly.
			if (vo.loading_rotator != null) {
				SendNotification ("changeLoadingBackground", vo.loading_rotator);
			} else {
				SendNotification ("loadingData");
			}
		}
	}
	
    /// <summary>
    /// Uses the panel's email and password fields for an email login with isQueue false.
    /// </summary>
    void HandleLoginPanelOnLoginHandler(object sender, EventArgs e)
    {
        LoginPrivetor(loginPanel.txtEmail.text, loginPanel.txtPwd.text, false);
    }

    #region "log collection"
    /// <summary>
    /// Both overloads pass the event type as a string to ValidateErrors.
    /// </summary>
    public void ReportErrorToServer(string exceptionString, LogType eventType)
    {
        ValidateErrors(exceptionString.ToString(), eventType.ToString());
    }

    public void ReportErrorToServer(string exceptionString, string eventType)
    {
        ValidateErrors(exceptionString.ToString(), eventType.ToString());
    }
    
    public void ValidateErrors(string exceptionString, string eventType)
    {
        // An exception is the same as a recent one if its first line is the same; it is posted at most once in 10 seconds.
        string[] lines = exceptionString.Split(new char[] { '\n' });
        bool shouldPost = true;
        int now = Utils.ToUnixTime(System.DateTime.Now);
        if (lines != null && lines.Length > 0 && lines[0] != null)
        {
            string key = lines[0].ToString();
            // Trace: an error posted at t=100 that repeats at t=105 gives 5 < 10, so it is skipped
            // and the stored time stays 100. A repeat at t=111 gives 11, so it posts and the
            // stored time becomes 111. String.Split always returns at least one element, so even
            // an empty text is throttled under the key "".
            if (ExceptionLastPostTimes.ContainsKey(key))
            {
                int lastPostTime = ExceptionLastPostTimes[key];
                if (now - lastPostTime < 10)
                {
                    shouldPost = false;
                }
                else
                {
                    ExceptionLastPostTimes[key] = now;
                }
            }
            else
            {
                ExceptionLastPostTimes.Add(key, now);
            }
        }

        if (shouldPost)
        {
            // Sends the event type, the full text, the client version, the OS, the device, the
            // realm and the naid to "errors". No reply handler is given.
            var errorDict = new Dictionary<string, string>();

            errorDict.Add("_eventType", eventType.ToString());
            errorDict.Add("_eventLog", exceptionString);
            errorDict.Add("_clientVersion", "8.3.0");
            errorDict.Add("_os", SystemInfo.operatingSystem);
            errorDict.Add("_deviceModel", SystemInfo.deviceModel);
            errorDict.Add("realm_id", ApplicationVO.realmId);
            errorDict.Add("naid", ApplicationVO.naid.ToString());

            DServerConnection.instance.Post<Dictionary<string, string>>("errors", errorDict, null, null, false, false, false, true);
        }
    }
    #endregion
    
	/// <summary>
	/// Reloads the player, then loads every city id currently held in PlayerVO. It does nothing for
	/// cities when the player or the list is missing or empty.
	/// </summary>
	public void RefreshApplicationData () {
		PlayerProxy.Instance.load(null,false,false,false);

		if (PlayerProxy.Instance.PlayerVO != null && PlayerProxy.Instance.PlayerVO.city_ids != null) {
			if(PlayerProxy.Instance.PlayerVO.city_ids.Count > 0)
			{
				List<int> cityIds = PlayerProxy.Instance.PlayerVO.city_ids;
				foreach (int cityid in cityIds)
				{
					CityProxy.GetInstance().load(cityid);
				}
			}
		}
	}

    /// <summary>
    /// On pause, it records the time. On resume, it clears the badge and chooses between a full
    /// game refresh (after a day of running) and updating jobs, music and events. Depending on the
    /// pause length, it may also reload data and request promotions.
    /// </summary>
    public void ApplicationPaused(bool paused)
    {
        if (paused == true) //HOME
        {
            // Local Unix seconds; CheckPausedTimeSpan and CheckOfferTimeSpan measure from this
            // value.
            ApplicationVO.lastPausedTimeStamp = Utils.ToUnixTime(System.DateTime.Now);
        }
        else//Entering the game
        {
            NativeCaller.ClearBadgeNumber();
            // After more than a day since launch, the login token is cleared and the game is
            // refreshed. Everything else on resume is skipped.
            if (CheckApplicationRunTimeSpan())
            {
                ApplicationVO.loginToken = null;
                this.SendNotification("refreshGame");
            }
            else
            {
                // Jobs, music and the active notification need a loaded city.
                if (CityProxy.GetInstance().City != null)
                {
                    CityProxy.GetInstance().UpdateJob(ApplicationVO.CurrentServerTime);
                    SoundProxy soundProxy = (SoundProxy)Facade.RetrieveProxy("sound");
                    List<string> playList = soundProxy.MainBGMPlaylist;
                    soundProxy.PlayMainBGM(playList);
                    this.SendNotification("applicationActive");
                }
                AllianceBaseProxy.Instance.UpdateJob(ApplicationVO.CurrentServerTime);

                WorldBossProxy.Instance.Update(ApplicationVO.CurrentServerTime); //world boss activity

                // Computed before the paused-data branch, because that branch resets
                // lastPausedTimeStamp to 0, which would make CheckOfferTimeSpan return false. A
                // 700-second pause triggers both refreshes; a 5-second pause triggers only the
                // data reload.
                bool offerTimeElapsed = CheckOfferTimeSpan();
                if (CheckPausedTimeSpan())
                {
                    RefreshApplicationData();

                    ApplicationVO.lastPausedTimeStamp = 0;
                }
                if (offerTimeElapsed) {
                    PromotionsProxy proxy = (PromotionsProxy)Facade.RetrieveProxy("PromotionsProxy");
                    proxy.RequestPromotions();
                    ApplicationVO.lastPausedTimeStamp = 0;
                }
                NotificationProxy notiProxy = (NotificationProxy)Facade.RetrieveProxy("NotificationProxy");
                notiProxy.offer_requested = false; //notification timestamp should re-allow request after 10 minutes
            }
        }
    }
    //Check if the same account is logged on another device
    public void CheckPlayerLoginToken(string receivedLoginToken = "")
    {
        // An empty or null stored token takes the received one. A different received token
        // triggers the changed notification; an equal one does nothing. For example, stored "a"
        // and received "b" notify, while a token cleared on resume simply adopts the next one
        // received.
        if (ApplicationVO.loginToken == null || ApplicationVO.loginToken == string.Empty)
        {
            ApplicationVO.loginToken = receivedLoginToken;
        }
        else if (receivedLoginToken != ApplicationVO.loginToken)
        {
            //if token changed  
            this.SendNotification("PLAYER_LOGIN_TOKEN_CHANGED");
        }
    }
    /// <summary>
    /// Requires a completed FTE and a recorded pause. The check is strictly greater than 2 seconds:
    /// paused at 1000 and resumed at 1002 gives false, while resumed at 1003 gives true.
    /// </summary>
    public bool CheckPausedTimeSpan()
    {
        if (ApplicationVO.fte_complete && ApplicationVO.lastPausedTimeStamp > 0)
        {
            int timespan = Utils.ToUnixTime(System.DateTime.Now) - ApplicationVO.lastPausedTimeStamp;
            if (timespan > MAX_PAUSED_TIME)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// True when more than 86400 seconds have passed since appLaunchTime; an unset launch time (0)
    /// always gives false.
    /// </summary>
    public bool CheckApplicationRunTimeSpan()
    {
        if (ApplicationVO.appLaunchTime > 0 )
        {
            int timespan = Utils.ToUnixTime(System.DateTime.Now) - ApplicationVO.appLaunchTime;
            if (timespan > MAX_RUNNING_TIMESPAN)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    //check time span since the application was paused
    public bool CheckOfferTimeSpan() {
        // Same preconditions as CheckPausedTimeSpan with a 600-second limit: 600 seconds gives
        // false, 601 gives true.
        if (ApplicationVO.fte_complete &&  ApplicationVO.lastPausedTimeStamp > 0) {
            int timespan = Utils.ToUnixTime(System.DateTime.Now) - ApplicationVO.lastPausedTimeStamp;
            if (timespan > MAX_OFFER_TIME) {
                return true;
            }
            else {
                return false;
            }
        }
        else {
            return false;
        }
    }
    public bool OfflineMode
    {
        // The getter reads only the HTTP connection's flag.
        get { return DServerConnection.instance.OfflineMode; }

        set
        {
            // Sets both the HTTP connection and the socket connection, so they stay in the same
            // mode.
            DServerConnection.instance.OfflineMode = value;
            SocketConnection.OfflineMode = value;
        }

    }

    //生成cache文件 文件名以naid、上次连接过的app版本、本次连接的server版本、json类型的组合
    public static string JsonCacheFileName(string[] nameParams)
    {
        // Joins the parts with underscores; for example, {"12", "8.3.0", "5", "items"} becomes
        // "12_8.3.0_5_items".
        return string.Join("_", nameParams);
    }


    //保存本地cache文件
    public static void SaveJsonCache(string jsonType, string cacheName, string jsonString)
    {
        // Writes the JSON text to the cache path built from the type and the cache name.
        FileSystem.WriteToCacheFile(jsonType, FileSystem.CacheFilePath(jsonType, cacheName), jsonString, true);

    }
    #region timestamps_profile
    /// <summary>
    /// Static and shared across instances; created on the first SaveTimestampPoint call.
    /// </summary>
    private static List<string> timestampList;
    public static void SaveTimestampPoint(string comment)
    {
        if (timestampList == null)
        {
            timestampList = new List<string>();
        }
        // Each entry is "comment:ticks", using the raw Stopwatch tick count rather than seconds.
        timestampList.Add(comment + ":" + System.Diagnostics.Stopwatch.GetTimestamp());
    }
 
    // call on main quit-application or other place need export timestamp points
    public static void ExportTimestampPoint()
    {
        // Writes every entry joined with "|" to the timestamps cache file. SaveTimestampPoint must
        // have run at least once, because the list stays null until then.
        FileSystem.WriteToCacheFile("timestamps",
            FileSystem.CacheFilePath("timestamps", "timestamps"),
            string.Join("|", timestampList.ToArray()), true);

    }
    #endregion
}
