/*
 * Hides the map and AvA views. With the SD setting it removes each of their mediators that is
 * loaded. Otherwise it sends "hidemapview" and "hide_ava_view".
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HideMapCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        if (Utils.UseSdSetting)
        {
            var mapMeditor = Facade.RetrieveMediator("mapView") as MapMeditor;
            if (mapMeditor.IsLoaded())
            {
                mapMeditor.Remove();
            }
            var avAMeditor = Facade.RetrieveMediator("AvAView") as AvAMeditor;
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
