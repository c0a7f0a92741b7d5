using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GuidanceTaskCommand : SimpleCommand
{
        
    /// <summary>
    /// Execute the command to launch the parser
    /// </summary>
    public override void Execute (INotification notification)
    {
        base.Execute (notification);

		// This command only opens the guidance task scene and reads nothing from the notification.
		MainContainer.Instance.OpenSceneGuidanceTask();

    }
    
}
