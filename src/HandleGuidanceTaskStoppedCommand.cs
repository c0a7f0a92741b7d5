/*
 * When a guidance task stops, runs the FTE flow, then starts the next pending building or research
 * guidance, then rechecks the dialogs waiting in queue.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleGuidanceTaskStoppedCommand : MacroCommand
{
    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();
        AddSubCommand(typeof(FTEFlowCommand));
        AddSubCommand(typeof(HandleBuildingGuidanceCommand));
        AddSubCommand(typeof(CheckWaitingInQueueDialogsPermissionCommand));
    }
}
