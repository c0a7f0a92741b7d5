using System;

/// <summary>
/// The quest a row, the summary or the details page of the quests dialog acts on (show details,
/// claim, go to).
/// </summary>
public class QuestSelectedEventArgs : EventArgs
{
	private readonly QuestVO quest;

	public QuestSelectedEventArgs(QuestVO quest)
	{
		this.quest = quest;
	}

	public QuestVO Quest
	{
		get { return quest; }
	}
}

public delegate void QuestSelectedEventHandler(object sender, QuestSelectedEventArgs args);
