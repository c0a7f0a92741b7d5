/*
 * Tracks one purchase offer event, set by Init or by socket messages, and posts PureMVC
 * notifications when it starts, ends or its claim state changes. Claiming posts an index to the
 * server and stores the claim state that comes back.
 */
using PureMVC.Patterns;
using PrivetorUtilities;
using Newtonsoft.Json;
using System.Collections.Generic;

public class OfferEventProxy : Proxy
{
	public const string NAME = "offerevent";
	public const string EVENT_START = "purchase_event_start";
	public const string EVENT_END = "purchase_event_end";
	public const string EVENT_SYNC_CLAIM = "purchase_event_sync_claim_state";

	private OfferEventVO offerEventVO;
	public bool IsActive
	{
		// The event is active only while one is loaded and its end_at is later than the current
		// server time.
		get{ return offerEventVO != null && offerEventVO.end_at > ApplicationVO.CurrentServerTime;}
	}

	public OfferEventVO EventVO
	{
		get{ return offerEventVO;}	
	}

	public OfferEventProxy() : base(NAME)
	{
    }

	public void Init(OfferEventVO vo)
	{
		offerEventVO = vo;
		if(IsActive)
		{
			SendNotification("offer_event_start");
		}
	}

	public void Claim(int index)
	{
		Dictionary<string,string> dict = new Dictionary<string,string>();
		dict.Add("index", index.ToString());
		// The reply is ignored if it carries no claim state or if an end message cleared the event
		// in the meantime. The update notification carries the claimed index.
		DServerConnection.instance.Post<OfferEventClaim>("purchase_events/"+ offerEventVO.id +"/claim", dict,delegate(OfferEventClaim response) {
			if(response.claim_state == null || offerEventVO == null)
				return;
			offerEventVO.claim_state = response.claim_state;
			ToasterProxy.ShowToaster("alliancesignin.toaster.getrewards".T (), "toaster_i");
			SendNotification("offer_event_update", index);
		});
	}

	public void HandleSocketMessage(SocketData data)
	{
		if(data == null)
			return;
		switch(data.type)
		{
			case EVENT_START:
				// A start message replaces any loaded event, but the start notification is posted
				// only if the new one is active.
				offerEventVO = JsonFx.Json.JsonReader.CoerceType<OfferEventVO>(data.data);
				if(IsActive)
				{
					SendNotification("offer_event_start");
				}
				break;
			case EVENT_END:
				// The event is cleared and the end notification is posted whether or not an event
				// was loaded.
				offerEventVO = null;
				SendNotification("offer_event_end");
				break;
			case EVENT_SYNC_CLAIM:
				OfferEventSyncClaimData o = JsonFx.Json.JsonReader.CoerceType<OfferEventSyncClaimData>(data.data);
				// A sync message is ignored unless an event is already loaded.
				if(offerEventVO == null)
					break;
				offerEventVO.claim_state = o.claim_state;
				offerEventVO.today_joined = o.today_joined;
				offerEventVO.all_joined = o.all_joined;
                SendNotification("offer_event_update");
                break;
		}
	}
}
