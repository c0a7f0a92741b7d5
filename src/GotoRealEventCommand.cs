/*
 * Routes an event name from the notification body to its screen: most names close all dialogs and
 * open a matching one, the two minigame names do so only while a current event exists and
 * otherwise show a notice, and "servermerge" opens its own dialog. A non-string or unknown body
 * does nothing.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;


public class GotoRealEventCommand : SimpleCommand
{
	override public void Execute(INotification notification)
	{
		base.Execute(notification);
		string name = notification.Body as string;
		switch (name) {
		case "ItemSale":
			_Goto ("shopDialog");
			break;
		case "Tournament":
			_Goto ("leaderboard_dialog");
			break;
		case "MiniGame":
		{
			MinigameEventVO vo = ((MinigameProxy)ApplicationFacade.Instance.RetrieveProxy("minigame")).CurrentEvent;
			if (null != vo) {
				_Goto ("minigame");
			} else {
				_CannotGoto();
			}
			break;
		}
		case "WheelGame":
		{
			MinigameEventVO vo = ((WheelGameProxy)ApplicationFacade.Instance.RetrieveProxy("wheelGame")).CurrentEvent;
			if (null != vo) {
				_Goto ("wheelGame");
			} else {
				_CannotGoto();
			}
			break;
		}
		case "GeneralGacha":
			BuildingVO building = CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter");
			building.jumpTab = true;
			_Goto ("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"));
			break;
		case "servermerge":
			ServerMergeDialog.Show (false);
			break;
		}
	}

	/// <summary>
	/// Closes every open dialog before opening dlgId.
	/// </summary>
	private void _Goto(string dlgId, object data = null) {
		DialogsProxy pPxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
		pPxy.CloseAllDialogs();
		pPxy.OpenDialog(dlgId, data);
	}

	private void _CannotGoto() {
		// Used when a minigame proxy has no current event; shows a notice titled from the
		// localized notice bar key.
		ConfirmationVO vo = new ConfirmationVO (PrivetorUtilities.DI18n.T ("infobar.name.noticebar"), "",
			                    true, 2,
			                    "",
			                    null,
			                    null);
		SendNotification ("showConfirmation", vo);
	}
}
