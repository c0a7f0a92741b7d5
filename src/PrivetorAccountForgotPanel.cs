/*
 * Forgot-password page that hands the typed email to onSendMailForGot, or calls onBack, when that
 * callback is set.
 */
using System;
using UnityEngine;

public class PrivetorAccountForgotPanel : MonoBehaviour {

	public Action<string> onSendMailForGot;

	public Action onBack;

	public UIInput input;

	private void SendMail()
	{
		if(onSendMailForGot!=null){
			onSendMailForGot(input.text);
		}
	}

	private void OnGoBackButtonPressed()
	{
		if(onBack !=null)
		{   
			onBack();
		}
	}
}
