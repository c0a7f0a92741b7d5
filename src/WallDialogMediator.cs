/*
 * Manages the wall dialog and pairs it with one child panel mediator, chosen by the IsNewReam
 * flag: it registers that panel when this mediator is registered and removes it again on removal.
 * When the dialog is created, it subscribes to tab changes so that opening the dragon-select page
 * asks that panel for a formation.
 */
using System;
using System.Linq;

public class WallDialogMediator : DialogMediator<WallDialog> {
	public const string NAME = "wallDialog";

	/// <summary>
	/// Registering this instance marks it as a Mediator within the puremvc system.
	/// </summary>
	public WallDialogMediator()
		: base(NAME, "wallDialog") {
	}

	#region Overriden Methods
	public override void OnRemove() {
		base.OnRemove();
		// The panel is removed by its registered name, so the flag must read the same here as it
		// did in OnRegister for the matching panel to go.
		if(!DragonKeepProxy.Instance.IsNewReam) {
			Facade.RemoveMediator("wallDefensePanel");
		} else {
			Facade.RemoveMediator("wallDragonSelectPanel");
		}
	}

	public override void OnRegister() {
		base.OnRegister();
		if(!DragonKeepProxy.Instance.IsNewReam) {
			Facade.RegisterMediator(new WallDefensePanelMediator());
		} else {
			Facade.RegisterMediator(new WallDragonSelectMediator());
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);

		// Tab switches on the top panel route to changeTabHandler from here on.
		DialogContentComponent.TopTabPanel.PageOpened += new EventHandler<UIPageDataContainer.PageOpenedEventArgs>(changeTabHandler);
	}

	#endregion

	private void changeTabHandler(object sender, UIPageDataContainer.PageOpenedEventArgs e) {
		switch(e.PageID) {
			// Opening the defense page needs no request.
			case "WallDefense":
				break;
			case "WallDragonSelect":
				// When this lookup or cast finds no dragon-select mediator, the result is null and
				// no formation is requested.
				WallDragonSelectMediator wallDragonSelect = Facade.RetrieveMediator("wallDragonSelectPanel") as WallDragonSelectMediator;
				if(wallDragonSelect != null) {
					wallDragonSelect.RequestFormation(DragonConstants.DRAGONS.Count);
				}
				break;
		}
	}
}
