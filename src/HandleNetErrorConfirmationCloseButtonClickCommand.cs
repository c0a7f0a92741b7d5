/*
 * Stops the current guidance task when the closed confirmation is of type "networkError". Other
 * confirmations are ignored.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleNetErrorConfirmationCloseButtonClickCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        var confirmationVO = notification.Body as ConfirmationVO;
        const string networkError = "networkError";
        if (confirmationVO.confirmationType != networkError)
        {
            return;
        }

        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        guidanceProxy.StopCurrentTask();
    }
}
