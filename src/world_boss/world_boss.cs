/*
 * Defines the protobuf-net message contracts for the world_boss namespace: records for leaderboard
 * rows and attack logs, plus request and response messages for entering the encounter, attacking,
 * speeding up or finishing attack jobs, and querying rewards. The serializer reads and writes each
 * class through its ProtoMember tag numbers rather than the order members are declared. Repeated
 * fields are get-only lists created with the object, so decoding fills them by appending. Optional
 * nested messages stay null until set. Every class implements IExtensible, so fields with unknown
 * tags survive a decode and re-encode.
 */
namespace world_boss {
  /// <summary>
  /// One leaderboard row. All three members are IsRequired, so protobuf-net writes them even at
  /// their defaults; a rank of 0 still goes on the wire.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlayerRank")]
  public class PlayerRank : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Backing fields stay 0 or null until a setter or the deserializer assigns them.
    /// </summary>
    private long _rank;
    private long _damage;
    private string _player_name;
    /// <summary>
    /// Holds wire fields whose tags this contract does not declare. It stays null until
    /// Extensible.GetExtensionObject is called with createIfMissing true, which lets unknown data
    /// pass through a read and a later write.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
  
    /// <summary>
    /// TwosComplement writes the long as a plain varint: small positive values take one or two
    /// bytes, and any negative value takes the full ten bytes of a protobuf int64.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"rank", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long rank
    {
      get { return _rank; }
      set { _rank = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"damage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long damage
    {
      get { return _damage; }
      set { _damage = value; }
    }

    /// <summary>
    /// The Default format for a string is a UTF-8, length-prefixed field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"player_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string player_name
    {
      get { return _player_name; }
      set { _player_name = value; }
    }
    /// <summary>
    /// Explicit interface implementation, so it can be reached only through an IExtensible
    /// reference, such as the serializer's. The ref argument lets the shared helper store a newly
    /// created extension in this instance's field.
    /// </summary>
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A single attack entry carrying a timestamp-like value, the damage dealt and the attacker's
  /// name. All three fields are required, in the same layout as PlayerRank.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AttackLog")]
  public class AttackLog : global::ProtoBuf.IExtensible
  {
    private long _created_at;
    private long _damage;
    private string _player_name;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"created_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long created_at
    {
      get { return _created_at; }
      set { _created_at = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"damage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long damage
    {
      get { return _damage; }
      set { _damage = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"player_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string player_name
    {
      get { return _player_name; }
      set { _player_name = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reply to entering the world boss. Tags run from 1 to 6 but are declared out of order:
  /// leaderboard (5) sits before my_rank (3). Only the tag numbers shape the encoding, so the
  /// declaration order can change freely while the numbers must stay fixed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EnterWorldBossRes")]
  public class EnterWorldBossRes : global::ProtoBuf.IExtensible
  {
    private long _max_world_boss_life;
    private long _cur_world_boss_life;
    /// <summary>
    /// The list is readonly and has no setter. When decoding into an object that already holds
    /// entries, protobuf-net appends to them instead of replacing them, so reuse a message only
    /// after clearing it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PlayerRank> _leaderboard = new global::System.Collections.Generic.List<PlayerRank>();
    /// <summary>
    /// Optional nested messages start null. DefaultValue(null) together with IsRequired false means
    /// a null reference is left out of the output entirely.
    /// </summary>
    private job.WorldBossMyRank _my_rank = null;
    private march.March _march = null;
    private readonly global::System.Collections.Generic.List<AttackLog> _attack_logs = new global::System.Collections.Generic.List<AttackLog>();
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"max_world_boss_life", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long max_world_boss_life
    {
      get { return _max_world_boss_life; }
      set { _max_world_boss_life = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"cur_world_boss_life", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long cur_world_boss_life
    {
      get { return _cur_world_boss_life; }
      set { _cur_world_boss_life = value; }
    }
    /// <summary>
    /// A repeated field: an empty list writes nothing, and each element is written as its own tag-5
    /// entry in list order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name=@"leaderboard", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PlayerRank> leaderboard
    {
      get { return _leaderboard; }
    }
  
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"my_rank", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public job.WorldBossMyRank my_rank
    {
      get { return _my_rank; }
      set { _my_rank = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"march", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public march.March march
    {
      get { return _march; }
      set { _march = value; }
    }
    /// <summary>
    /// Attack history in list order. Decoding appends one AttackLog for each tag-6 entry it reads.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name=@"attack_logs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<AttackLog> attack_logs
    {
      get { return _attack_logs; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Attack request naming a general, a set of troop quantities and an optional dragon. It is the
  /// only message here with a nullable scalar, so it uses the Specified pattern below.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AttackWorldBossReq")]
  public class AttackWorldBossReq : global::ProtoBuf.IExtensible
  {
    private long _general_id;
    private readonly global::System.Collections.Generic.List<comm.TroopQty> _troops = new global::System.Collections.Generic.List<comm.TroopQty>();
    /// <summary>
    /// Nullable backing lets "not sent" differ from a sent value of 0.
    /// </summary>
    private uint? _dragon_id;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"general_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long general_id
    {
      get { return _general_id; }
      set { _general_id = value; }
    }
    [global::ProtoBuf.ProtoMember(3, Name=@"troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.TroopQty> troops
    {
      get { return _troops; }
    }
  
    /// <summary>
    /// The getter returns 0 when nothing is set. The setter always stores a value, so assigning 0
    /// still marks the field as present and it will be encoded.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"dragon_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint dragon_id
    {
      get { return _dragon_id ?? default(uint); }
      set { _dragon_id = value; }
    }
    /// <summary>
    /// Acts only when the requested state differs from the current one, since value == (_dragon_id
    /// == null) holds in just that case. Setting true on an unset field stores this.dragon_id,
    /// which is 0. Setting false on a set field clears it to null. Setting true on a field already
    /// set changes nothing and keeps its value.
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool dragon_idSpecified
    {
      get { return _dragon_id != null; }
      set { if(value == (_dragon_id == null)) _dragon_id = value ? this.dragon_id : (uint?)null; }
    }
    /// <summary>
    /// protobuf-net finds these private members by their ShouldSerialize and Reset name prefixes.
    /// The first skips tag 2 unless a value is present; the second clears the field back to unset.
    /// </summary>
    private bool ShouldSerializedragon_id() { return dragon_idSpecified; }
    private void Resetdragon_id() { dragon_idSpecified = false; }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Attack result. res_code is an enum carried as a varint. city_troops and march come back
  /// alongside it and may be empty or null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AttackWorldBossRes")]
  public class AttackWorldBossRes : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Holds the enum's zero value until assigned. Being required, that value is written even when
    /// unset.
    /// </summary>
    private AttackWorldBossResCode _res_code;
    private readonly global::System.Collections.Generic.List<comm.TroopQty> _city_troops = new global::System.Collections.Generic.List<comm.TroopQty>();
    private march.March _march = null;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"res_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public AttackWorldBossResCode res_code
    {
      get { return _res_code; }
      set { _res_code = value; }
    }
    /// <summary>
    /// Decoding appends one troop quantity for each tag-2 entry.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"city_troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.TroopQty> city_troops
    {
      get { return _city_troops; }
    }
  
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"march", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public march.March march
    {
      get { return _march; }
      set { _march = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result of speeding up an attack job: a required status code and an optional job, which is null
  /// and omitted when not set.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SpeedUpAttackJobRes")]
  public class SpeedUpAttackJobRes : global::ProtoBuf.IExtensible
  {
    private SpeedUpAttackJobResCode _res_code;
    private job.Job _job = null;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"res_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public SpeedUpAttackJobResCode res_code
    {
      get { return _res_code; }
      set { _res_code = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public job.Job job
    {
      get { return _job; }
      set { _job = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result of finishing an attack job at once. It has the same shape as SpeedUpAttackJobRes plus a
  /// required ruby amount at tag 2, which is why job moves to tag 3.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InstantFinishAttackJobRes")]
  public class InstantFinishAttackJobRes : global::ProtoBuf.IExtensible
  {
    private InstantFinishAttackJobResCode _res_code;
    /// <summary>
    /// Required, so it is written even when 0.
    /// </summary>
    private long _ruby;
    private job.Job _job = null;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"res_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public InstantFinishAttackJobResCode res_code
    {
      get { return _res_code; }
      set { _res_code = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ruby", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long ruby
    {
      get { return _ruby; }
      set { _ruby = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public job.Job job
    {
      get { return _job; }
      set { _job = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reward query made of three required longs, each always written, tags 1 to 3 in declaration
  /// order.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MyRewardReq")]
  public class MyRewardReq : global::ProtoBuf.IExtensible
  {
    private long _tpl_id;
    private long _world_boss_lv;
    private long _world_boss_realm_id;
    private global::ProtoBuf.IExtension extensionObject;
  
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"tpl_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long tpl_id
    {
      get { return _tpl_id; }
      set { _tpl_id = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"world_boss_lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long world_boss_lv
    {
      get { return _world_boss_lv; }
      set { _world_boss_lv = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"world_boss_realm_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long world_boss_realm_id
    {
      get { return _world_boss_realm_id; }
      set { _world_boss_realm_id = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Reward reply with four separate repeated item lists, each independent and possibly empty.
  /// my_rank takes tag 1 although it is declared last, and the reward lists use tags 2 to 5.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MyRewardRes")]
  public class MyRewardRes : global::ProtoBuf.IExtensible
  {
    private readonly global::System.Collections.Generic.List<comm.ItemQty> _last_hit_reward = new global::System.Collections.Generic.List<comm.ItemQty>();
    private readonly global::System.Collections.Generic.List<comm.ItemQty> _damage_reward = new global::System.Collections.Generic.List<comm.ItemQty>();
    private readonly global::System.Collections.Generic.List<comm.ItemQty> _participate_reward = new global::System.Collections.Generic.List<comm.ItemQty>();
    private readonly global::System.Collections.Generic.List<comm.ItemQty> _rank_reward = new global::System.Collections.Generic.List<comm.ItemQty>();
    private job.WorldBossMyRank _my_rank = null;
    private global::ProtoBuf.IExtension extensionObject;
    [global::ProtoBuf.ProtoMember(2, Name=@"last_hit_reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.ItemQty> last_hit_reward
    {
      get { return _last_hit_reward; }
    }
  
    [global::ProtoBuf.ProtoMember(3, Name=@"damage_reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.ItemQty> damage_reward
    {
      get { return _damage_reward; }
    }
  
    [global::ProtoBuf.ProtoMember(4, Name=@"participate_reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.ItemQty> participate_reward
    {
      get { return _participate_reward; }
    }
  
    [global::ProtoBuf.ProtoMember(5, Name=@"rank_reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<comm.ItemQty> rank_reward
    {
      get { return _rank_reward; }
    }
  
    /// <summary>
    /// Optional. It stays null and is omitted from the output unless assigned.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"my_rank", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public job.WorldBossMyRank my_rank
    {
      get { return _my_rank; }
      set { _my_rank = value; }
    }
    ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
