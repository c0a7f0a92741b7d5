/*
 * A guidance command whose Run step opens the map dragon armor task through the shared
 * MainContainer instance.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;
using PureMVC.Core;

public class GuidanceTaskMapCommand : HandleSlotBuildComponentGuidanceCommand
{
    public GuidanceTaskMapCommand() { }

    override protected void Run(INotification notification)
    {
        MainContainer.Instance.OpenMapDragonArmorTask();
    }
}
