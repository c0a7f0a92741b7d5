/*
 * Shows or hides every dragon of the current city according to the notification body: "true"
 * activates each dragon's GameObject, "false" deactivates it, and any other body does nothing.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class ShowDragonCommand : SimpleCommand
{
	public ShowDragonCommand()
	{
	}

	public override void Execute( INotification notification )
	{
		string show = notification.Body as string;
		if (show == "true")
		{
			ShowDragons();
		}
		else if (show == "false")
		{
			HideDragons();
		}
	}

	private void  HideDragons()
	{
			CityDetail city = CityProxy.GetInstance().City;
			for (int i = 0, l = city.Dragons.Count; i < l; i++)
			{
				GreatDragon drag = city.Dragons[i];
				// Each mediator is looked up by the dragon's type string, so every dragon in the
				// city needs a DragonMediator registered under that name.
				DragonMediator mediator = ApplicationFacade.Instance.RetrieveMediator(drag.type) as DragonMediator;
				mediator.Dragon.gameObject.SetActive(false);
			}
		
	}
	private void  ShowDragons()
	{
			CityDetail city = CityProxy.GetInstance().City;
			for (int i = 0, l = city.Dragons.Count; i < l; i++)
			{
				GreatDragon drag = city.Dragons[i];
				DragonMediator mediator = ApplicationFacade.Instance.RetrieveMediator(drag.type) as DragonMediator;
				mediator.Dragon.gameObject.SetActive(true);
			}

	}
}
