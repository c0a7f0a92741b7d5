/*
 * When a quest is claimed, starts the "quest_<name>" task if QuestCompleteGuidanceTaskVOs maps
 * that quest name. Otherwise nothing happens.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleQuestClaimedGuidanceCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        QuestVO quest = notification.Body as QuestVO;
        string questName = quest.name;
        HandleGuidance(questName);
    }

    private void HandleGuidance(string questName)
    {
        if (!QuestCompleteGuidanceTaskVOs.QuestNameToGuidanceTaskMap.ContainsKey(questName))
        {
            return;
        }
        GuidanceProxy guidanceProxy = (GuidanceProxy)Facade.RetrieveProxy("guidance");
        guidanceProxy.StartTask("quest_" + questName);
    }
}
