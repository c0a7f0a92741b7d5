/*
 * Fills the language settings panel's title, description and done labels with translated text when
 * the component starts, and raises SettingLanguageHandler when OnSettings runs.
 */
using UnityEngine;
using System;

public class SettingsLanguagePanel : MonoBehaviour
{
    public SettingLanguageItem itemTemplate;

	public event EventHandler SettingLanguageHandler;

    public TableView tableView;

    public UILabel lblTitle;
    public UILabel lblDesc;
    public UILabel lblDone;

    // Use this for initialization
    public void Start()
    {
        InitUI();
    }

    /// <summary>
    /// Sets each label from a translation key through DI18n.T, so lblTitle, lblDesc and lblDone
    /// must be assigned before Start.
    /// </summary>
    public void InitUI()
    {
        lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.settings.language");
        lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.settings.language-desc");
        lblDone.text = PrivetorUtilities.DI18n.T("common.done");
    }

    void OnSettings()
    {
		SettingLanguageHandler(this, EventArgs.Empty);
    }
}
