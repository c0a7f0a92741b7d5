/*
 * Runs InitializeFTEOfflineConnection and then StartLoadingDataCommand.
 */
using PureMVC.Patterns;

public class LoadingDataCommand : MacroCommand
{   

    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof(InitializeFTEOfflineConnection));
        AddSubCommand(typeof(StartLoadingDataCommand));
    }
}
