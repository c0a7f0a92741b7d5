/*
 * Runs the grotto help dialog. When it opens, it fills the panel from the proxy's cached ally list
 * and soul piece count. On each "heartBeatCmd" notification it refreshes every row's remaining
 * time.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine.SocialPlatforms;

public class GrottoHelpMediator : DialogMediator<GrottoHelpPanel>
{
	public new const string NAME = "grottohelp";

	public GrottoHelpMediator() : base(NAME, "allianceGrotto")
	{

	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// Until the allies' explorations are asked for (the help page's Open asks), none are known.
		var allies = GrottoProxy.Instance.AllyExploreList ?? new List<GrottoVO.AllyExplore>();
		// The helped count starts at 0 here; the panel's InitUI later passes the proxy's
		// LeftHelpCount.
		DialogContentComponent.SetData(allies, GrottoProxy.Instance.SoulPieceQuantity, 0);
	}

	public override IList<string> ListNotificationInterests()
	{
		var fatherList = base.ListNotificationInterests();
		// The heartbeat is added to the base interests, so the base notifications are still
		// handled.
		fatherList.Add("heartBeatCmd");
		return fatherList;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case "heartBeatCmd":
				DialogContentComponent.RefreshGrottoHelpTime();
				break;
		}
	}
}
