/*
 * Mediator for the exchange panel, registered under the allianceGrotto dialog id. Creation,
 * notification interests and notification handling all defer unchanged to DialogMediator.
 */
using UnityEngine;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class GrottoExchangeMediator : DialogMediator<GrottoExchangePanel> {
    public const string NAME = "grottoexchange";


	public GrottoExchangeMediator()
		: base(NAME, "allianceGrotto")
	{}

	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
        base.OnDialogCreated(request);

	}

	public override IList<string> ListNotificationInterests() {
		var result = base.ListNotificationInterests();
		return result;
	}

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

}
