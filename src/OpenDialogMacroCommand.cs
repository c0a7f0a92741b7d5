/*
 * When a dialog opens, registers guidance tasks first, then queues and starts building guidance.
 */
using PureMVC.Patterns;

public class OpenDialogMacroCommand : MacroCommand
{
    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof(RegisterGuidanceTasksCommand));
        AddSubCommand(typeof(HandleBuildingGuidanceCommand));
    }
}
