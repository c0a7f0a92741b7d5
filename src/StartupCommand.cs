/*
 * Queues startup as one macro: six fixed initialization steps in order, then a branch on
 * ApplicationVO.fte_complete.
 */
using UnityEngine;
using PureMVC.Patterns;

public class StartupCommand : MacroCommand
{
	public StartupCommand() : base()
	{
	}

	protected override void InitializeMacroCommand () {
		AddSubCommand (typeof(InitializeMainSceneModelCommand));
		AddSubCommand (typeof (RegisterGuidanceTasksCommand));
		AddSubCommand (typeof (InitializeViewCommand));
		AddSubCommand (typeof (InitializeControllerCommand));
		AddSubCommand (typeof (InitializeDialogsCommand));
		AddSubCommand (typeof (InitializeMainSceneCommande));
		
		// Read when the sub-commands are queued; when false only FTEFlowCommand follows, and when
		// true two gameplay init commands follow instead.
		if (!ApplicationVO.fte_complete) {
			AddSubCommand (typeof (FTEFlowCommand));
		} else {
			AddSubCommand (typeof (NoFTEGameplayInitCommand));
			AddSubCommand (typeof (CommonGameplayInitMacroCommand));
		}
	}

}
