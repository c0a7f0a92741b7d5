/*
 * Marks the session as having had the FTE and caps downloads at one thread. It then queues four
 * sub-commands, which run in the order they are added.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class FTECompleteMacroCommand : MacroCommand
{
    public FTECompleteMacroCommand()
	{
	}

    protected override void InitializeMacroCommand()
    {
        base.InitializeMacroCommand();

        ApplicationVO.SessionHadFTE = true;
        GameAsset.GameAssetConfig.MAX_DOWNLOAD_THREAD = 1;

        AddSubCommand(typeof(AfterFTEGameplayInitCommand));
        AddSubCommand(typeof(HandleStartupGuidanceCommand));
        AddSubCommand(typeof(CommonGameplayInitMacroCommand));
        AddSubCommand(typeof(RegisterGuidanceTasksCommand));
    }
}
