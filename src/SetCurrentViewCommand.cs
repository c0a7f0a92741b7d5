/*
 * Stores the view type carried in the notification body on the main container's scene switch; the
 * body must be a boxed SceneSwitch.ViewType.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class SetCurrentViewCommand : SimpleCommand
{
	public SetCurrentViewCommand ()
	{
	}

	public override void Execute (INotification notification)
	{
		base.Execute(notification);
		MainContainer.Instance.sceneSwitch.CurrentViewType = (SceneSwitch.ViewType)notification.Body;
	}
}
