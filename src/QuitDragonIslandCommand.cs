/*
 * On leaving the dragon island, reactivates the game object of each of the city's dragons. Each
 * dragon's mediator is found by the dragon's type.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class QuitDragonIslandCommand : SimpleCommand
{
	public override void Execute(INotification notification)
	{
        base.Execute(notification);
		ShowAllDragon ();
	}
	
	void ShowAllDragon() {
		CityDetail city = CityProxy.GetInstance().City;
		for (int i = 0, n = city.Dragons.Count; i < n; ++i) {
			GreatDragon dragon = city.Dragons[i];
			DragonMediator dragonMediator = ApplicationFacade.Instance.RetrieveMediator(dragon.type) as DragonMediator;		
			dragonMediator.Dragon.gameObject.SetActive(true);
		}
	}
}
