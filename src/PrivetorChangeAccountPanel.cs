/*
 * Switch-account form. Start loads the saved email-to-password pairs from GameSettings, lists the
 * emails in the popup and fills both fields from the first entry. Picking another email refills
 * the fields through OnSelectItem. OnChangeAccount validates the fields and, if they pass, hands
 * email and password to OnChangeAccountAction. Failures are shown in a warning confirmation
 * instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PrivetorUtilities;

public class PrivetorChangeAccountPanel : MonoBehaviour {

	public Action<string,string> OnChangeAccountAction;
	public UISprite saveCheckBox;
	public UIInput emailInput;
	public UIInput passwordInput;
	public UILabel lblEmail;
	public UILabel lblPwd;
	public PrivetorSwitchAccountPopuList inputPopupList;

	/// <summary>
	/// Saved accounts keyed by email, with the stored password as the value, or null when none are
	/// saved.
	/// </summary>
	private Dictionary<string, string> emailPassword;
	private bool bSavePassword = false;
	
	private void Start ()
	{
		this.lblEmail.text = DI18n.T("dialogs.settings.account-email")+":";
		this.lblPwd.text = DI18n.T("dialogs.settings.account-pwd")+":";

		this.bSavePassword = GameSettings.IsSavePassword ();
		this.saveCheckBox.spriteName = this.bSavePassword ? "check_box_1" : "check_box_2";

		this.emailInput.defaultText = DI18n.T ("common.typeheretip");
		this.passwordInput.defaultText = DI18n.T ("common.typeheretip");
		emailPassword = GameSettings.GetAccounts ();
		// With no saved accounts, the popup stays empty and the fields keep their placeholder
		// text.
		if (emailPassword == null) {
			return;
		}
		emailInput.useLabelTextAtStart = true;
		passwordInput.passwordNotWhenEmptyTextDefault = false;
		List<string> keys = new List<string>(emailPassword.Keys);
		inputPopupList.AddPopuList(keys);
		inputPopupList.SetSelectedItem(keys[0]);

		inputPopupList.onSelectItem = OnSelectItem;
		OnSelectItem(keys[0]);
	}
	
	private void OnSelectItem(string item){
		if (emailPassword == null) {
			return;
		}
		// An email that is not in the saved set is ignored, and both fields stay unchanged.
		if(emailPassword.ContainsKey(item)){
			passwordInput.text = emailPassword[item];
			emailInput.text = item;
		}
	}

	private void OnStartInputAndPopupHide()
	{
		passwordInput.text = string.Empty;
	}

	private void OnChangeAccount()
	{
		string email = this.emailInput.text;
		string password = this.passwordInput.text;
		// Checks run in order and stop at the first failure: empty email, bad email format, empty
		// password, then length. For example, a valid email with password "abc" outside Weltevel
		// fails only the last check.
		string error = string.Empty;

		if (this.emailInput.text == string.Empty)
		{
			error = DI18n.T("dialogs.settings.warning-email-empty");
			ShowError(error);
			return;
		}
		if (!PrivetorLoginPanel.IsEmail(this.emailInput.text))
		{
			error = DI18n.T("dialogs.settings.warning-email-notright");
			ShowError(error);
			return;
		}
		if (this.passwordInput.text == string.Empty)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-empty");
			ShowError(error);
			return;
		}
		// Outside Weltevel a password needs at least 7 characters; on Weltevel any non-empty
		// password passes.
		if (!ApplicationVO.IsWeltevelPlatform && this.passwordInput.text.Length < 7)
		{
			error = DI18n.T("dialogs.settings.warning-pwd-lessthan7");
			ShowError(error);
			return;
		}
		if (OnChangeAccountAction != null)
		{
			OnChangeAccountAction(email, password);	
		}
	}
	
	private void ShowError(string error)
	{
		if (error != string.Empty)
		{
			ConfirmationVO vo = new ConfirmationVO(error,DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty);
			ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
		}
	}

	private void SavePassword()
	{
		// Flips the save-password choice, updates the checkbox sprite and stores the choice in
		// GameSettings right away.
		this.bSavePassword = !this.bSavePassword;
		this.saveCheckBox.spriteName = this.bSavePassword ? "check_box_1" : "check_box_2";
		GameSettings.SetSavePassword (this.bSavePassword);
	}
	private void ShowEmailPopuList(){}
}
