/*
 * Facebook settings row: UpdateUI sets the button text and chooses between two description keys by
 * flag, and OnFacebook raises OnFaceBookHandler with this as sender.
 */
using System;
using UnityEngine;

public class FaceBookSettingDetails : MonoBehaviour {
	
	public UILabel lblDesc;
	public UILabel lblBtn;
	
	public event EventHandler OnFaceBookHandler;
	
	public void UpdateUI (bool flag) {
		lblBtn.text = PrivetorUtilities.DI18n.T("dialogs.settings.facebooklogin");
		if(flag)
		{
			lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.settings.facebookhavelog");
		}
		else
		{
			lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.settings.facebookdesc");
		}
	}
	
	private void OnFacebook()
	{
		this.OnFaceBookHandler(this,EventArgs.Empty);
	}
}
