/*
 * A list row for one alliance gift. UpdateData shows either the expired state with a clear button,
 * or a countdown with an open button. The countdown refreshes every second through InvokeRepeating
 * of UpdateTime until the gift expires. Open and Clear pass the stored gift to the assigned
 * handlers.
 */
using System;
using UnityEngine;
using PrivetorUtilities;


public class AllianceGiftItem : ListItem {
	public LoadTexture giftIco;

	public UILabel lblTitle; 
	public UILabel lblDesc; 
	public UILabel lblTime;
	public UILabel lblOpen;
	public UILabel lblClear;
	public UIImageButton btnOpen;
	public UIImageButton btnClear;
	public GiftStar star;

	new public static string TypeName = "AllianceGiftItem";
	
	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	public EventHandler<ListItem.ItemEventArgs> OpenHandler;
	public EventHandler<ListItem.ItemEventArgs> ClearHandler;
	
	void Start() {
		lblOpen.text = DI18n.T ("common.open");
		lblClear.text = DI18n.T ("common.clear");
	}

	private AllianceGiftVO.GiftVO _giftVO;
	public void UpdateData(AllianceGiftVO.GiftVO giftVO) {
		_giftVO = giftVO;
		// - Gift Title
		lblTitle.text = _giftVO.title;
		
		// - Gift EndTime
		lblDesc.text = _giftVO.endTime.ToString();
		// Both branches below overwrite the end-time text. The bracketed hex prefix is an NGUI
		// color tag.
		if(_giftVO.IsExpired) {
			lblDesc.text = "[dc0100]" + DI18n.T ("common.expired");
			lblTime.gameObject.SetActive(false);
			btnOpen.gameObject.SetActive(false);
			btnClear.gameObject.SetActive(true);
		} else {
			lblDesc.text = "[503018]" + DI18n.T ("common.timeremaining");
			lblTime.gameObject.SetActive(true);
			btnOpen.gameObject.SetActive(true);
			btnClear.gameObject.SetActive(false);
			lblTime.text = StringFormatter.FormatTime5(_giftVO.endTime - ApplicationVO.CurrentServerTime, true );
			
			// Any running countdown is cancelled first, so a reused row does not stack repeating
			// calls.
			if(IsInvoking("UpdateTime")) {
				CancelInvoke("UpdateTime");
			}
			
			// The first tick runs immediately, then once every second.
			InvokeRepeating("UpdateTime", 0, 1);
		}

		star.ShowStar (giftVO.gift_id);
	}
	
	private void UpdateTime () {
		// Ticks skip all work while the time label is inactive. When the gift expires, the tick
		// switches to the expired layout and stops repeating.
		if(lblTime.gameObject.activeInHierarchy) {
			lblTime.text = StringFormatter.FormatTime5(_giftVO.endTime - ApplicationVO.CurrentServerTime, true );
			if(_giftVO.IsExpired) {
				lblDesc.text = "[dc0100]" + DI18n.T ("common.expired");
				lblTime.gameObject.SetActive(false);
				btnOpen.gameObject.SetActive(false);
				btnClear.gameObject.SetActive(true);
				CancelInvoke("UpdateTime");
			}
		}
	}
	
	private void Destory() {
		CancelInvoke ("UpdateTime");
	}
	
	private void Open() {
		OpenHandler (this, new ListItem.ItemEventArgs (_giftVO, 1));
	}

	private void Clear() {
		ClearHandler (this, new ListItem.ItemEventArgs (_giftVO, 1));
	}
}
