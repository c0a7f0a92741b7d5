/*
 * Switches the game to the field scene: it shows the field mediator's view, sends the current city
 * with "showfieldview", hides the city and map views and announces the FIELD view type.
 */
using PureMVC.Interfaces;
using UnityEngine;
using PureMVC.Patterns;

public class FieldCommand : SimpleCommand
{
    override public void Execute(INotification notification)
    {
        base.Execute(notification);

    	var cityPoxy = (Facade.RetrieveProxy("cityProxy") as CityProxy);
        (Facade.RetrieveMediator(FieldMeditor.NAME) as FieldMeditor).ShowView();
        // The city is fetched again by the id of the current City, so the notification carries the
        // city as GetCityById returns it.
        SendNotification("showfieldview", cityPoxy.GetCityById(cityPoxy.City.id));
        SendNotification("hidecityview");
        SendNotification("hidemapview");
		SendNotification("switchView",SceneSwitch.ViewType.FIELD);

    }
}
