/*
 * A dialog offering beginner protection for purchase. SetPromot picks the description for state 0,
 * 1 or 2, SetPrice shows the price, and the Later and Purchase buttons raise their events.
 */
using UnityEngine;
using System;

public class BeginnerProtectionDialog : MonoBehaviour {

	public UILabel lblDesc;
	public UILabel lblSevenDay;
	public UILabel lblPrice;
	public UILabel btnLater;
	public UILabel btnPurchase;
	private float delay_time = 0f;

	public event EventHandler OnLaterHandler;
	public event EventHandler OnPurchaseHandler;

	public void Start () {
		lblSevenDay.text = PrivetorUtilities.DI18n.T("dialogs.beginnerprotection-itemdesc");
		btnLater.text = PrivetorUtilities.DI18n.T("common.later");
		btnPurchase.text = PrivetorUtilities.DI18n.T("common.purchase");
	}

	/// <summary>
	/// Any state other than 0, 1 or 2 leaves the description unchanged.
	/// </summary>
	public void SetPromot(int state) {
		switch(state) {
		case 0:
			lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.beginnerprotection-before-expire");
			break;
		case 1:
			lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.beginnerprotection-after-expire");
			break;
		case 2:
			lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.beginnerprotection-attacked");
			break;
		}

	}

	public void SetPrice(string price) {
		lblPrice.text = price;
	}

	void OnLater() {
		OnLaterHandler(this, EventArgs.Empty);
	}

	void OnPurchase() {
		// Purchase presses are throttled: one fires only when more than 5 seconds of level time
		// have passed since the last accepted press. Because delay_time starts at 0, presses in
		// the first 5 seconds after the level loads are ignored.
		if (Time.timeSinceLevelLoad - delay_time > 5f) {
						delay_time = Time.timeSinceLevelLoad;
						OnPurchaseHandler (this, EventArgs.Empty);
				}
	}
}
