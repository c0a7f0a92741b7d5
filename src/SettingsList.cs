/*
 * Scroll list of settings sections. InitUI replaces each template field with an instantiated copy
 * and adds the copies as items in the order general, services, about, help, then initializes the
 * general section. The help section is always built from HelpSettings_Android.
 */
using UnityEngine;

public class SettingsList : DScrollList {
	
	public GeneralSettings GeneralSettings;
	public ServicesSettings ServicesSettings;
	public AboutSettings AboutSettings;
	public HelpSettings HelpSettings;

	public HelpSettings HelpSettings_Android;
	
	public void Awake () {
		base.Awake();
	}
	
	public void InitUI() {
		// The fields are overwritten with the instances, so a second InitUI call clones the
		// previous copies.
		GeneralSettings = Instantiate(GeneralSettings) as GeneralSettings;
		ServicesSettings = Instantiate(ServicesSettings) as ServicesSettings;
		AboutSettings = Instantiate(AboutSettings) as AboutSettings;

		
		HelpSettings = Instantiate(HelpSettings_Android) as HelpSettings;
		
		
		AddItem(GeneralSettings.gameObject);
		AddItem(ServicesSettings.gameObject);
		AddItem(AboutSettings.gameObject);
		AddItem(HelpSettings.gameObject);

		GeneralSettings.InitUI();
	}
}
