using PureMVC.Patterns;

/// <summary>
/// The running link game event (the great dragon chest): set from the post-login data, cleared when
/// the game restarts. Each change is told as "linkgameEventUpdated" with the event (null when none
/// runs); an event already over counts as none.
/// </summary>
public class LinkGameProxy : Proxy
{
	public new const string NAME = "GreatDragonChestProxy";

	private static LinkGameEventVO currentEvent;

	public LinkGameProxy() : base(NAME)
	{
	}

	public LinkGameEventVO CurrentEvent
	{
		get
		{
			if (currentEvent != null && currentEvent.end <= PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime))
			{
				currentEvent = null;
			}
			return currentEvent;
		}
	}

	public void RefreshCurrentEventData(LinkGameEventVO data, bool sendUpdateNotification = true)
	{
		currentEvent = data;
		if (sendUpdateNotification)
		{
			SendNotification("linkgameEventUpdated", CurrentEvent);
		}
	}

	public static void Clear()
	{
		currentEvent = null;
	}
}
