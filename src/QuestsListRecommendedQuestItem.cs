/*
 * Recommended-quest row that, after the base update, shows Icon only while the quest is unfinished
 * and re-applies the goto-button rule.
 */
using UnityEngine;

public class QuestsListRecommendedQuestItem : QuestsListBasicQuestItem
{
	public GameObject Icon;

    public override QuestVO Quest
    {
        get { return base.Quest; }
        set
        {
            base.Quest = value;

            Icon.SetActive( !Quest.completed );
            gotoButton.gameObject.SetActive( !Quest.completed && ApplicationVO.isOpenGuidanceTask && GuidanceTaskMeditor.Instance.IstHaveQuest( Quest ) );
        }
    }
}
