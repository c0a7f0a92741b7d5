/*
 * Account page of the login dialog, shown in one of two layouts. When GameSettings holds an email,
 * InitUI shows the signed-in view with that address. Otherwise it shows the sign-up view with
 * localized benefit texts and button captions, using Weltevel-specific keys on that platform.
 * Awake sets up the icons, the change-password group and the offer texture once, and InitUI runs
 * again each time the page opens. The button handlers forward to public events for the dialog's
 * owner.
 */
using UnityEngine;

using PrivetorUtilities;

public class PrivetorAccountPanel : MonoBehaviour
{
	public event System.EventHandler OnCreateHandler;

	public event System.EventHandler OnLoginHandler;

	public event System.EventHandler OnGuestHandler;

	public event System.EventHandler OnChangePassword;
	
	public event System.EventHandler OnChangeAccountHandler;
	
	public UIButton BtnCreate;
	
	public UIButton BtnLogin;
	
	public UIButton BtnGuest;
	
	public UILabel lblAccount;
	
	public UISprite ico0;
	
	public UISprite ico1;
	
	public UILabel lblCreateAccountDesc;
	
	public UILabel lblBenefit;
	
	public UILabel lblBenefitContent;
	
	public UILabel lblBenefitTip;
	
	public UILabel lblGuest;
	
	public UILabel lblSinedIn;
	
	public UILabel lblManage;
	
	public UILabel lblPrivetorWeb;
	
	public GameObject group;

	public GameObject createGroup;

	public GameObject bg;

	public GameObject changePwdGroup;

	public UITexture texture;

	private void Awake()
	{
		this.ico0.gameObject.SetActive (false);
		this.ico1.gameObject.SetActive (false);
		// The change-password controls exist only on the Weltevel platform.
		changePwdGroup.SetActive(ApplicationVO.IsWeltevelPlatform);
		 
		// The texture loads asynchronously, and the callback assigns it only when a texture
		// arrives, so a failed load leaves the current texture in place.
		AssetManager.Instance.LoadTexture("offer_0",delegate(Texture2D tex)
		                               	{
											if(tex)
              						  		this.texture.mainTexture=tex;
		                               	}, this.texture, "UITextures/icons/offer_0");
		 
	}
	
	private void OnDestroy()
	{
		// Drops the reference to the loaded texture when the panel is destroyed.
		texture.mainTexture = null;
	}
	public void InitUI(bool isSetting = false)
	{
		// A non-empty stored email counts as signed in, and an empty one selects the sign-up
		// layout.
		if (GameSettings.GetEmail () != string.Empty) {
			this.createGroup.SetActive (true);
			// When opened from settings, the background is recentred horizontally by setting its
			// local x to 0, keeping y and z.
			if(isSetting)
			{
				Vector3 t=bg.transform.localPosition;
				t.x=0;
				bg.transform.localPosition=t;
			}
			if(group!=null)
			this.group.SetActive (false);
			this.lblSinedIn.text = DI18n.T ("dialogs.login.signed") + " : ";
			this.lblAccount.text = GameSettings.GetEmail ();
			// On Weltevel the manage-account and website labels are blanked instead of hidden.
			this.lblManage.text = ApplicationVO.IsWeltevelPlatform ? string.Empty : DI18n.T("dialogs.login.manageaccount");
			this.lblPrivetorWeb.text = ApplicationVO.IsWeltevelPlatform ? string.Empty : DI18n.T("dialogs.login.kabamsite");
		} else {
			if (this.createGroup != null) {
				this.createGroup.SetActive (false);
			}
			this.group.SetActive (true);
			this.lblCreateAccountDesc.text = DI18n.T (ApplicationVO.IsWeltevelPlatform?"dialogs.login.create-gaeaaccount-desc":"dialogs.login.create-account-desc");
			this.lblBenefit.text = DI18n.T ("dialogs.login.benefit");
			this.lblBenefitContent.text = DI18n.T ("dialogs.login.benefit-content");
			this.lblBenefitTip.text = DI18n.T (ApplicationVO.IsWeltevelPlatform? "dialogs.login.create-gaeaaccount-tip" : "dialogs.login.create-account-tip");
			this.lblGuest.text = DI18n.T ("dialogs.login.guest");
			BtnLogin.GetComponentInChildren<UILabel>().text = DI18n.T(ApplicationVO.IsWeltevelPlatform ? "dialogs.settings.gaeaaccount-login": "dialogs.settings.account-login");
			BtnCreate.GetComponentInChildren<UILabel>().text = DI18n.T(ApplicationVO.IsWeltevelPlatform ? "dialogs.settings.gaeaaccount-create": "dialogs.settings.account-create");
		}
	}

	private void OnLogin()
	{
		OnCreateHandler (this, System.EventArgs.Empty);
	}

	private void OnCreate()
	{
		OnLoginHandler (this, System.EventArgs.Empty);
	}

	private void OnGuest()
	{
		OnGuestHandler (this, System.EventArgs.Empty);
	}

	private void OnChangePwd()
	{
		OnChangePassword (this, System.EventArgs.Empty);
	}
	

	private void OnChangeAccount()
	{
		if (OnChangeAccountHandler != null) {
			OnChangeAccountHandler (this, System.EventArgs.Empty);		
		}
	}

}
