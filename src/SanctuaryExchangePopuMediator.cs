/*
 * Creates the exchange popup with the current blue stone count, and rebuilds it on the next-day
 * notification.
 */
using System.Collections.Generic;

public class SanctuaryExchangePopuMediator : DialogMediator<SanctuaryExchangePopuDialog>
{
	public const string NAME = "sanctuaryexchangepopup";

	public SanctuaryExchangePopuMediator() : base (NAME, "sanctuary_exchange_popup") { }

	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.Init(SanctuaryProxy.Instance.GetStoneQty(comm.AltarStoneType.BLUE));
	}

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> retVal = base.ListNotificationInterests ();
		retVal.Add("nextDayComeCmd");
		return retVal;
	}

	public override void HandleNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleNotification (notification);
		switch(notification.Name)
		{
			case "nextDayComeCmd":
				// The reset has to come before Init, because SetData reads GetExchangedRes to
				// compute each row's remaining daily limit.
				SanctuaryProxy.Instance.ResetExchangedResNextDayCmd();
				DialogContentComponent.Init(SanctuaryProxy.Instance.GetStoneQty(comm.AltarStoneType.BLUE));
				break;
		}
	}
}
