/*
 * Switches to the AvA view. It tears down the city and map mediators and may supply coordinates
 * from the header as the body. It then hides the dragon island, drops the alliance-base mediator
 * and frees unused assets before sending show_ava_view and switchView.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;
using System.Collections.Generic;

using PrivetorUtilities;

public class AvACommand : SimpleCommand
{
	public AvACommand()
	{
	}

	public override void Execute (INotification notification)
	{
		base.Execute(notification); 
		(Facade.RetrieveMediator("cityview") as CityMeditor).Remove();
        (Facade.RetrieveMediator("mapView") as MapMeditor).Remove();
		if(Utils.UseSdSetting)
		{
			Mainchrome head = ((ApplicationFacade)Facade).MainContainer.mainchrome;
			// Coordinates are filled in only when no body was sent and both header inputs hold
			// text; the values come from xCoord and yCoord, and show_ava_view later carries them.
			if (notification.Body == null && head.header_AvA.inputX.text != string.Empty && head.header_AvA.inputY.text != string.Empty)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add("x", head.header_AvA.xCoord);
				dictionary.Add("y", head.header_AvA.yCoord); 
				notification.Body = dictionary;
			}
		}
        SendNotification("hide_dragonisland");
            ApplicationFacade.Instance.RemoveMediator("alliancebase_home");
        Resources.UnloadUnusedAssets();
        SendNotification("show_ava_view", notification.Body);
        SendNotification("switchView", SceneSwitch.ViewType.AVA);
	}
}
