/*
 * Starts the task "dragons_<name>_<body>". For example, name "hatched" with body 2 gives
 * "dragons_hatched_2". A null body adds nothing after the last underscore.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HandleDragonsGuidanceCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        var guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        guidanceProxy.StartTask("dragons_" + notification.Name + "_" + notification.Body);
    }
}
