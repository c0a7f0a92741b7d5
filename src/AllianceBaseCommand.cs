/*
 * Clears the world map and AvA views. With UseSdSetting it removes each mediator that is loaded;
 * otherwise it sends the hide notifications for both.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class AllianceBaseCommand : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		base.Execute(notification);
		if (Utils.UseSdSetting)
		{
			MapMeditor mapMeditor = Facade.RetrieveMediator("mapView") as MapMeditor;
			if (mapMeditor.IsLoaded())
			{
				mapMeditor.Remove();
			}
			AvAMeditor avAMeditor = Facade.RetrieveMediator("AvAView") as AvAMeditor;
			if (avAMeditor.IsLoaded())
			{
				avAMeditor.Remove();
			}
		}
		else
		{
			SendNotification("hidemapview");
			SendNotification("hide_ava_view");
		}
	}
}
