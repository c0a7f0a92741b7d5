using System;
using System.Collections.Generic;
using PureMVC.Patterns;

/// <summary>
/// The realms (game servers) the player may play on: the list with the player's character on each
/// (GET realms), the move to another realm (PUT player/realm, after which the game starts again in
/// it), and the exclusive realm event of the running realm (set from the activities), whose item
/// phase ends before the event does. The heart beat forgets the event once it is over.
/// </summary>
public class RealmsProxy : Proxy
{
	public new const string NAME = "realms";

	public ExclusiveRealmTimeVO exclusiveRealmTimeVO;

	public RealmsProxy() : base(NAME)
	{
	}

	public void GetRealmsList(Action<IList<RealmVO>> callback)
	{
		DServerConnection.instance.Get<RealmsResponse>("realms", delegate(RealmsResponse response)
		{
			List<RealmVO> realms = new List<RealmVO>();
			if (response.result != null)
			{
				foreach (RealmEntry entry in response.result)
				{
					realms.Add(new RealmVO(entry.id, entry.name, entry.language, entry.fullness, entry.current, entry.player, entry.pvp, entry.server_type,
						entry.activity_realm_can_join, entry.activity_finish_time, entry.activity_account, entry.min_player_level));
				}
			}
			callback(realms);
		});
	}

	public void ChangeRealm(string realmId, Action<BaseVO> callback)
	{
		DServerConnection.instance.Put<BaseVO>("player/realm", new Dictionary<string, string> { { "realm_id", realmId } }, callback);
	}

	/// <summary>
	/// True once the item phase of the running exclusive realm event has ended.
	/// </summary>
	public bool IsExclusiveDummyEnd()
	{
		return exclusiveRealmTimeVO != null && ApplicationVO.CurrentServerTime >= exclusiveRealmTimeVO.dummy_item_end_at;
	}

	public void Update()
	{
		if (exclusiveRealmTimeVO != null && ApplicationVO.CurrentServerTime >= exclusiveRealmTimeVO.end_at)
		{
			exclusiveRealmTimeVO = null;
		}
	}

	private class RealmsResponse : BaseVO
	{
		public List<RealmEntry> result;
	}

	private class RealmEntry
	{
		public string id;
		public string name;
		public string language;
		public string fullness;
		public bool current;
		public PlayerVO player;
		public int pvp;
		public int server_type;
		public string activity_realm_can_join;
		public string activity_finish_time;
		public string activity_account;
		public string min_player_level;
	}
}
