/*
 * Switches to the world map unless a dragon island scene is current. With the SD setting it
 * removes the city and AvA mediators and may fill the body with the map header's coordinates.
 * Otherwise it sends hide notifications. It then unloads unused assets and sends "showmapview"
 * with the body and "switchView" with MAP.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;
using UnityEngine;

public class MapCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
		if (InIsland == true) {
			return;
		}
        if (Utils.UseSdSetting)
        {
            (Facade.RetrieveMediator("cityview") as CityMeditor).Remove();
            (Facade.RetrieveMediator("AvAView") as AvAMeditor).Remove();
            var mainchrome = (Facade as ApplicationFacade).MainContainer.mainchrome;
            // Only when no body was given and both header inputs hold text does the body become
            // {"x", "y"} from the header coordinates.
            if (notification.Body == null && mainchrome.mapheader.inputX.text != string.Empty && mainchrome.mapheader.inputY.text != string.Empty)
            {
                var bodyObject = new Dictionary<string, int>();
                bodyObject.Add("x", mainchrome.mapheader.xCoord);
                bodyObject.Add("y", mainchrome.mapheader.yCoord);
                notification.Body = bodyObject;
            }
        }
        else
        {
            SendNotification("hidecityview");
            SendNotification("hide_ava_view");
        }
        
        (Facade.RetrieveMediator("AvAView") as AvAMeditor).Remove();
        Resources.UnloadUnusedAssets();

        SendNotification("showmapview", notification.Body);
        SendNotification("switchView", SceneSwitch.ViewType.MAP);
    }
	
	bool InIsland {
		get {
			return SceneSwitch.IsDragonIsland(MainContainer.Instance.sceneSwitch.CurSceneName);
		}
	}
}
