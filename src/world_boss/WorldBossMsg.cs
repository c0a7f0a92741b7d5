/*
 * Defines protobuf-net message contracts for a world boss fight: a live update carrying the boss's
 * remaining life, a leaderboard and attack logs; a result carrying whether the boss died, level
 * information and the optional last-hit player; and a reward sync request with its response of
 * three reward flags. Each class implements IExtensible, so fields not declared here survive a
 * read and a later write.
 */
using ProtoBuf;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace world_boss
{
	[Serializable, ProtoContract(Name=@"WorldBossUpdatedRes")]
	public class WorldBossUpdatedRes : IExtensible
	{
		
		/// <summary>
		/// Encoded with TwosComplement as a plain varint, so a negative life value would take ten
		/// bytes on the wire.
		/// </summary>
		private long _world_boss_life;
		[ProtoMember(1, IsRequired = true, Name=@"world_boss_life", DataFormat = DataFormat.TwosComplement)]
		public long world_boss_life
		{
			get { return _world_boss_life; }
			set { _world_boss_life = value; }
		}

		/// <summary>
		/// Getter-only and created once, so the deserializer adds parsed entries into this existing
		/// list instead of replacing it; an empty list writes no entries.
		/// </summary>
		private readonly List<PlayerRank> _leaderboard = new List<PlayerRank>();
		[ProtoMember(2, Name = @"leaderboard", DataFormat = DataFormat.Default)]
		public List<PlayerRank> leaderboard
		{
			get { return _leaderboard; }
		}

		private readonly List<AttackLog> _attack_logs = new List<AttackLog>();
		[ProtoMember(3, Name = @"attack_logs", DataFormat = DataFormat.Default)]
		public List<AttackLog> attack_logs
		{
			get { return _attack_logs; }
		}
		/// <summary>
		/// Holds unknown fields seen during deserialization; Extensible.GetExtensionObject creates
		/// it on first use only when createIfMissing is true.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);}
	}

	[Serializable, ProtoContract(Name=@"WorldBossFinishedRes")]
	public class WorldBossFinishedRes : IExtensible
	{
		private bool _is_died;
		/// <summary>
		/// IsRequired makes the field be written even when it is false, and the same holds for the
		/// other required numeric and bool members.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name=@"is_died", DataFormat = DataFormat.Default)]
		public bool is_died
		{
			get { return _is_died; }
			set { _is_died = value; }
		}

		private int _cur_lv;
		[ProtoMember(2, IsRequired = true, Name=@"cur_lv", DataFormat = DataFormat.TwosComplement)]
		public int cur_lv
		{
			get { return _cur_lv; }
			set { _cur_lv = value; }
		}

		private int _next_lv;
		[ProtoMember(3, IsRequired = true, Name=@"next_lv", DataFormat = DataFormat.TwosComplement)]
		public int next_lv
		{
			get { return _next_lv; }
			set { _next_lv = value; }
		}

		/// <summary>
		/// Null means absent; the getter reports an absent value as an empty string, so readers
		/// cannot tell absent from empty without last_hit_playerSpecified.
		/// </summary>
		private string _last_hit_player;
		[ProtoMember(4, IsRequired = false, Name=@"last_hit_player", DataFormat = DataFormat.Default)]
		public string last_hit_player
		{
			get { return _last_hit_player ?? ""; }
			set { _last_hit_player = value; }
		}
		[XmlIgnore]
		[Browsable(false)]
		public bool last_hit_playerSpecified
		{
			get { return _last_hit_player != null; }
			// Acts only when the requested state differs from the current one: with the field
			// null, setting true stores "" (the getter's fallback), so an empty string is then
			// serialized; with it non-null, setting false clears it to null.
			set { if (value == (_last_hit_player == null)) _last_hit_player = value ? last_hit_player : (string)null; }
		}
		/// <summary>
		/// protobuf-net finds ShouldSerialize and Reset methods by name, so this pair decides
		/// whether field 4 is written and how it is cleared.
		/// </summary>
		private bool ShouldSerializelast_hit_player() { return last_hit_playerSpecified; }
		private void Resetlast_hit_player() { last_hit_playerSpecified = false; }
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);}
	}

	[Serializable, ProtoContract(Name=@"SyncRewardReq")]
	public class SyncRewardReq : IExtensible
	{
		private long _tpl_id;
		private long _world_boss_lv;
		/// <summary>
		/// Nested message, marked required, so it is expected on every request.
		/// </summary>
		private job.WorldBossMyRank _my_rank;
		[ProtoMember(1, IsRequired = true, Name=@"tpl_id", DataFormat = DataFormat.TwosComplement)]
		public long tpl_id
		{
			get { return _tpl_id; }
			set { _tpl_id = value; }
		}
		[ProtoMember(2, IsRequired = true, Name=@"world_boss_lv", DataFormat = DataFormat.TwosComplement)]
		public long world_boss_lv
		{
			get { return _world_boss_lv; }
			set { _world_boss_lv = value; }
		}
		[ProtoMember(3, IsRequired = true, Name=@"my_rank", DataFormat = DataFormat.Default)]
		public job.WorldBossMyRank my_rank
		{
			get { return _my_rank; }
			set { _my_rank = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);}
	}

	[Serializable, ProtoContract(Name=@"SyncRewardRes")]
	public class SyncRewardRes : IExtensible
	{
		/// <summary>
		/// Each of the three flags is required, so all of them are written even when false.
		/// </summary>
		private bool _participate_reward;
		[ProtoMember(1, IsRequired = true, Name=@"participate_reward", DataFormat = DataFormat.Default)]
		public bool participate_reward
		{
			get { return _participate_reward; }
			set { _participate_reward = value; }
		}

		private bool _damage_reward;
		[ProtoMember(2, IsRequired = true, Name=@"damage_reward", DataFormat = DataFormat.Default)]
		public bool damage_reward
		{
			get { return _damage_reward; }
			set { _damage_reward = value; }
		}

		private bool _rank_reward;
		[ProtoMember(3, IsRequired = true, Name=@"rank_reward", DataFormat = DataFormat.Default)]
		public bool rank_reward
		{
			get { return _rank_reward; }
			set { _rank_reward = value; }
		}
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);}
	}	
}
