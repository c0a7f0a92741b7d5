/*
 * Component that gives the settings page access to its SettingsList.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour {
	public SettingsList list;
}
