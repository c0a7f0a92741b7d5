using System;
using UnityEngine;

/// <summary>
/// The sign-in form of the Loading scene in develop builds: the device id, the account (naid) and
/// an admin login, the server and language to use, and whether to skip the first-time experience.
/// The sign-in button hands the form to signInByNaidHandler (SignInViewMediator).
/// </summary>
public class SignInView : MonoBehaviour
{
	public delegate void SignInByNaid(string mobileId, string naId, string admin, string adminPassword);

	public UIInput deviceIdInput;
	public UIInput naIdInput;
	public UIInput adminInput;
	public UIInput adminPasswordInput;
	public UIPopupList serverList;
	public UIPopupList languageList;
	public UICheckbox skipFTECheckbox;

	public SignInByNaid signInByNaidHandler;
	public Action<bool> skipFTEHandler;

	void Start()
	{
		skipFTECheckbox.onStateChange = OnSkipFTEChanged;
	}

	/// <summary>
	/// The sign-in button's click.
	/// </summary>
	void OnSignInClicked()
	{
		if (signInByNaidHandler != null)
		{
			signInByNaidHandler(deviceIdInput.text, naIdInput.text, adminInput.text, adminPasswordInput.text);
		}
	}

	void OnSkipFTEChanged(bool skipped)
	{
		if (skipFTEHandler != null)
		{
			skipFTEHandler(skipped);
		}
	}
}
