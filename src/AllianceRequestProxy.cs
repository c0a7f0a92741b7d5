using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// Alliance requests: a member asks the others for troops (request_type 0, reinforcement) or
/// resources (request_type 1, donation). The proxy sends the player's own request, loads the
/// alliance's open requests for the alliance reports tab and for chat, keeps the player's
/// cooldown until the next request, and opens the reinforce or transport march that answers a
/// request.
/// </summary>
public class AllianceRequestProxy : Proxy
{
	public const string NAME = "AllianceRequestProxy";

	/// <summary>
	/// The server time at which the player may ask again; null when nothing holds them back.
	/// </summary>
	public int? alliance_request_end_at;

	private List<AllianceRequestVO> requests = new List<AllianceRequestVO>();

	public AllianceRequestProxy() : base(NAME)
	{
	}

	public bool IsRequestFeaturedOpen
	{
		get { return ManifestProxy.manifestVO.open_alliance_request == true; }
	}

	/// <summary>
	/// Seconds left before the player may send another request; 0 when they may.
	/// </summary>
	public int CoolDownTime
	{
		get
		{
			if (alliance_request_end_at == null)
			{
				return 0;
			}
			return Mathf.Max(0, alliance_request_end_at.Value - ApplicationVO.CurrentServerTime);
		}
	}

	/// <summary>
	/// The most one request of the type may ask for. The manifest holds one row of limits per
	/// request type, one limit per player level; levels past the row take its last limit.
	/// </summary>
	public int GetLimitByRequestType(int requestType)
	{
		int[][] limitation = ManifestProxy.manifestVO.alliance_request_limitation;
		if (limitation == null || requestType < 0 || requestType >= limitation.Length || limitation[requestType].Length == 0)
		{
			return 0;
		}
		int[] limits = limitation[requestType];
		int level = PlayerProxy.Instance.PlayerVO.level;
		return limits[Mathf.Clamp(level - 1, 0, limits.Length - 1)];
	}

	/// <summary>
	/// Loads the alliance's open requests. The list goes to the alliance reports tab and to
	/// callBack when one is given.
	/// </summary>
	public void AllianceRequests(int allianceId, Action<List<AllianceRequestVO>> callBack)
	{
		DServerConnection.instance.Get<AllianceRequestsResponse>("alliances/" + allianceId + "/alliance_requests", (AllianceRequestsResponse response) =>
		{
			requests = response.alliance_requests ?? new List<AllianceRequestVO>();
			foreach (AllianceRequestVO request in requests)
			{
				MarkRequest(request);
			}
			if (response.alliance_request_end_at != null)
			{
				alliance_request_end_at = response.alliance_request_end_at;
			}
			SendNotification("update_alliance_reports_request_data", requests);
			if (callBack != null)
			{
				callBack(requests);
			}
		});
	}

	/// <summary>
	/// Sends the player's request. The new request is shown in the alliance chat and starts the
	/// cooldown; onSuccess runs after.
	/// </summary>
	public void SendAllianceRequest(int allianceId, int requestType, string subType, int quantity, string message, Action onSuccess)
	{
		IDictionary<string, string> form = new Dictionary<string, string>();
		form["request_type"] = requestType.ToString();
		form["sub_type"] = subType ?? string.Empty;
		form["quantity"] = quantity.ToString();
		form["message"] = message ?? string.Empty;
		DServerConnection.instance.Post<AllianceRequestResponse>("alliances/" + allianceId + "/alliance_requests", form, (AllianceRequestResponse response) =>
		{
			alliance_request_end_at = response.alliance_request_end_at;
			if (response.alliance_request != null)
			{
				MarkRequest(response.alliance_request);
				requests.Add(response.alliance_request);
				ChatProxy.HandleAllianceRequest(response.alliance_request, true);
			}
			SendNotification("heartBeatCmd");
			if (onSuccess != null)
			{
				onSuccess();
			}
		});
	}

	/// <summary>
	/// A request whose state the server sent back (after a reinforce or a transport) replaces the
	/// one held, and chat shows its new progress.
	/// </summary>
	public void SeedAllianceRequest(AllianceRequestVO request)
	{
		MarkRequest(request);
		int index = requests.FindIndex(held => held.id == request.id);
		if (index >= 0)
		{
			requests[index] = request;
		}
		ChatProxy.HandleAllianceRequest(request, false);
		SendNotification("update_alliance_reports_request_data", requests);
	}

	/// <summary>
	/// Answers a resource request: the transport march to the member who asked.
	/// </summary>
	public void DonateRequest(AllianceRequestVO request)
	{
		AllianceMemberVO member = new AllianceMemberVO();
		member.player_id = request.player_id;
		member.name = request.player_name;
		member.x = request.x;
		member.y = request.y;
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["member"] = member;
		body["request"] = request;
		SendNotification("openTransportDialog", body);
	}

	/// <summary>
	/// Answers a troop request: the reinforce march to the city of the member who asked.
	/// </summary>
	public void ReinforceRequest(AllianceRequestVO request)
	{
		MapTerrainVO terrain = new MapTerrainVO();
		// A player's tile, as the other reinforce openers mark it.
		terrain.playerId = request.player_id;
		terrain.x = request.x;
		terrain.y = request.y;
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["terrain"] = terrain;
		body["request"] = request;
		SendNotification("openReinforceDialog", body);
	}

	private ChatProxy ChatProxy
	{
		get { return Facade.RetrieveProxy(ChatProxy.NAME) as ChatProxy; }
	}

	private void MarkRequest(AllianceRequestVO request)
	{
		request.isOwnRequest = request.player_id == PlayerProxy.Instance.PlayerVO.id;
	}

	public class AllianceRequestsResponse : BaseVO
	{
		public List<AllianceRequestVO> alliance_requests;
		public int? alliance_request_end_at;
	}

	public class AllianceRequestResponse : BaseVO
	{
		public AllianceRequestVO alliance_request;
		public int? alliance_request_end_at;
	}
}
