/*
 * Command that reads a QuestVO from the notification body and starts a guidance task for that
 * quest when one is mapped.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleQuestClaimedCommand : SimpleCommand
{
	public override void Execute (INotification notification)
	{
		base.Execute(notification);
		string questName = (notification.Body as QuestVO).name;
		
		HandleGuidance(questName);
	}
	
	private void HandleGuidance(string questName)
	{
		if (!QuestCompleteGuidanceTaskVOs.QuestNameToGuidanceTaskMap.ContainsKey(questName)) {
			return;
		}
		GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
		// The map is checked with the bare quest name, but the task is started with a prefix, so a
		// quest named farm starts task quest_farm.
		guidanceProxy.StartTask("quest_" + questName, true);
	}
}
