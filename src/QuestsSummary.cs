using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The summary page of the quests dialog (QuestsPanel): the recommended quest on top
/// (RecommendedQuestItem, hidden when there is none) and the other quests in a table, one
/// QuestsListQuestItem a row. A row's click, claim and goto buttons are raised as
/// ShowQuestDetails, ClaimQuest and GotoQuest with the row's quest.
/// </summary>
public class QuestsSummary : BasicUIPage
{
	public QuestsListRecommendedQuestItem RecommendedQuestItem;
	public TableView tableView;
	public QuestsListQuestItem questItemTemplate;

	public event QuestSelectedEventHandler ShowQuestDetails;
	public event QuestSelectedEventHandler ClaimQuest;
	public event QuestSelectedEventHandler GotoQuest;

	private IList<QuestVO> quests = new List<QuestVO>();
	private string recommendedQuestID;
	private readonly List<QuestVO> rows = new List<QuestVO>();

	public override void Awake()
	{
		base.Awake();
		tableView.numOfRows = NumOfRows;
		tableView.itemForRowAtIndexPath = ItemForRow;
	}

	/// <summary>
	/// The recommended quest's ID is valid when it is null (no recommended quest) or names a quest
	/// of the list.
	/// </summary>
	public static bool RecommendedQuestIDIsValid(IList<QuestVO> quests, string recommendedQuestID)
	{
		return recommendedQuestID == null || FindQuest(quests, recommendedQuestID) != null;
	}

	public void SetData(IList<QuestVO> quests, string recommendedQuestID)
	{
		this.quests = new List<QuestVO>(quests);
		this.recommendedQuestID = recommendedQuestID;

		QuestVO recommended = FindQuest(quests, recommendedQuestID);
		RecommendedQuestItem.gameObject.SetActive(recommended != null);
		if (recommended != null)
		{
			RecommendedQuestItem.Data = NewItemData(recommended);
		}

		rows.Clear();
		foreach (QuestVO quest in quests)
		{
			if (quest != recommended)
			{
				rows.Add(quest);
			}
		}
		tableView.ReloadData();
	}

	public IList<QuestVO> Quests
	{
		get { return quests; }
	}

	public string RecommendedQuestID
	{
		get { return recommendedQuestID; }
	}

	private static QuestVO FindQuest(IList<QuestVO> quests, string questName)
	{
		foreach (QuestVO quest in quests)
		{
			if (quest.name == questName)
			{
				return quest;
			}
		}
		return null;
	}

	private QuestsListBasicQuestItem.ItemData NewItemData(QuestVO quest)
	{
		return new QuestsListBasicQuestItem.ItemData(quest, OnRowShowDetails, OnRowClaim, OnRowGoto);
	}

	private int NumOfRows(TableView table)
	{
		return rows.Count;
	}

	private IListItem ItemForRow(TableView table, int index)
	{
		QuestsListQuestItem item = table.DequeueReusableItem(questItemTemplate.Type) as QuestsListQuestItem;
		if (item == null)
		{
			item = table.CreatNewItem(questItemTemplate) as QuestsListQuestItem;
		}
		item.Data = NewItemData(rows[index]);
		return item;
	}

	private void OnRowShowDetails(object row, EventArgs e)
	{
		Raise(ShowQuestDetails, row);
	}

	private void OnRowClaim(object row, EventArgs e)
	{
		Raise(ClaimQuest, row);
	}

	private void OnRowGoto(object row, EventArgs e)
	{
		Raise(GotoQuest, row);
	}

	private void Raise(QuestSelectedEventHandler handler, object row)
	{
		if (handler != null)
		{
			handler(this, new QuestSelectedEventArgs(((QuestsListBasicQuestItem)row).Quest));
		}
	}
}
