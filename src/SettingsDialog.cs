/*
 * Settings dialog built on SliderSwapPanel. At play time, Awake instantiates the sub-panels from
 * prefabs and registers them, together with the panels already in the scene, as pages under the
 * string IDs in PageID. OpenPageAt defers to the base and then refreshes the account, login and
 * Facebook pages by index.
 */
using UnityEngine;

public class SettingsDialog : SliderSwapPanel
{
	
	public SettingsPanel SettingsPanel;
	public NotificationSettingDetails NotificationDetails;
	public PrivetorAccountPanel PrivetorAccountPanelPrefab;
	public PrivetorLoginPanel PrivetorLoginPanelPrefab;
	public GiftGodePanel GiftGodePanelPrefab;

	/// <summary>
	/// The HideInInspector fields hold the runtime copies made from the matching prefab fields.
	/// </summary>
	[HideInInspector]
	public PrivetorAccountPanel PrivetorAccountPanel;
	[HideInInspector]
	public PrivetorLoginPanel PrivetorLoginPanel;
	public SettingsLanguagePanel LanguagePanelPrefab;
	[HideInInspector]
	public SettingsLanguagePanel LanguagePanel;
	[HideInInspector]
	public GiftGodePanel  GiftGodePanel;

	/// <summary>
	/// accountForgotPanel is the prefab and AccountForgotPanel its instance; the two names differ
	/// only by case.
	/// </summary>
	public PrivetorAccountForgotPanel accountForgotPanel;
	[HideInInspector]
	public PrivetorAccountForgotPanel   AccountForgotPanel;

	public PrivetorChangePasswordPanel PrivetorChangePwdPanelPrefab;
	[HideInInspector]
	public PrivetorChangePasswordPanel   PrivetorChangePwdPanel;

	public PrivetorChangeAccountPanel PrivetorChangeAccountPrefab;
	[HideInInspector]
	public PrivetorChangeAccountPanel   PrivetorChangeAccountPanel;

	public FaceBookSettingDetails FaceBookSettings;
	public DeviceSettingsDetail DeviceSettings;

	public class PageID
	{
		public const string SETTINGS_PANEL = "settingsPanel";
		public const string NOTIFICATION_DETAILS = "notification_details";
		public const string PRIVETOR_ACCOUNT_PANEL = "privetorAccountPanel";
		public const string PRIVETOR_ACCOUNT_LOGIN_PANEL = "PrivetorAccountLoginPanel";
		public const string SETTINGS_LANGUAGE_PANEL = "SettingsLanguagePanel";
		public const string FACEBOOK_DETAILS_PANEL = "facebookDetailsPanel";
		public const string DEVICE_DETAILS_PANEL = "deviceDetailsPanel";
		public const string GIFT_GODE_PANEL = "GiftGodePanel";
		public const string PRIVETOR_ACCOUNT_FORGOT = "PrivetorAccountForgotPanel";
		public const string PRIVETOR_CHANGE_PASSWORD = "PrivetorChangePassWord";
		public const string PRIVETOR_CHANGE_ACCOUNT = "PrivetorChangeAccount";
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// Pages are only instantiated and registered in play mode.
		if(Application.isPlaying)
			InitPages();
	}
	
	private void InitPages()
	{
		PrivetorAccountPanel = Instantiate(PrivetorAccountPanelPrefab) as PrivetorAccountPanel;
		PrivetorLoginPanel = Instantiate(PrivetorLoginPanelPrefab) as PrivetorLoginPanel;
		LanguagePanel = Instantiate(LanguagePanelPrefab) as SettingsLanguagePanel;
		GiftGodePanel = Instantiate(GiftGodePanelPrefab) as GiftGodePanel;
		AccountForgotPanel = Instantiate(accountForgotPanel) as PrivetorAccountForgotPanel;
		PrivetorChangePwdPanel = Instantiate(PrivetorChangePwdPanelPrefab) as PrivetorChangePasswordPanel;
		PrivetorChangeAccountPanel= Instantiate(PrivetorChangeAccountPrefab) as PrivetorChangeAccountPanel;

		// OpenPageAt's cases 2, 3 and 5 refer to the account, login and Facebook pages, which are
		// the third, fourth and sixth pages added here; keep the two in step when reordering.
		AddPage(PageID.SETTINGS_PANEL, null, SettingsPanel.gameObject);
		AddPage(PageID.NOTIFICATION_DETAILS, null, NotificationDetails.gameObject);
		AddPage(PageID.PRIVETOR_ACCOUNT_PANEL, null, PrivetorAccountPanel.gameObject);
		AddPage(PageID.PRIVETOR_ACCOUNT_LOGIN_PANEL, null, PrivetorLoginPanel.gameObject);
		AddPage(PageID.SETTINGS_LANGUAGE_PANEL, null, LanguagePanel.gameObject);
		AddPage(PageID.FACEBOOK_DETAILS_PANEL, null, FaceBookSettings.gameObject);
		AddPage(PageID.DEVICE_DETAILS_PANEL, null, DeviceSettings.gameObject);
		AddPage(PageID.GIFT_GODE_PANEL, null, GiftGodePanel.gameObject);
		AddPage(PageID.PRIVETOR_ACCOUNT_FORGOT, null, AccountForgotPanel.gameObject);
		AddPage(PageID.PRIVETOR_CHANGE_PASSWORD, null, PrivetorChangePwdPanel.gameObject);
		AddPage(PageID.PRIVETOR_CHANGE_ACCOUNT, null, PrivetorChangeAccountPanel.gameObject);

	}
	
	public override void OpenPageAt (int index, object data = null, bool playAnimation = true)
	{
		// The base opens the page first; the setup below runs afterward.
		base.OpenPageAt (index, data, playAnimation);
		switch (index) {
		// Pages 0, 1, 4 and any above 5 need no extra setup.
		case 0:
			break;
		case 1:
			break;
		case 2:
			PrivetorAccountPanel.InitUI(true);
			break;
		case 3:
			// Convert.ToInt32 turns null data into 0.
			PrivetorLoginPanel.InitUI(System.Convert.ToInt32(data));
			break;
		case 4:
			break;
		case 5:
			// The Facebook page is refreshed with the current connection flag each time it opens.
			FaceBookSettings.UpdateUI(ApplicationVO.facebook_connected);
			break;
		}
	}
}
