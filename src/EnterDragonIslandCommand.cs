/*
 * Shows the dragon island, then uses the scene name passed as the body to find that island's
 * mediator. The dragon of the island's type is placed at its point, and every other dragon of the
 * player's city is hidden.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;

using PrivetorUtilities;

public class EnterDragonIslandCommand : SimpleCommand
{
    public EnterDragonIslandCommand()
    {
    }

    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        SendNotification("show_dragonisland");
        HideDragon(notification.Body as string);
    }

    private void HideDragon(string sceneName)
    {
        DragonIslandMediator dragonIslandMediator = ApplicationFacade.Instance.RetrieveMediator(sceneName) as DragonIslandMediator;
        string type = dragonIslandMediator.DragonType;
        CityDetail cd = CityProxy.GetInstance().City;
        for (int i = 0, count = cd.Dragons.Count; i < count; i++)
        {
            GreatDragon gd = cd.Dragons[i];
			DragonMediator dragonMediator = ApplicationFacade.Instance.RetrieveMediator(gd.type) as DragonMediator;
            // Each dragon's mediator is looked up by its type; dragons of other types are only
            // deactivated, not moved.
            if (gd.type != type)
            {
				dragonMediator.Dragon.gameObject.SetActive(false);
                continue;
            }
            dragonMediator.RelocateDragon(dragonIslandMediator.GetDragonPoint(type));
        }
    }
}
