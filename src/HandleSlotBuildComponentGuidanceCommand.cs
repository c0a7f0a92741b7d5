/*
 * Base class for guidance commands. Execute calls the subclass's Run only when every one of these
 * holds: no guidance task runs, the first-time experience is complete, no dialog is open, the view
 * matches requiredViewState, no building hit is in progress, no loading screen is visible or
 * running, and no touch is down.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public abstract class HandleSlotBuildComponentGuidanceCommand : SimpleCommand
{
    /// <summary>
    /// Keeps the enum's default value unless a subclass assigns it.
    /// </summary>
    protected SceneSwitch.ViewType requiredViewState;

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        var _SceneSwitch = MainContainer.Instance.sceneSwitch;
        var currentScene = _SceneSwitch.CurrentViewType;
        var inCorrectScene = currentScene == requiredViewState;
        if (guidanceProxy.HasTaskRunning || !ApplicationVO.fte_complete || dialogsProxy.HasOpenedDialog ||
                !inCorrectScene || BuildingSlot.HasHitInProgress || MainContainer.Instance.screenLoading.Visible ||
				MainContainer.Instance.HasTouchDown || MainContainer.Instance.otaScreenLoading.IsRunning())
        {
            return;
        }
        Run(notification);
    }

    protected abstract void Run(INotification notification);
}
