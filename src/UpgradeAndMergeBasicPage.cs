/*
 * Button page for upgrade, merge and assistant. Start fills the three labels with localized text,
 * and each On method is a button callback that raises its matching event with the page as sender.
 * SetAssistant shows or hides the assistant object.
 */
using UnityEngine;
using System;

public class UpgradeAndMergeBasicPage : MonoBehaviour {

	public GameObject UpgradeButton;
	public AdsSummary adsTemplate;
	[HideInInspector]
	public AdsSummary ads;

	public event EventHandler OnUpgradeHandler;
	public event EventHandler OnMergeHandler;
	public event EventHandler OnAssistantHandler;

	public UILabel lblUpgrade;
	public UILabel lblMerge;
	public UILabel lblAssistant;

	public GameObject Assistant;

	public void Awake()
	{
	}
	
	public void Start()
	{
		lblUpgrade.text = PrivetorUtilities.DI18n.T("dialogs.general.upgradeandmerge.upgradegeneral");
		lblMerge.text = PrivetorUtilities.DI18n.T("dialogs.general.upgradeandmerge.mergegeneral");
		lblAssistant.text = PrivetorUtilities.DI18n.T("dialogs.general.assistant.button");
	}

	public void OnUpgrade(){
		OnUpgradeHandler(this, EventArgs.Empty);
	}

	public void OnMerge(){
		// Merge and assistant clicks do nothing when no handler is subscribed.
		if (OnMergeHandler != null)
		{
			OnMergeHandler(this, EventArgs.Empty);
		}
	}

	public void OnAssistant(){
		if (OnAssistantHandler != null)
		{
			OnAssistantHandler(this, EventArgs.Empty);
		}
	}

	public void SetAssistant(bool active)
	{
		Assistant.SetActive(active);
	}
}
