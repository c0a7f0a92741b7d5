/*
 * Lets the player claim a gift code. Start fills the labels with localized text.
 * SendMessageGiftGodeBtn posts the code from the input field to gift_codes/claim.json. The reply,
 * parsed into GiftGodeResponse, goes to UpdateResult to show the outcome. The input field keeps
 * the code until that reply arrives.
 */
using UnityEngine;

using System.Collections.Generic;
using PrivetorUtilities;

public class GiftGodePanel : DialogContent
{
	public UILabel giftGodeValue;
	public UILabel enterGiftGodelab;
	public UIInput CurrentGiftGode;
	public UILabel giftCardResult;
	public UILabel QuitBtnLbl;
	public GiftGodePanel()
	{
	}
	
	private void Start()
	{
		this.enterGiftGodelab.text = DI18n.T("dialogs.title.giftcode");
		this.giftCardResult.text = DI18n.T ("dialogs.title.giftcode");
		this.QuitBtnLbl.text = DI18n.T ("common.ok");
	}
	
	private void Update()
	{
	
	}
	public void SendMessageGiftGodeBtn()
	{
	
		if (this.giftGodeValue.text == string.Empty) {
			this.giftCardResult.text = DI18n.T ("dialogs.title.giftcode");
			return;
		}
		this.giftGodeValue.text = string.Empty;
		string url1 = "gift_codes/claim.json";
		Dictionary<string, string> param1 = new Dictionary<string, string> ();
		param1.Add ("gift_code", this.CurrentGiftGode.text.ToString ());
		// The callback runs when the reply comes back and shows the result before it clears the
		// input.
		DServerConnection.instance.Post<GiftGodePanel.GiftGodeResponse>(url1, param1, delegate(GiftGodePanel.GiftGodeResponse response)
		                                                                {
			
			this.UpdateResult(response);
			this.CurrentGiftGode.text = string.Empty;
			
		}, null, true, true, false, true);
	}
	
	private void UpdateResult(GiftGodePanel.GiftGodeResponse giftGodeVO)
	{
		if (giftGodeVO.success) {
			this.giftCardResult.text = DI18n.T ("dialogs.giftcode.correct");
		} else {
			// err_key is used as a translation key, so the server chooses which localized message
			// appears.
			this.giftCardResult.text = DI18n.T (giftGodeVO.err_key);
		}
	}
	
	public class GiftGodeResponse : BaseVO
	{
		public bool success;
		public string err_key;
		public GiftGodeResponse()
		{
		}
	}
	
	
}
