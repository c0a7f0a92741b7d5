/*
 * Switches the display to the city view by hiding the map and AvA views, removing their mediators'
 * loaded content, and freeing unused assets. It then shows the current city and broadcasts its
 * resources and the view switch.
 */
using UnityEngine;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CityCommand : SimpleCommand
{
	public CityCommand ()
    {
		
	}
	
	public override void Execute (INotification notification)
    {
		base.Execute(notification);

		var cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;

		SendNotification("hidemapview");
		SendNotification("hide_ava_view");	

		// The map view is unloaded only under this setting, while the AvA view below is unloaded
		// regardless.
		if(Utils.UseSdSetting)
		{
			MapMeditor mapmediator = Facade.RetrieveMediator("mapView") as MapMeditor;
			if(mapmediator.IsLoaded())
				mapmediator.Remove();
		}

		AvAMeditor avaMediator = Facade.RetrieveMediator("AvAView") as AvAMeditor;
		if(avaMediator.IsLoaded())
			avaMediator.Remove();
		// This runs after the removals so that assets held only by the removed views can be freed.
		Resources.UnloadUnusedAssets();

		// A true body also sends backcityview before the city is shown, and a non-null body that
		// is not a bool makes the cast throw.
		if(notification.Body != null)
		{
			if( (bool)notification.Body == true )
			{
				SendNotification("backcityview");
			}
		}
		
		// Sends the city record looked up by the current city's id, not the City object itself.
		SendNotification("showcityview", cityProxy.GetCityById(cityProxy.City.id));
		SendNotification("RESOURCE_CHANGED", cityProxy.CityResources);
		SendNotification("switchView", SceneSwitch.ViewType.CITY);
		if(MainContainer.Instance != null && MainContainer.Instance.sceneSwitch!=null)
			MainContainer.Instance.sceneSwitch.CurSceneName="cityview";
    }
}
