/*
 * Groups gameplay setup; PureMVC runs the sub-commands in the order they are added, so
 * CommonGameplayInitCommand runs before UpdateInChatAllianceRequestsCommand.
 */
using PureMVC.Patterns;

public class CommonGameplayInitMacroCommand : MacroCommand
{
    public CommonGameplayInitMacroCommand()
    {
    }

    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof (CommonGameplayInitCommand));
        AddSubCommand(typeof (UpdateInChatAllianceRequestsCommand));
    }
}
