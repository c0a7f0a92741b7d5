/*
 * Shows a city notification checkbox with on and off labels that mirror its state. SetNotification
 * loads the saved setting into the checkbox and runs from InitUI and again on application pause. A
 * change made through OnActivateCity refreshes the labels and raises OnCityNotificationHandler.
 */
using UnityEngine;
using System;

using PrivetorUtilities;

public class NotificationSettingDetails : MonoBehaviour {
	public GameObject group0;
	public GameObject group1;
	public GameObject group2;
	public UICheckbox cbx0;
	public UICheckbox cbx1;
	public UICheckbox cbx2;
	public UILabel lbl0On;
	public UILabel lbl0Off;
	public UILabel lblDesc;
	public UILabel cityNotification;

	public event EventHandler OnCityNotificationHandler;
		
	void Awake(){
		// Only group0 stays visible.
		group1.gameObject.SetActive(false);
		group2.gameObject.SetActive(false);
		
		lbl0On.gameObject.SetActive(cbx0.isChecked);
		lbl0Off.gameObject.SetActive(!cbx0.isChecked);
	}
	
	void OnActivateCity() {
		lbl0On.gameObject.SetActive(cbx0.isChecked);
		lbl0Off.gameObject.SetActive(!cbx0.isChecked);

		if (OnCityNotificationHandler != null) {
			OnCityNotificationHandler(this, EventArgs.Empty);
		}
	}
		
	public void InitUI() {
		SetNotification();
		
		lbl0On.text = DI18n.T("common.on");
		lbl0Off.text = DI18n.T("common.off");
		lblDesc.text = DI18n.T("dialogs.settings.notificationdesc");
		cityNotification.text = DI18n.T("dialogs.settings.citynotification");

	}
	
	public void SetNotification() {
		// Always true here, so the checkbox equals the saved city setting and stays enabled.
		bool isNotifyEnabled = true;

		cbx0.isChecked = GameSettings.GetCityNotification() && isNotifyEnabled;
		lbl0On.gameObject.SetActive(cbx0.isChecked);
		lbl0Off.gameObject.SetActive(!cbx0.isChecked);

		cbx0.enabled = isNotifyEnabled;
	}
	
	public void OnApplicationPause( bool paused ) {
		SetNotification();
	}

}
