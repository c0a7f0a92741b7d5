/*
 * Two-page quests panel, a summary list and a detail page, built from prefab copies in Awake.
 * Opening a quest's details rebinds the detail page's claim and goto events to closures that
 * report that quest. Claims are re-raised as ClaimQuest with the panel as sender. Goto hands the
 * quest to the guidance mediator and closes the quests dialog. SetData refreshes the summary and
 * keeps an open detail page in step with the new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;

public class QuestsPanel : SliderSwapPanel
{
    public class PageID
    {
        public const string QUESTS_SUMMARY = "questsSummary";
        public const string QUEST_DETAILS  = "questDetails";
    }

	public QuestsSummary QuestsSummary;
	public QuestDetails QuestDetails;

	public event QuestSelectedEventHandler ClaimQuest;

    private EventHandler onDetailsPanelClaimQuest;
    private EventHandler onDetailsPanelGoto;

    #region Mono

	public override void Awake()
    {
        base.Awake();
        InitPages();
	}

	#endregion Mono

	#region Pages
	private void InitPages()
	{
		// The fields start as prefab references and are replaced by their instances, so a second
		// call would clone the instances again.
		QuestsSummary = UnityEngine.Object.Instantiate(QuestsSummary) as QuestsSummary;
		QuestsSummary.ShowQuestDetails += OnSummaryShowQuestDetails;
		QuestsSummary.ClaimQuest += OnClaimQuest;
		QuestsSummary.GotoQuest += OnGotoQuest;

		QuestDetails = UnityEngine.Object.Instantiate(QuestDetails) as QuestDetails;

		AddPage(PageID.QUESTS_SUMMARY, null, QuestsSummary.gameObject);
		AddPage(PageID.QUEST_DETAILS, null, QuestDetails.gameObject);
	}

	private void OnSummaryShowQuestDetails(object sender, QuestSelectedEventArgs args)
	{
		OpenQuestDetails(args.Quest);
	}

	public void OpenQuestDetails(QuestVO quest)
	{
		QuestDetails.Quest = quest;
		
		// The previous closures are removed before new ones are made, so a click reports only the
		// quest opened last. Removing a null handler the first time changes nothing.
		QuestDetails.Claim -= onDetailsPanelClaimQuest;
		QuestDetails.Goto -= onDetailsPanelGoto;
		
		onDetailsPanelClaimQuest = delegate(object detailsPanel, EventArgs claimEventArgs)
		{ 
			OnClaimQuest(detailsPanel, new QuestSelectedEventArgs(quest));
		};

		onDetailsPanelGoto = delegate(object detailsPanel, EventArgs claimEventArgs)
		{
			OnGotoQuest(detailsPanel, new QuestSelectedEventArgs(quest));
		};

		QuestDetails.Claim += onDetailsPanelClaimQuest;
		QuestDetails.Goto += onDetailsPanelGoto;

		OpenPage("questDetails", null);
	}

	#endregion Pages
	
	#region Event Handlers
	
	private void OnClaimQuest(object sender, QuestSelectedEventArgs args)
	{
		if (ClaimQuest != null)
		{
			ClaimQuest(this, args);
		}
	}

	#endregion Event Handlers
	
	#region Data
	
	public void SetData(IList<QuestVO> quests, string recommendedQuestID)
	{
		// global:: names the QuestsSummary type, since inside this class the bare name means the
		// field.
		if(!global::QuestsSummary.RecommendedQuestIDIsValid(quests, recommendedQuestID))
		{
			throw new System.ArgumentException("Recommended quest's ID not found in quests list", "recommendedQuestID");
		}
		
		QuestsSummary.SetData(quests, recommendedQuestID);
		
		if(CurrentPageID == "questDetails")
		{
			// Looked up by name in the new list. A quest gone from the list sends the panel back
			// to the summary; otherwise the page shows the fresh object.
			QuestVO quest = GetQuestByID(QuestDetails.Quest.name);
			
			if(quest == null)
			{
				OpenPage("questsSummary", null);
			}
			else
			{
				QuestDetails.Quest = quest;
			}
		}
	}
	
	public IList<QuestVO> Quests
	{
		get{ return QuestsSummary.Quests; }
	}
	
    public string RecommendedQuestID
	{
		get{ return QuestsSummary.RecommendedQuestID; }
	}

	private QuestVO GetQuestByID(string questName)
	{
		foreach(QuestVO questVO in this.Quests)
		{
			if(questVO.name == questName)
			{
				return questVO;
			}
		}
		
		return null;
	}
	
	#endregion Data
	private void OnGotoQuest(object sender, QuestSelectedEventArgs args)
    {
		// Records the quest as the running guidance task before closing the dialog whose ID is
		// quests.
		GuidanceTaskMeditor.Instance.taskGuidanceRunningVO = args.Quest;
		DialogsProxy dialogsProxy = Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.CloseDialogByID("quests");
    }
}
