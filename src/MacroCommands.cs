/*
 * Groups sub-commands that run in the order added. They fire after a dialog closes, after a
 * guidance task completes, on a loading screen switch, and on a view switch. A closed dialog
 * rechecks queued dialogs before any guidance. A view switch runs SetCurrentViewCommand first and
 * HandleGuidanceUserInputCommand last, so input locking reflects any task just started.
 */
using PureMVC.Patterns;

public class DialogClosingCompleteMacroCommand : MacroCommand
{   
	protected override void InitializeMacroCommand()
	{
        base.InitializeMacroCommand();
		AddSubCommand (typeof (CheckWaitingInQueueDialogsPermissionCommand));
		AddSubCommand (typeof (HandleMiscGuidanceCommand));
		AddSubCommand (typeof (HandleTroopupgradeGuidanceCommand));
		AddSubCommand (typeof (HandleStartupGuidanceCommand));
	}
}

public class HandleGuidanceTaskCompleteCommand : MacroCommand
{
    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof(HandleStartupGuidanceCommand));
    }
}

public class HandleSwitchScreenLoadingCommand : MacroCommand
{   
	protected override void InitializeMacroCommand()
	{
        base.InitializeMacroCommand();
        AddSubCommand(typeof(HandleStartupGuidanceCommand));
        AddSubCommand(typeof(HandleTroopupgradeGuidanceCommand));
	}
}

public class HandleSwitchViewMacroCommand : MacroCommand
{
    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof(SetCurrentViewCommand));
        AddSubCommand(typeof(HandleStartupGuidanceCommand));
        AddSubCommand(typeof(HandleTroopupgradeGuidanceCommand));
        AddSubCommand(typeof(GuidanceTaskMapCommand));
        AddSubCommand(typeof(HandleGuidanceUserInputCommand));
    }
}
