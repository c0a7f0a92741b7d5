using System;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The content of the "quests" dialog: two tabs, the quests (QuestsPanel, QuestsPanelMediator) and
/// the PvE campaign map (CampaignMap, CampaignMapMediator; only while the campaign is on, see
/// InitializeViewCommand). It opens on the quests tab; opening the campaign tab raises
/// OpenCampaignMap.
/// </summary>
public class QuestsDialog : MonoBehaviour, IUIPage
{
	public const string QUESTS_PAGE_ID = "quests";
	public const string CAMPAIGN_PAGE_ID = "campaign";

	public TabPanel tabPanel;
	public QuestsPanel questsPanelPrefab;
	public CampaignMap campaignMapPrefab;

	[HideInInspector] public QuestsPanel questsPanel;
	[HideInInspector] public CampaignMap campaignMap;

	public event EventHandler OpenCampaignMap;
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

	private object data;

	void Awake()
	{
		questsPanel = Instantiate(questsPanelPrefab) as QuestsPanel;
		tabPanel.AddPageAt(0, QUESTS_PAGE_ID, DI18n.T("dialogs.quests.title"), questsPanel.gameObject);
		if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.REDUCE_DRAGON_RECOVER_TIME))
		{
			campaignMap = Instantiate(campaignMapPrefab) as CampaignMap;
			tabPanel.AddPageAt(1, CAMPAIGN_PAGE_ID, DI18n.T("dialogs.campaign.title"), campaignMap.gameObject);
		}
		tabPanel.PageOpened += OnPageOpened;
		tabPanel.OpenPageAt(0);
	}

	private void OnPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		if (e.PageID == CAMPAIGN_PAGE_ID && OpenCampaignMap != null)
		{
			OpenCampaignMap(this, EventArgs.Empty);
		}
	}

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public void Open()
	{
	}

	public void Close()
	{
	}
}
