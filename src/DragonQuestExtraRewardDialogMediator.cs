/*
 * Runs the base dragon-quest reward flow under its own mediator name and extra-reward dialog id.
 */
using UnityEngine;


public class DragonQuestExtraRewardDialogMediator : DragonQuestRewardDialogMediator {
	public new const string NAME = "dragonQuestRewardExtraDialog";
	
	public DragonQuestExtraRewardDialogMediator() : base(NAME, "dragon_quest_show_reward_extra_dialog") { }
}
