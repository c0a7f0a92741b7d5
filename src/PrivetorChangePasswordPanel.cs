/*
 * Change-password form that checks its three fields locally and passes the old and new password to
 * onChangePassword. onBack and onForgotPassword are forwarded as plain callbacks.
 */
using UnityEngine;

using System;
using PrivetorUtilities;

public class PrivetorChangePasswordPanel : MonoBehaviour {

	public UIInput oldPasswordInput;
	public UIInput newPasswordInput;
	public UIInput confirmNewPasswordInput;
	public UILabel lblCurrentEmail;
	public Action<string,string> onChangePassword;
	public Action onForgotPassword;
	public Action onBack;

	public void SetCurrentEmail(string emailTxt)
	{
		lblCurrentEmail.text = emailTxt;
	}
	
	private void OnChangePassword()
	{
		string oldPwd = this.oldPasswordInput.text;
		string pwd = this.newPasswordInput.text;
		string cpwd = this.confirmNewPasswordInput.text;
		string error = string.Empty;
		// A blank old or new password is reported first. Otherwise any confirmation that differs
		// gives the mismatch message, including a blank one, such as new "abcdefg" with an empty
		// confirm.
		if (string.IsNullOrEmpty(oldPwd) || string.IsNullOrEmpty(pwd))
		{
			error = DI18n.T("dialogs.settings.warning-pwd-empty");
		}
		else if (cpwd != pwd)
		{
			error = DI18n.T("errors.messages.account_comfirm_password_different");
		}
		if (!string.IsNullOrEmpty(error))
		{
			ConfirmationVO vo = new ConfirmationVO(error,string.Empty, true, 2, string.Empty);
			ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
			return;
		}
		if (onChangePassword != null) {
			// cpwd equals the new password at this point, so either value could be passed.
			onChangePassword (oldPwd, cpwd);
		}
	}

	private void OnGoBackButtonPressed()
	{
		if(onBack !=null)
		{   
			onBack();
		}
	}

	private void OnForgotPwd()
	{
		if (onForgotPassword != null) {
			onForgotPassword();
		}
	}
}
