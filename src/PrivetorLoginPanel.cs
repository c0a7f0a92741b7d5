/*
 * Shared email and password form for both signing in and creating an account. InitUI sets the mode
 * through state (1 create, 0 login) and rearranges the layout to match. OnLogin validates the
 * inputs and raises OnLoginHandler, or OnChangePrivetorHandler while state is -1, then clears the
 * password fields. Validation errors go to a confirmation dialog, or to the retry dialog in the -1
 * mode. IsEmail is public and is also used by the switch-account form.
 */
using UnityEngine;

using System;
using PrivetorUtilities;
using System.Text.RegularExpressions;

public class PrivetorLoginPanel : MonoBehaviour
{
	
	public event EventHandler OnLoginHandler;

	public event EventHandler OnChangePrivetorHandler;

	public event EventHandler OnBackHomeHandler;

	public event EventHandler OnForgotPwdHandler;

	public UIImageButton btnLogin;

	public UIImageButton btnBackHome;
	
	public UILabel lblEmail;
	
	public UILabel lblUserEmail;
	
	public UILabel lblPwd;
	
	public UILabel lblRePwd;
	
	public UIInput txtEmail;
	
	public UIInput txtPwd;
	
	public UIInput txtRepwd;
	
	public UILabel lblTitle;
	
	public UILabel lblError;
	
	public GameObject group;
	
	public GameObject coreGroup;

	public UILabel lblForgot;
	
	/// <summary>
	/// With -1, OnLogin raises OnChangePrivetorHandler instead of OnLoginHandler, and errors go
	/// through the retry dialog.
	/// </summary>
	private int state = -1;

	private void OnLogin()
	{
		// The error label is shown and emptied first, but the messages themselves appear in
		// dialogs through ShowError, not in this label.
		this.lblError.gameObject.SetActive(true);
		this.lblError.text = string.Empty;

		string error = string.Empty;
		if (this.txtEmail.text == string.Empty)
		{
			error = DI18n.T("dialogs.settings.warning-email-empty");
			ShowError(error);
			return;
		}
		if (!IsEmail(this.txtEmail.text))
		{
			error = DI18n.T("dialogs.settings.warning-email-notright");
			ShowError(error);
			return;
		}
		// The empty-password check runs only while the field is visible.
		if (this.txtPwd.gameObject.activeInHierarchy && this.txtPwd.text == string.Empty)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-empty");
			ShowError(error);
			return;
		}
		// The repeat-password checks apply only in create mode while the repeat field is visible,
		// and an empty repeat is reported before a mismatch.
		if ((state) == 1 && this.txtRepwd.gameObject.activeInHierarchy && this.txtRepwd.text == string.Empty)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-empty");
			ShowError(error);
			return;
		}
		if ((state) == 1 && this.txtRepwd.gameObject.activeInHierarchy && this.txtPwd.gameObject.activeInHierarchy && this.txtPwd.text != this.txtRepwd.text)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-not-equal");
			ShowError(error);
			return;
		}
		// Length is checked on every non-Weltevel submit, so an empty password is rejected here as
		// shorter than 7.
		if (!ApplicationVO.IsWeltevelPlatform && this.txtPwd.text.Length < 7)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-lessthan7");
			ShowError(error);
			return;
		}
		
		this.lblError.text = string.Empty;
		if ((state) == -1)
		{
			OnChangePrivetorHandler(this, new ListItem.ItemEventArgs(state,1));
			Reset();
		}
		else
		{
			OnLoginHandler(this, new ListItem.ItemEventArgs(state,1));
			Reset();
		}
	}
	
	private void ShowError(string error)
	{
		if (error != string.Empty)
		{
			ConfirmationVO vo = new ConfirmationVO(error,DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT,string.Empty);
			if (state == -1)
			{
				ApplicationFacade.Instance.SendNotification("openRetryDialog", vo);
			}
			else
			{
				ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
			}
		}
	}
	
	/// <summary>
	/// Clears both password fields but leaves the email filled, and skips any field that is not
	/// assigned.
	/// </summary>
	private void Reset()
	{
		if (this.txtPwd != null)
		{
			this.txtPwd.text = string.Empty;
			this.txtPwd.label.password = false;
		}
		if (this.txtRepwd != null)
		{
			this.txtRepwd.text = string.Empty;
			this.txtRepwd.label.password = false;
		}

	}

	private void Awake()
	{
		// The email field's label gets the placeholder text on wake, and InitUI sets it again
		// together with the password fields.
		this.txtEmail.label.text = DI18n.T ("common.typeheretip");
	}
	
	public static bool IsEmail (string source)
	{
		return Regex.IsMatch(source, "^\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*$", RegexOptions.IgnoreCase);
	}

	private void OnForgotPwd()
	{
		// On Weltevel the event is raised only when someone has subscribed.
		if (ApplicationVO.IsWeltevelPlatform) {
			if(OnForgotPwdHandler !=null)
			{
				OnForgotPwdHandler(this, EventArgs.Empty);
			}
		}
		else{
			// Outside Weltevel, password recovery opens the external URL instead of raising an
			// event.
			Application.OpenURL(GameSettings.ForgotUrl);
		}
	}
	
	private void OnGoBackButtonPressed()
	{
		OnBackHomeHandler(this, EventArgs.Empty);
	}

	public void InitUI(int state)
	{
		this.lblForgot.text = DI18n.T ("dialogs.login.forgotpwd");
		this.lblEmail.text = DI18n.T("dialogs.settings.account-email")+":";
		this.lblPwd.text = DI18n.T("dialogs.settings.account-pwd")+":";
		this.lblRePwd.text = DI18n.T("dialogs.settings.account-repwd") + ":";
		
		this.lblError.text = string.Empty;
		
		// The stored state decides which validation rules OnLogin applies and which event it
		// raises later.
		this.state = state;
		string str = DI18n.T("common.typeheretip");
		this.txtEmail.label.text =str;
		this.txtPwd.label.text = str;
		this.txtRepwd.label.text = str;
		this.txtEmail.text = this.txtPwd.text = this.txtRepwd.text = string.Empty;
		
		if (state == 1)
		{
			// Create mode caps both password fields at 12 characters, so outside Weltevel a new
			// password must be 7 to 12 characters long.
			this.txtPwd.maxChars  = this.txtRepwd.maxChars = 12;
			if(!ApplicationVO.IsWeltevelPlatform){
				lblTitle.text = DI18n.T("dialogs.settings.account-create");
			}
			else{
				lblTitle.text = DI18n.T("dialogs.settings.gaeaaccount-create");
			}
			this.coreGroup.transform.localPosition = new Vector3(0, -10, 0);
			this.lblError.transform.localPosition = new Vector3(95, -260, 0);
			this.lblRePwd.gameObject.SetActive(true);
			this.txtRepwd.gameObject.SetActive(true);
			this.lblForgot.gameObject.SetActive(false);
			this.btnLogin.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.settings.account-createbutton");
		}
		else if (state == 0)
		{
			this.txtPwd.maxChars  = this.txtRepwd.maxChars = 0;
			if(!ApplicationVO.IsWeltevelPlatform){
				lblTitle.text = DI18n.T("dialogs.settings.account-login");
			}
			else{
				lblTitle.text = DI18n.T("dialogs.settings.gaeaaccount-login");
			}
			this.coreGroup.transform.localPosition = new Vector3(0, -50, 0);
			this.lblError.transform.localPosition = new Vector3(95, -220, 0);
			this.lblRePwd.gameObject.SetActive(false);
			this.txtRepwd.gameObject.SetActive(false);
			this.lblForgot.gameObject.SetActive(true);
			this.btnLogin.GetComponentInChildren<UILabel>().text = DI18n.T("common.login");
		}
	}
}
