/*
 * Drives the settings dialog. When the dialog is created, it wires events from the settings list,
 * language, device, notification, account and Facebook panels to handlers. Each handler opens
 * another page of the dialog, updates GameSettings or a proxy, posts a request through
 * DServerConnection, or opens an external page. Back navigation is handled in one GoBack delegate,
 * which sends some page IDs to fixed pages and all others to the previous page. The language
 * table's row callbacks, the radio check handler and the apply handler all share lanKeys and
 * selectIndex, so SetLanguageList must run before the table asks for rows. Facebook login results
 * are filtered per user id through callDic before the profile is posted, and a successful post
 * broadcasts update_facebook_info, which this mediator also listens for to refresh its own
 * Facebook panel.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;
using WooCode.Security;
using PureMVC.Interfaces;
using System.Text;
using Facebook.MiniJSON;

/// <summary>
/// Registered under NAME and bound to the settingsDialog view; DialogContentComponent gives typed
/// access to the SettingsDialog pages used throughout.
/// </summary>
public class SettingsDialogMediator : DialogMediator<SettingsDialog>
{
	public new const string NAME = "settingsDialogMediator";

	/// <summary>
	/// Used only by GetMappedLanguageString to turn a game language code into the code sent in the
	/// help-center query. Matching is by prefix, so a value like "en-GB" yields "en-us", and a code
	/// with no matching prefix is passed through unchanged.
	/// </summary>
	private static readonly Dictionary<string, string> weltevelLanguageMapping = new Dictionary<string, string>
	{
		{"en", "en-us"},
		{"zh-Hans", "zh-cn"},
		{"zs", "zh-cn"},
		{"zh-Hant", "zh-tw"},
		{"zt", "zh-tw"},
		{"ja", "ja"},
		{"ko", "ko"},
		{"vi", "vi"},
		{"nl", "nl"},
		{"fr", "fr-be"},
		{"ru", "ru"},
		{"es", "es-419"},
		{"de", "de"}
	};

	private ApplicationProxy applicationProxy;

	/// <summary>
	/// HD choice from the last device check. It is stored before the confirmation is shown, so
	/// RefreshGame, the confirm callback, can log hd or sd from it.
	/// </summary>
	private bool deviceHd;

	/// <summary>
	/// Per-Facebook-id counter. 0 means the profile may still be posted, and 1 is set by the second
	/// delegate passed to the save post. The dictionary is cleared whenever a login is started from
	/// the Facebook button.
	/// </summary>
	private Dictionary<string, int> callDic = new Dictionary<string, int>();

	/// <summary>
	/// Language codes shown in the language table: the current game language first, then each
	/// distinct value of GameSettings.languageMapping.
	/// </summary>
	private List<string> lanKeys;

	/// <summary>
	/// Index into lanKeys of the checked language row, or -1 for none. It is reset to -1 each time
	/// the language page opens, so the current language is found again while cells load.
	/// </summary>
	private int selectIndex = -1;

	/// <summary>
	/// True when the forgot-password page was reached from the change-password page. GoBack then
	/// returns to the previous page instead of the login page, and clears the flag.
	/// </summary>
	private bool isInModifyChangePwdForForgotPwd;

	public SettingsDialogMediator() : base(NAME, "settingsDialog")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// Cached for the Privetor login, signup and change-account handlers.
		applicationProxy = base.Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
		SettingsList list = DialogContentComponent.SettingsPanel.list;
		list.InitUI();
		// Builds lanKeys before the table view's row callbacks are assigned further down.
		SetLanguageList();
		DialogContentComponent.NotificationDetails.InitUI();
		// Both account panels are placed at the same local offset inside the dialog.
		DialogContentComponent.PrivetorAccountPanel.group.transform.localPosition = new Vector3(35f, -50f, 0f);
		DialogContentComponent.PrivetorLoginPanel.group.transform.localPosition = new Vector3(35f, -50f, 0f);
		DialogContentComponent.PrivetorLoginPanel.btnBackHome.gameObject.SetActive(false);
		list.AboutSettings.lblVersion.text = "8.3.0";
		list.GeneralSettings.ActivateMusicHandler += HandleDialogContentComponentSettingsPanellistGeneralSettingsActivateMusicHandler;
		list.GeneralSettings.ActivateSFXHandler += HandleDialogContentComponentSettingsPanellistGeneralSettingsActivateSFXHandler;
		list.GeneralSettings.SetLanguageHandler += HandleSetLanguageHandler;
		list.GeneralSettings.SetDeviceHandler += HandleSetDeviceHandler;
		list.AboutSettings.PrivacyHandler += HandleDialogContentComponentSettingsPanellistAboutSettingsPrivacyHandler;
		list.AboutSettings.ServiceHandler += HandleDialogContentComponentSettingsPanellistAboutSettingsServiceHandler;
		list.AboutSettings.VersionHandler += HandleDialogContentComponentSettingsPanellistAboutSettingsVersionHandler;
		list.ServicesSettings.OnLoginAccountHandler += HandleDialogContentComponentSettingsPanellistServicesSettingsOnLoginAccountHandler;
		list.ServicesSettings.OnPushNotificationHandler += HandleDialogContentComponentSettingsPanellistServicesSettingsOnPushNotificationHandler;
		list.ServicesSettings.OnFaceBookLoginHandler += HandleOnFaceBookLoginHandler;
		list.ServicesSettings.OnGiftGodeHandler += HandleOnGiftGodeHandler;
		list.HelpSettings.OnBugHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnBugHandler;
		list.HelpSettings.OnSuggestHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnSuggestHandler;
		list.HelpSettings.OnQuestionsHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnQuestionsHandler;
		list.HelpSettings.OnRefreshHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnRefreshHandler;
		list.HelpSettings.OnSupportHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnSupportHandler;
		list.HelpSettings.OnForumsHandler += HandleDialogContentComponentSettingsPanellistHelpSettingsOnForumsHandler;
		DialogContentComponent.FaceBookSettings.OnFaceBookHandler += HandleOnFaceBookHandler;
		// Success and error handlers are attached only when FBAPI reports that its login handlers
		// are not yet initialized.
		if (!FBAPI.Instance.LoginHandlerInit)
		{
			FBAPI.Instance.LoginSuccessHandler += HandleLoginSuccessHandler;
			FBAPI.Instance.LoginErrorHandler += HandleLoginErrorHandler;
		}
		FBAPI.Instance.CanLogin = true;
		DialogContentComponent.LanguagePanel.SettingLanguageHandler += HandleSettingLanguageHandler;
		// The language table pulls its row count and cells from this mediator on demand, reading
		// lanKeys and selectIndex at that time.
		DialogContentComponent.LanguagePanel.tableView.numOfRows = GetLanguageTotalNum;
		DialogContentComponent.LanguagePanel.tableView.itemForRowAtIndexPath = CellOfLanguageList;
		DialogContentComponent.DeviceSettings.deviceCheck = HandleDeviceHdCheck;
		DialogContentComponent.NotificationDetails.OnCityNotificationHandler += HandleDialogContentComponentNotificationDetailsOnCityNotificationHandler;
		DialogContentComponent.PrivetorAccountPanel.OnCreateHandler += HandleDialogContentComponentPrivetorAccountPanelOnCreateHandler;
		DialogContentComponent.PrivetorAccountPanel.OnLoginHandler += HandleDialogContentComponentPrivetorAccountPanelOnLoginHandler;
		DialogContentComponent.PrivetorAccountPanel.OnGuestHandler += HandleDialogContentComponentPrivetorAccountPanelOnGuestHandler;
		DialogContentComponent.PrivetorAccountPanel.OnChangePassword += HandleDialogContentComponentPrivetorAccountPanelOnChangePwdHandler;
		DialogContentComponent.PrivetorAccountPanel.OnChangeAccountHandler += HandleDialogContentComponentPrivetorAccountPanelOnChangeAccount;
		DialogContentComponent.PrivetorLoginPanel.OnLoginHandler += HandleDialogContentComponentPrivetorLoginPanelOnLoginHandler;
		DialogContentComponent.PrivetorLoginPanel.OnForgotPwdHandler += HandleDialogContentComponentPrivetorForgotPwdHandler;
		// On every page change, the dialog shows the close button on page index 0 and the back
		// button on any other page. Opening the language page also resets selectIndex and reloads
		// the table, so the checked row is recomputed from the current game language.
		DialogContentComponent.PageOpened += delegate(object sender, UIPageDataContainer.PageOpenedEventArgs e)
		{
			(Dialog as MainDialog).HasGoBackButton = DialogContentComponent.CurrentPageIndex != 0;
			(Dialog as MainDialog).HasCloseButton = DialogContentComponent.CurrentPageIndex == 0;
			if (e.PageID == "SettingsLanguagePanel")
			{
				selectIndex = -1;
				DialogContentComponent.LanguagePanel.tableView.ReloadData();
			}
		};
		DialogContentComponent.AccountForgotPanel.onSendMailForGot = HandleDialogContentComponentPrivetorAccountForgotPanelOnSendHandler;
		DialogContentComponent.PrivetorChangePwdPanel.onChangePassword = HandleDialogContentComponentPrivetorChangePwdOnChange;
		DialogContentComponent.PrivetorChangePwdPanel.onForgotPassword = HandleDialogContentComponentPrivetorForgotPwdHandler;
		DialogContentComponent.PrivetorChangeAccountPanel.OnChangeAccountAction = HandleDialogContentComponentPrivetorAccountPanelOnChangeAccount;
		(Dialog as MainDialog).GoBack += delegate
		{
			// The account and Facebook detail pages go back to the settings list, and the login
			// and change-password pages go to the account page. The forgot page goes to the login
			// page unless it was reached from change password. Every other page goes to the
			// previous page.
			if (DialogContentComponent.CurrentPageID == "privetorAccountPanel")
			{
				DialogContentComponent.OpenPage("settingsPanel");
			}
			else if (DialogContentComponent.CurrentPageID == "facebookDetailsPanel")
			{
				DialogContentComponent.OpenPage("settingsPanel");
			}
			else if (DialogContentComponent.CurrentPageID == "PrivetorAccountForgotPanel")
			{
				if (isInModifyChangePwdForForgotPwd)
				{
					isInModifyChangePwdForForgotPwd = false;
					DialogContentComponent.OpenPreviousPage();
				}
				else
				{
					DialogContentComponent.OpenPage("PrivetorAccountLoginPanel");
				}
			}
			else if (DialogContentComponent.CurrentPageID == "PrivetorAccountLoginPanel")
			{
				DialogContentComponent.OpenPage("privetorAccountPanel");
			}
			else if (DialogContentComponent.CurrentPageID == "PrivetorChangePassWord")
			{
				DialogContentComponent.OpenPage("privetorAccountPanel");
			}
			else
			{
				DialogContentComponent.OpenPreviousPage();
			}
		};
	}

	private void HandleOnFaceBookHandler(object sender, EventArgs e)
	{
		// Starts a login only when not already connected. Clearing callDic first lets the next
		// success event for any id post the profile again.
		if (!ApplicationVO.facebook_connected)
		{
			callDic.Clear();
			FBAPI.Instance.Login();
		}
	}

	private void HandleLoginErrorHandler(object sender, FBAPI.FBEventArgs e)
	{
	}

	private void HandleLoginSuccessHandler(object sender, FBAPI.FBEventArgs e)
	{
		FBResult body = e.body;
		// The login result text is parsed as a JSON object. Each profile field falls back to an
		// empty string when its key is absent, and a missing id becomes the empty-string key in
		// callDic.
		Dictionary<string, object> dictionary = Json.Deserialize(body.Text) as Dictionary<string, object>;
		string fbId = ((!dictionary.ContainsKey("id")) ? string.Empty : dictionary["id"].ToString());
		if (!callDic.ContainsKey(fbId))
		{
			callDic.Add(fbId, 0);
		}
		// Posts only while the counter for this id is 0. Once the second Post delegate sets it to
		// 1, later success events for the same id post nothing until the Facebook button clears
		// callDic.
		if (callDic[fbId] <= 0)
		{
			Dictionary<string, IDictionary<string, string>> postBody = new Dictionary<string, IDictionary<string, string>>();
			// The assignment expression yields the new inner dictionary, so fbInfo and
			// postBody["info"] are the same object. Fields written below land in the posted
			// body.
			Dictionary<string, string> fbInfo = (Dictionary<string, string>)(postBody["info"] = new Dictionary<string, string>());
			fbInfo["user_facebook_id"] = fbId;
			fbInfo["user_name"] = ((!dictionary.ContainsKey("username")) ? string.Empty : dictionary["username"].ToString());
			fbInfo["first_name"] = ((!dictionary.ContainsKey("first_name")) ? string.Empty : dictionary["first_name"].ToString());
			fbInfo["middle_name"] = ((!dictionary.ContainsKey("middle_name")) ? string.Empty : dictionary["middle_name"].ToString());
			fbInfo["last_name"] = ((!dictionary.ContainsKey("last_name")) ? string.Empty : dictionary["last_name"].ToString());
			fbInfo["gender"] = ((!dictionary.ContainsKey("gender")) ? string.Empty : dictionary["gender"].ToString());
			fbInfo["email"] = ((!dictionary.ContainsKey("email")) ? string.Empty : dictionary["email"].ToString());
			fbInfo["locale"] = ((!dictionary.ContainsKey("locale")) ? string.Empty : dictionary["locale"].ToString());
			fbInfo["birthday"] = ((!dictionary.ContainsKey("birthday")) ? string.Empty : dictionary["birthday"].ToString());
			fbInfo["link"] = ((!dictionary.ContainsKey("link")) ? string.Empty : dictionary["link"].ToString());
			// The hometown and location values are sent as country and city, each converted with
			// ToString.
			fbInfo["country"] = ((!dictionary.ContainsKey("hometown")) ? string.Empty : dictionary["hometown"].ToString());
			fbInfo["city"] = ((!dictionary.ContainsKey("location")) ? string.Empty : dictionary["location"].ToString());
			DServerConnection.instance.Post<FacebookResponse>("player/save_facebook_info", postBody, delegate(FacebookResponse response)
			{
				// After the save post succeeds, the connection flag is set and the item changes in
				// the response are applied to the player. update_facebook_info is then broadcast,
				// and HandleDialogNotification receives it to refresh the Facebook panel.
				ApplicationVO.facebook_connected = true;
				PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
				ApplicationFacade.Instance.SendNotification("update_facebook_info");
			}, delegate
			{
				callDic[fbId] = 1;
			}, true, true, true);
		}
	}

	private void HandleOnFaceBookLoginHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("facebookDetailsPanel");
	}

	private void HandleOnGiftGodeHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("GiftGodePanel");
	}

	private void SetLanguageList()
	{
		// Example: if the game language is "de" and the mapping values are "en", "de", "fr",
		// lanKeys becomes ["de", "en", "fr"], with the repeated "de" skipped.
		lanKeys = new List<string>();
		lanKeys.Add(GameSettings.getGameLanguage());
		foreach (string value in GameSettings.languageMapping.Values)
		{
			if (lanKeys.IndexOf(value) == -1)
			{
				lanKeys.Add(value);
			}
		}
	}

	private int GetLanguageTotalNum(TableView tableView)
	{
		return lanKeys.Count;
	}

	/// <summary>
	/// Returns null for an index at or past lanKeys.Count. A reused cell keeps its check handler
	/// and radio-button root, so both are set only when a new cell is created from the panel
	/// template.
	/// </summary>
	private ListItem CellOfLanguageList(TableView tableView, int index)
	{
		if (index < lanKeys.Count)
		{
			SettingLanguageItem settingLanguageItem = tableView.DequeueReusableItem(SettingLanguageItem.TypeName) as SettingLanguageItem;
			if (settingLanguageItem == null)
			{
				settingLanguageItem = tableView.CreatNewItem(DialogContentComponent.LanguagePanel.itemTemplate) as SettingLanguageItem;
				settingLanguageItem.cbxSettings.radioButtonRoot = DialogContentComponent.LanguagePanel.transform;
				settingLanguageItem.checkHandler += HandlecheckHandler;
			}
			// While nothing is selected, the first row whose code equals the current game language
			// becomes selected. With lanKeys built by SetLanguageList, that is row 0.
			if (selectIndex == -1 && GameSettings.getGameLanguage() == lanKeys[index])
			{
				selectIndex = index;
			}
			settingLanguageItem.cbxSettings.isChecked = index == selectIndex;
			settingLanguageItem.Data = lanKeys[index];
			return settingLanguageItem;
		}
		return null;
	}

	private void HandlecheckHandler(object sender, ListItem.ItemEventArgs e)
	{
		SettingLanguageItem settingLanguageItem = sender as SettingLanguageItem;
		// Keeps the selected row from being unchecked: if it reports unchecked, it is checked
		// again, so a tap on it leaves the selection as it was.
		if (!settingLanguageItem.cbxSettings.isChecked && selectIndex == settingLanguageItem.ItemIndex)
		{
			settingLanguageItem.cbxSettings.isChecked = true;
		}
		// A checked row becomes the selection. An unchecked row that was not the selection clears
		// selectIndex to -1.
		if (settingLanguageItem.cbxSettings.isChecked)
		{
			selectIndex = settingLanguageItem.ItemIndex;
		}
		else
		{
			selectIndex = -1;
		}
	}

	private void HandleSettingLanguageHandler(object sender, EventArgs e)
	{
		// Acts only on a real change. Nothing happens with no selection or when the selected code
		// is already the game language; otherwise the language is saved and refreshGame is sent.
		if (selectIndex != -1 && lanKeys[selectIndex] != GameSettings.getGameLanguage())
		{
			GameSettings.setGameLanguage(lanKeys[selectIndex]);
			SendNotification("refreshGame");
		}
	}

	/// <summary>
	/// Overload assigned as the change-password panel's forgot callback. It sets the flag so that
	/// GoBack from the forgot page returns to change password.
	/// </summary>
	private void HandleDialogContentComponentPrivetorForgotPwdHandler()
	{
		isInModifyChangePwdForForgotPwd = true;
		DialogContentComponent.OpenPage("PrivetorAccountForgotPanel");
	}

	/// <summary>
	/// Overload for the login panel's forgot event. It leaves the flag as it is, so GoBack normally
	/// leads to the login page.
	/// </summary>
	private void HandleDialogContentComponentPrivetorForgotPwdHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("PrivetorAccountForgotPanel");
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnChangePwdHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("PrivetorChangePassWord");
		// Fills the change-password page with the stored email after opening it.
		DialogContentComponent.PrivetorChangePwdPanel.SetCurrentEmail(GameSettings.GetEmail());
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnChangeAccount(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("PrivetorChangeAccount");
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnGuestHandler(object sender, EventArgs e)
	{
		// The guest choice only leaves for the settings list when the account page is the current
		// page.
		if (DialogContentComponent.CurrentPageID == "privetorAccountPanel")
		{
			DialogContentComponent.OpenPage("settingsPanel");
		}
	}

	private void HandleDialogContentComponentPrivetorLoginPanelOnLoginHandler(object sender, EventArgs e)
	{
		// The event body is read as an integer: 1 calls SignupPrivetor, 0 calls LoginPrivetor, and
		// any other value does nothing. Both use the text currently in the email and password
		// fields.
		ListItem.ItemEventArgs itemEventArgs = e as ListItem.ItemEventArgs;
		string email = DialogContentComponent.PrivetorLoginPanel.txtEmail.text;
		string password = DialogContentComponent.PrivetorLoginPanel.txtPwd.text;
		switch (Convert.ToInt32(itemEventArgs.body))
		{
		case 1:
			applicationProxy.SignupPrivetor(email, password, false);
			break;
		case 0:
			applicationProxy.LoginPrivetor(email, password, false);
			break;
		}
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnLoginHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("PrivetorAccountLoginPanel", 1);
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnCreateHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("PrivetorAccountLoginPanel", 0);
	}

	private void HandleDialogContentComponentSettingsPanellistServicesSettingsOnLoginAccountHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("privetorAccountPanel");
	}

	private void HandleDialogContentComponentNotificationDetailsOnCityNotificationHandler(object sender, EventArgs e)
	{
		NotificationProxy notificationProxy = Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
		// The first checkbox of the notification page controls city job notifications. Checking it
		// resumes them and saves true; unchecking it clears them and saves false.
		if (DialogContentComponent.NotificationDetails.cbx0.isChecked)
		{
			notificationProxy.ResumeCityJobNotification();
			GameSettings.SetCityNotification(true);
		}
		else
		{
			notificationProxy.ClearCityJobNotification();
			GameSettings.SetCityNotification(false);
		}
	}

	private void HandleDialogContentComponentSettingsPanellistServicesSettingsOnPushNotificationHandler(object sender, EventArgs e)
	{
		if (DialogContentComponent != null)
		{
			// Opens the page by its position, index 1, rather than by page ID.
			DialogContentComponent.OpenPageAt(1, null);
		}
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnSupportHandler(object sender, EventArgs e)
	{
		Application.OpenURL(GameSettings.CONTACK_SUPPORT);
	}

	private void HandleDialogContentComponentPrivetorChangePwdOnChange(string oldPwd, string newPwd)
	{
		// Both passwords are XXTea-encrypted to strings before posting. On success, the account
		// page is reopened and the localized confirmation text is shown through ShowError.
		string encryptedOldPwd = XXTea.EncryptToString(oldPwd);
		string encryptedNewPwd = XXTea.EncryptToString(newPwd);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("password", encryptedOldPwd);
		dictionary.Add("new_password", encryptedNewPwd);
		DServerConnection.instance.Post<BaseVO>("users/change_password", dictionary, delegate(BaseVO vo)
		{
			DialogContentComponent.OpenPage("privetorAccountPanel");
			string message = DI18n.T("dialogs.settings.account_change_password");
			ShowError(message);
		}, null, true, false, false, true);
	}

	private void HandleDialogContentComponentPrivetorAccountPanelOnChangeAccount(string email, string password)
	{
		// Logging in with the email already stored asks for confirmation first and logs in only
		// when it is confirmed. Any other email logs in directly.
		if (email == GameSettings.GetEmail())
		{
			ConfirmationVO request = new ConfirmationVO(DI18n.T("dialogs.settings.same_id"), string.Empty, true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, delegate
			{
				applicationProxy.LoginPrivetor(email, password, false);
			});
			SendNotification("showConfirmation", request);
		}
		else
		{
			applicationProxy.LoginPrivetor(email, password, false);
		}
	}

	private void HandleDialogContentComponentPrivetorAccountForgotPanelOnSendHandler(string email)
	{
		// Checks run before any request: an empty email, and one rejected by
		// PrivetorLoginPanel.IsEmail, each show a localized warning and return.
		if (string.IsNullOrEmpty(email))
		{
			string message = DI18n.T("dialogs.settings.warning-email-empty");
			ShowError(message);
			return;
		}
		if (!PrivetorLoginPanel.IsEmail(email))
		{
			string message2 = DI18n.T("dialogs.settings.warning-email-notright");
			ShowError(message2);
			return;
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// The address is sent XXTea-encrypted. On success, a localized notice that the mail was
		// sent is shown.
		dictionary.Add("email_address", XXTea.EncryptToString(email));
		DServerConnection.instance.Post<BaseVO>("users/forget_password", dictionary, delegate
		{
			string message3 = DI18n.T("dialogs.settings.send_password_email");
			ShowError(message3);
		}, null, true, false, false, true);
	}

	private void ShowError(string message)
	{
		// Used for success notices as well as warnings. It wraps the message in a ConfirmationVO
		// and sends showConfirmation through the application facade.
		ConfirmationVO request = new ConfirmationVO(message, string.Empty, true, 2u);
		ApplicationFacade.Instance.SendNotification("showConfirmation", request);
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnSuggestHandler(object sender, EventArgs e)
	{
		int id = PlayerProxy.Instance.PlayerVO.id;
		int realm_id = PlayerProxy.Instance.PlayerVO.realm_id;
		string name = PlayerProxy.Instance.PlayerVO.name;
		// Hands the player's id, name and realm, together with LocaleUtil.UservoiceHash, to the
		// native side.
		NativeCaller.OpenUserVoice(id, name, realm_id, LocaleUtil.UservoiceHash);
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnRefreshHandler(object sender, EventArgs e)
	{
		SendNotification("refreshGame");
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnQuestionsHandler(object sender, EventArgs e)
	{
		if (DialogContentComponent != null)
		{
			DialogContentComponent.OpenPageAt(4, null);
		}
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnForumsHandler(object sender, EventArgs e)
	{
		// A Korean system language opens the Korean forum address; any other language opens the
		// default forum.
		if (NativeCaller.GetSystemLanguage() == "ko")
		{
			Application.OpenURL(GameSettings.ForumsURL_Korean);
		}
		else
		{
			Application.OpenURL(GameSettings.ForumsURL);
		}
	}

	private string GetMappedLanguageString(string sysLang)
	{
		// Returns the value for the first key that sysLang starts with, otherwise sysLang itself.
		// For example, "zh-Hant" returns "zh-tw", and "pt" returns "pt".
		foreach (KeyValuePair<string, string> item in weltevelLanguageMapping)
		{
			if (sysLang.StartsWith(item.Key))
			{
				return item.Value;
			}
		}
		return sysLang;
	}

	private void HandleDialogContentComponentSettingsPanellistHelpSettingsOnBugHandler(object sender, EventArgs e)
	{
		string text = "https://helpcenter.publisher.example/index.php/help/index?data=";
		// Builds an ampersand-separated query of player, device, session and spend fields, each
		// inserted with string.Format. The language is passed through GetMappedLanguageString
		// first.
		string helpQuery = "game_id=40089&gameshort=DHD&" + string.Format("naid={0}&", ApplicationVO.naid) + string.Format("user_id={0}&", ApplicationVO.playerId) + string.Format("player_id={0}&", ApplicationVO.sessionId) + string.Format("os_system={0}&", PrivetorUtilities.Utils.GetOSSystem()) + string.Format("os_version={0}&", PrivetorUtilities.Utils.GetOSVersion()) + string.Format("device_model={0}&", SystemInfo.deviceModel) + string.Format("device_id={0}&", ApplicationVO.mobileID) + string.Format("carrier={0}&", NativeCaller.Carrier()) + string.Format("language={0}&", GetMappedLanguageString(GameSettings.getGameLanguage())) + string.Format("player_name={0}&", PlayerProxy.Instance.PlayerVO.name) + "game_network_name=android&game_network_id=4&" + string.Format("shard={0}&", PlayerProxy.Instance.PlayerVO.realm_name) + string.Format("date_joined={0}&", PlayerProxy.Instance.PlayerVO.installed_at) + string.Format("lifetime_spend={0}&", PlayerProxy.Instance.PlayerVO.cents_spent) + string.Format("release={0}", "8.3.0");
		// The signature is the lowercased MD5 of the query with a token parameter appended. Only
		// the sign value is added to the query that is sent, not the token.
		string mD5Hash = PrivetorLab.Util.KUtil.getMD5Hash(helpQuery + "&token=YOUR_HELPCENTER_TOKEN");
		mD5Hash = mD5Hash.ToLower();
		helpQuery += string.Format("&sign={0}", mD5Hash);
		// The signed query is turned into bytes with Encoding.Default and Base64-encoded. It is
		// made URL-safe by replacing + with -, / with _ and dropping = padding, then appended to
		// the help-center base address.
		byte[] bytes = Encoding.Default.GetBytes(helpQuery);
		string encodedQuery = Convert.ToBase64String(bytes);
		encodedQuery = encodedQuery.Replace("+", "-").Replace("/", "_").Replace("=", string.Empty);
		Application.OpenURL(text + encodedQuery);
	}

	private void HandleDialogContentComponentSettingsPanellistAboutSettingsServiceHandler(object sender, EventArgs e)
	{
		// A German game language opens a separate terms page; every other language opens the
		// English one.
		if (GameSettings.getGameLanguage() == "de")
		{
			Application.OpenURL("https://terms.publisher.example/de");
		}
		else
		{
			Application.OpenURL("http://www.publisher.example/en/termsofuse");
		}
	}

	private void HandleDialogContentComponentSettingsPanellistAboutSettingsPrivacyHandler(object sender, EventArgs e)
	{
		Application.OpenURL("http://www.publisher.example/en/privacy");
	}

	private void HandleDialogContentComponentSettingsPanellistAboutSettingsVersionHandler(object sender, EventArgs e)
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		// The version button opens a page of the info bar dialog rather than a page inside this
		// dialog.
		dialogsProxy.OpenDialog("infoBarDlg", "versionpageid", false);
	}

	private void HandleDialogContentComponentSettingsPanellistGeneralSettingsActivateSFXHandler(object sender, EventArgs e)
	{
		// Saves the SFX setting and mutes the SFX channel when unchecked. It then posts a log
		// entry with sound set to 1 or 0; the response callback does nothing.
		bool isChecked = DialogContentComponent.SettingsPanel.list.GeneralSettings.cbxSfx.isChecked;
		if (isChecked)
		{
			GameSettings.SetSFX(true);
		}
		else
		{
			GameSettings.SetSFX(false);
		}
		SetSoundChannelMuteStatus(SoundChannel.SFX, !isChecked);
		Dictionary<string, IDictionary<string, string>> dictionary = new Dictionary<string, IDictionary<string, string>>();
		Dictionary<string, string> logEntry = new Dictionary<string, string>();
		logEntry.Add("naid", GameSettings.GetNaID());
		logEntry.Add("mobile_id", ApplicationVO.mobileID);
		logEntry.Add("sound", (!isChecked) ? "0" : "1");
		logEntry.Add("type", "setting");
		dictionary.Add("log", logEntry);
		// The naid is sent both in the query string and inside the log entry.
		DServerConnection.instance.Post<BaseVO>("log?naid=" + GameSettings.GetNaID(), dictionary, delegate
		{
		}, null, false, false, false);
	}

	private void HandleSetLanguageHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("SettingsLanguagePanel");
	}

	private void HandleSetDeviceHandler(object sender, EventArgs e)
	{
		DialogContentComponent.OpenPage("deviceDetailsPanel");
		DialogContentComponent.DeviceSettings.Open();
	}

	private void HandleDeviceHdCheck(bool b)
	{
		// deviceHd is stored first because RefreshGame reads it. Both branches use the same
		// confirm and cancel callbacks and differ only in the description text. Cancel reverts the
		// device panel through CancelDeviceCheck.
		deviceHd = b;
		ConfirmationVO request;
		if (b)
		{
			request = new ConfirmationVO(DI18n.T("confirm.change-hd.description"), DI18n.T("common.confirm"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, RefreshGame, CancelDeviceCheck);
		}
		else
		{
			request = new ConfirmationVO(DI18n.T("confirm.change-sd.description"), DI18n.T("common.confirm"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, string.Empty, RefreshGame, CancelDeviceCheck);
		}
		SendNotification("showConfirmation", request);
	}

	private void RefreshGame()
	{
		// Posts a log entry recording hd or sd from deviceHd, then sends refreshGame.
		Dictionary<string, IDictionary<string, string>> dictionary = new Dictionary<string, IDictionary<string, string>>();
		Dictionary<string, string> logEntry = new Dictionary<string, string>();
		logEntry.Add("naid", GameSettings.GetNaID());
		logEntry.Add("mobile_id", ApplicationVO.mobileID);
		logEntry.Add("hd_sd", (!deviceHd) ? "sd" : "hd");
		logEntry.Add("type", "setting");
		dictionary.Add("log", logEntry);
		DServerConnection.instance.Post<BaseVO>("log?naid=" + GameSettings.GetNaID(), dictionary, delegate
		{
		}, null, false, false, false);
		SendNotification("refreshGame");
	}

	private void CancelDeviceCheck()
	{
		DialogContentComponent.DeviceSettings.Revert();
	}

	private void HandleDialogContentComponentSettingsPanellistGeneralSettingsActivateMusicHandler(object sender, EventArgs e)
	{
		// Mirrors the SFX handler for the BGM channel, saving through SetMusic and logging the
		// value under music.
		bool isChecked = DialogContentComponent.SettingsPanel.list.GeneralSettings.cbxMusic.isChecked;
		if (isChecked)
		{
			GameSettings.SetMusic(true);
		}
		else
		{
			GameSettings.SetMusic(false);
		}
		SetSoundChannelMuteStatus(SoundChannel.BGM, !isChecked);
		Dictionary<string, IDictionary<string, string>> dictionary = new Dictionary<string, IDictionary<string, string>>();
		Dictionary<string, string> logEntry = new Dictionary<string, string>();
		logEntry.Add("naid", GameSettings.GetNaID());
		logEntry.Add("mobile_id", ApplicationVO.mobileID);
		logEntry.Add("music", (!isChecked) ? "0" : "1");
		logEntry.Add("type", "setting");
		dictionary.Add("log", logEntry);
		DServerConnection.instance.Post<BaseVO>("log?naid=" + GameSettings.GetNaID(), dictionary, delegate
		{
		}, null, false, false, false);
	}

	protected void SetSoundChannelMuteStatus(SoundChannel channel, bool muted)
	{
		// Looks up the sound proxy on each call instead of caching it.
		SoundProxy soundProxy = Facade.RetrieveProxy("sound") as SoundProxy;
		soundProxy.SetChannelMuteStatus(channel, muted);
	}

	public override IList<string> ListNotificationInterests()
	{
		// Adds update_facebook_info to the base class's interests, so HandleDialogNotification
		// receives it.
		IList<string> list = base.ListNotificationInterests();
		list.Add("update_facebook_info");
		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "update_facebook_info":
			// Refreshes the Facebook panel from the global connection flag, which the save post's
			// success callback sets.
			DialogContentComponent.FaceBookSettings.UpdateUI(ApplicationVO.facebook_connected);
			break;
		}
	}
}
