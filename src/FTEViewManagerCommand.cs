/*
 * Reacts to two notifications on the city view: "fteResetView" snaps the scale to 1 and moves the
 * camera to a fixed position, and "fteDragonZoom" sends "CITY_UPDATED", then zooms to scale 2 over
 * 0.3 seconds.
 */
using UnityEngine;
using PureMVC.Patterns;

public class FTEViewManagerCommand : SimpleCommand
{
    
    protected CityView CityView
    {
        get
        {
            // Fetched anew from the facade on each access rather than cached.
            CityMeditor mediator = Facade.RetrieveMediator("cityview") as CityMeditor;
            return mediator.GetCityView() as CityView;
        }
    }
    
    protected void ScaleCityViewTo(float scale, float duration)
    {
        this.CityView.ScaleTo(scale, duration);
    }
    
    override public void Execute(PureMVC.Interfaces.INotification notification)
    {
        base.Execute(notification);
        switch (notification.Name)
        {
            case "fteResetView":
                ResetView();
                break;
            case "fteDragonZoom":
                Zoom();
                break;
        }
    }
    
    private void Zoom() 
    {
        SendNotification("CITY_UPDATED");
        ScaleCityViewTo(2, 0.3f);
    }
    
    
    // Reset city and monsters views
    private void ResetView()
    {           
        // reset camera
        ScaleCityViewTo(1.0f, 0.0f);
        this.CityView.SetCityCamera(new Vector3(2.0f, 100.0f, 0.0f));
    }
}
