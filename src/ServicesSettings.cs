/*
 * Services section of the settings list. Awake shows the gift code button and enlarges the
 * background only when the application proxy reports the gift code feature as open. Start fills
 * the localized labels and hides all four arrow sprites. Each button callback forwards the click
 * to its own event with empty arguments.
 */
using UnityEngine;

using System;

using PrivetorUtilities;

public class ServicesSettings : MonoBehaviour {
	public UIButton btnPushNotification;
	
	public UISprite bg;
	public UIButton btnAccount;
	
	public UILabel lblServices;
	public UILabel lblNotifications;
	public UILabel lblAccount;
	public UILabel lblFBSNS;
	
	public UISprite arrow1;
	public UISprite arrow2;
	public UISprite arrow3;
	public UISprite arrow4;
	
	public GameObject btnGiftGode;
	public UILabel lblGiftGode;
	
	public event EventHandler OnPushNotificationHandler;
	public event EventHandler OnLoginAccountHandler;
	public event EventHandler OnFaceBookLoginHandler;
	public event EventHandler OnGiftGodeHandler;	
		
	void Awake() {
		// The proxy is looked up by name and cast; it must be registered before this Awake runs.
		ApplicationProxy proxy = ApplicationFacade.Instance.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
		if(proxy.IsOpenGiftGode)
		{
			lblGiftGode.text = DI18n.T("dialogs.settings.giftcode");

			btnGiftGode.SetActive(true);
			// Only the y scale changes, to 240, to make room for the extra button.
			bg.transform.localScale = new Vector3(bg.transform.localScale.x, 240, bg.transform.localScale.z);
		}
	}
	
	public void Start() {
		
		lblServices.text = DI18n.T("dialogs.settings.services");
		lblNotifications.text = DI18n.T("dialogs.settings.pushnotification");
		// The account label key depends on the platform flag.
		lblAccount.text = DI18n.T(ApplicationVO.IsWeltevelPlatform? "dialogs.settings.gaeaaccount" : "dialogs.settings.account");
		lblFBSNS.text = DI18n.T("dialogs.settings.facebooktitle");

		if (arrow1 != null)
			arrow1.gameObject.SetActive(false);
		
		if (arrow2 != null)
			arrow2.gameObject.SetActive(false);
		
		if (arrow3 != null)
			arrow3.gameObject.SetActive(false);

		if (arrow4 != null)
			arrow4.gameObject.SetActive(false);
	}

	/// <summary>
	/// These callbacks invoke their events directly, so a listener must be attached before the
	/// matching button is pressed.
	/// </summary>
	void OnPushNotification() {
		OnPushNotificationHandler(this, EventArgs.Empty);
	}
	
	void OnLoginAccount() {
		OnLoginAccountHandler(this, EventArgs.Empty);
	}
	
	void OnFaceBookLogin() {
		OnFaceBookLoginHandler(this, EventArgs.Empty);
	}

	void OnGiftGodeArea()
	{
		OnGiftGodeHandler(this, EventArgs.Empty);
	}

}
