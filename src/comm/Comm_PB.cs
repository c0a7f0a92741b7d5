/*
 * Message classes that protobuf-net reads and writes. Each class is a ProtoContract, and each of
 * its properties maps to a numbered field through ProtoMember, so the field numbers and formats
 * set the wire layout, not the property names or their order. The comm replies carry a message
 * type, two uint counters, a ulong id, optional text and a list of I18nArg values. The daily_sale,
 * item and job classes hold buy requests and replies, item/quantity pairs, and scheduled jobs with
 * optional per-kind payloads. Optional scalar fields use a nullable backing field with a Specified
 * flag and ShouldSerialize/Reset methods, which protobuf-net checks before writing the field.
 * Every class implements IExtensible, so fields it does not recognise are kept in an extension
 * object and survive a read followed by a rewrite.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace comm{
        
  /// <summary>
  /// Success reply. Fields 1 to 6 have the same numbers, types and formats as ErrRes, so bytes
  /// written by one decode cleanly as the other. The type the caller chooses to decode with is what
  /// tells success from error.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OkRes")]
  public class OkRes : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Field 1 is written as a varint of the enum's numeric value. Because it is required, it is
    /// written even when the value is the enum's zero member.
    /// </summary>
    private comm.MsgType _msg_type;
    private uint _req_fc;
    private uint _req_fpc;
    private ulong _req_mid;
    /// <summary>
    /// A null here means field 5 is absent. The msg getter hides this by returning "", so use
    /// msgSpecified to tell an absent message from an empty one.
    /// </summary>
    private string _msg;
    /// <summary>
    /// The list is created once and has no setter, so it is never null. Decoded entries are
    /// appended to it, and callers change it only through Add, Clear and similar calls.
    /// </summary>
    private readonly System.Collections.Generic.List<I18nArg> _i18n_args = new System.Collections.Generic.List<I18nArg>();
    
    /// <summary>
    /// IsRequired = true makes protobuf-net always write the field, even when it holds the default
    /// 0. Plain optional scalars would be skipped at their default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"msg_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public comm.MsgType msg_type
    {
      get { return _msg_type; }
      set { _msg_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"req_fc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint req_fc
    {
      get { return _req_fc; }
      set { _req_fc = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"req_fpc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint req_fpc
    {
      get { return _req_fpc; }
      set { _req_fpc = value; }
    }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"req_mid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong req_mid
    {
      get { return _req_mid; }
      set { _req_mid = value; }
    }
    
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string msg
    {
      // Absent and empty both read as "", so msg == "" cannot show whether field 5 was sent.
      get { return _msg ?? ""; }
      set { _msg = value; }
    }
    /// <summary>
    /// Reports field 5 as present exactly when _msg is non-null, including when _msg is "".
    /// </summary>
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool msgSpecified
    {
      get { return _msg != null; }
      set
		        {
            // The setter acts only when the requested state differs from the current one. Setting
            // true while _msg is null stores "" from the getter, which makes an empty message
            // present. Setting false while a string is held clears it to null. Requests that match
            // the current state do nothing, so setting true never overwrites an existing message.
            if (value == (_msg == null))
                _msg = value ? this.msg : (string)null;
        }
    }
    /// <summary>
    /// protobuf-net finds ShouldSerialize{name} and Reset{name} by naming pattern, even though they
    /// are private. This method keeps field 5 out of the output while it is absent. Resetmsg
    /// returns the field to absent.
    /// </summary>
    private bool ShouldSerializemsg() { return msgSpecified; }
    private void Resetmsg() { msgSpecified = false; }
    
    /// <summary>
    /// A repeated field with no IsRequired. An empty list writes nothing, so after a round trip an
    /// empty list and a missing one look the same.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name=@"i18n_args", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<I18nArg> i18n_args
    {
      get { return _i18n_args; }
    }
    
    /// <summary>
    /// Holds fields that this contract does not declare. It stays null until protobuf-net asks for
    /// the store with createIfMissing set.
    /// </summary>
    private ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Extensible.GetExtensionObject receives the field by ref. It creates the store only when one
    /// is missing and createIfMissing is true, and the result is also assigned back to the field.
    /// </summary>
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Error reply. It has the same six fields and the same msg/msgSpecified rules as OkRes, and only
  /// the contract name differs. Contract names are not written to the wire, so the two types cannot
  /// be told apart from the bytes alone.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ErrRes")]
  public class ErrRes : global::ProtoBuf.IExtensible
  {
    private comm.MsgType _msg_type;
    private uint _req_fc;
    private uint _req_fpc;
    private ulong _req_mid;
    /// <summary>
    /// A null here means field 5 is absent. The msg getter returns "" in that case.
    /// </summary>
    private string _msg;
    private readonly System.Collections.Generic.List<I18nArg> _i18n_args = new System.Collections.Generic.List<I18nArg>();
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"msg_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public comm.MsgType msg_type
    {
      get { return _msg_type; }
      set { _msg_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"req_fc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint req_fc
    {
      get { return _req_fc; }
      set { _req_fc = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"req_fpc", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint req_fpc
    {
      get { return _req_fpc; }
      set { _req_fpc = value; }
    }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"req_mid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong req_mid
    {
      get { return _req_mid; }
      set { _req_mid = value; }
    }
    
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string msg
    {
      get { return _msg ?? ""; }
      set { _msg = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool msgSpecified
    {
      get { return _msg != null; }
      set
		        {
            // The same guard as in OkRes. Setting true when absent stores "". Setting false when
            // present clears the text. Matching requests are ignored.
            if (value == (_msg == null))
                _msg = value ? this.msg : (string)null;
        }
    }
    /// <summary>
    /// Controls whether field 5 is written. Resetmsg makes it absent again.
    /// </summary>
    private bool ShouldSerializemsg() { return msgSpecified; }
    private void Resetmsg() { msgSpecified = false; }
    
    [global::ProtoBuf.ProtoMember(6, Name=@"i18n_args", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public System.Collections.Generic.List<I18nArg> i18n_args
    {
      get { return _i18n_args; }
    }
    
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

namespace daily_sale{
        
  /// <summary>
  /// Buy request with three required fields. Unlike the comm msg getters, item is returned exactly
  /// as stored, null included.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BuyReq")]
  public class BuyReq : global::ProtoBuf.IExtensible
  {
    private EventType _event_type;
    private string _item;
    private uint _sale_price;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"event_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public EventType event_type
    {
      get { return _event_type; }
      set { _event_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string item
    {
      get { return _item; }
      set { _item = value; }
    }
    
    /// <summary>
    /// A uint, so a negative price cannot be represented.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"sale_price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint sale_price
    {
      get { return _sale_price; }
      set { _sale_price = value; }
    }
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Buy reply. All five fields are required, so each one is written even when it holds a default
  /// value.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BuyRes")]
  public class BuyRes : global::ProtoBuf.IExtensible
  {
    private EventType _event_type;
    /// <summary>
    /// A signed long with TwosComplement uses plain varint encoding, not ZigZag. Any negative
    /// value, -1 for example, takes 10 bytes, while 0 through 127 take 1 byte.
    /// </summary>
    private long _req_at;
    private uint _rubies;
    private uint _qty;
    private ItemTime _item_time;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"event_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public EventType event_type
    {
      get { return _event_type; }
      set { _event_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"req_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long req_at
    {
      get { return _req_at; }
      set { _req_at = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"rubies", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint rubies
    {
      get { return _rubies; }
      set { _rubies = value; }
    }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint qty
    {
      get { return _qty; }
      set { _qty = value; }
    }
    
    /// <summary>
    /// The getter and setter pass the object through as is, so a reply built without setting
    /// item_time holds null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"item_time", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ItemTime item_time
    {
      get { return _item_time; }
      set { _item_time = value; }
    }
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

namespace item{
        
  /// <summary>
  /// An item name paired with an unsigned 64-bit quantity. Both fields are required and written
  /// every time.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ItemPair")]
  public class ItemPair : global::ProtoBuf.IExtensible
  {
    private string _item;
    private ulong _quantity;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string item
    {
      get { return _item; }
      set { _item = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong quantity
    {
      // A ulong, so the quantity ranges from 0 up to 2^64 − 1 and cannot be negative.
      get { return _quantity; }
      set { _quantity = value; }
    }
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

namespace job{
        
  /// <summary>
  /// A scheduled job with five required header fields (1–5) and three optional payload sub-messages
  /// (6–8). The class sets no rule linking job_type to the payloads, so any combination of the
  /// three can be set or left null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Job")]
  public class Job : global::ProtoBuf.IExtensible
  {
    private long _id;
    private JobType _job_type;
    private long _run_at;
    private long _duration;
    private JobQueue _job_queue;
    /// <summary>
    /// The payload fields start as null, and null marks a payload as absent. No Specified flag is
    /// needed for them, unlike the optional scalars elsewhere in this file.
    /// </summary>
    private ReviveJob _revive_job = null;
    private WorldBossJob _world_boss_job = null;
    private HealDragonJob _heal_dragon_job = null;

    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"job_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public JobType job_type
    {
      get { return _job_type; }
      set { _job_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"run_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long run_at
    {
      get { return _run_at; }
      set { _run_at = value; }
    }
    
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"duration", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long duration
    {
      get { return _duration; }
      set { _duration = value; }
    }
    
    /// <summary>
    /// Field 5 is written as the enum's numeric value, and like fields 1 to 4 it is always written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"job_queue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public JobQueue job_queue
    {
      get { return _job_queue; }
      set { _job_queue = value; }
    }
    
    /// <summary>
    /// A null payload is not written, and a payload that is not in the input stays null after
    /// decoding. A reader should therefore check for null before using it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"revive_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ReviveJob revive_job
    {
      get { return _revive_job; }
      set { _revive_job = value; }
    }

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"world_boss_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public WorldBossJob world_boss_job
    {
      get { return _world_boss_job; }
      set { _world_boss_job = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"heal_dragon_job", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public HealDragonJob heal_dragon_job
    {
      get { return _heal_dragon_job; }
      set { _heal_dragon_job = value; }
    }
    
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The revive payload of Job. It wraps one required comm.TroopQty sub-message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReviveJob")]
  public class ReviveJob : global::ProtoBuf.IExtensible
  {
    private comm.TroopQty _job_troop;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"job_troop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public comm.TroopQty job_troop
    {
      get { return _job_troop; }
      set { _job_troop = value; }
    }
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Holds a rank and a damage total. Both are required signed longs, so negative values cost 10
  /// bytes each on the wire.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"WorldBossMyRank")]
  public class WorldBossMyRank : global::ProtoBuf.IExtensible
  {
    private long _rank;
    private long _damage;
    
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
    
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

  }

  /// <summary>
  /// The world-boss payload of Job. march_id and speed_up_times are always written, and
  /// last_speed_up_at is optional.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"WorldBossJob")]
  public class WorldBossJob : global::ProtoBuf.IExtensible
  {
    private long _march_id;
    private long _speed_up_times;
    /// <summary>
    /// A null here means field 3 is absent. The public getter reports an absent value as 0.
    /// </summary>
    private long? _last_speed_up_at;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"march_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long march_id
    {
      get { return _march_id; }
      set { _march_id = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"speed_up_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long speed_up_times
    {
      get { return _speed_up_times; }
      set { _speed_up_times = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"last_speed_up_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long last_speed_up_at
    {
      // An absent timestamp reads as 0, the same as an explicit 0. Use last_speed_up_atSpecified
      // to tell the two apart.
      get { return _last_speed_up_at ?? default(long); }
      set { _last_speed_up_at = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool last_speed_up_atSpecified
    {
      get { return _last_speed_up_at != null; }
      set
		      {
            // The setter changes state only when asked for the opposite of the current one.
            // Setting true while absent stores 0 and makes field 3 present with the value 0.
            // Setting false while present drops the value. Requests that match the current state
            // do nothing.
            if (value == (_last_speed_up_at == null))
                _last_speed_up_at = value
                    ? this.last_speed_up_at
                    : (long?)null;
        }
    }
    /// <summary>
    /// protobuf-net calls this to skip field 3 while it is absent. Resetlast_speed_up_at makes the
    /// field absent again.
    /// </summary>
    private bool ShouldSerializelast_speed_up_at() { return last_speed_up_atSpecified; }
    private void Resetlast_speed_up_at() { last_speed_up_atSpecified = false; }
    
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The heal payload of Job. It holds one required comm.DragonType, written as its numeric value.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"HealDragonJob")]
  public class HealDragonJob : global::ProtoBuf.IExtensible
  {

    private comm.DragonType _dragon_type;

    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"dragon_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public comm.DragonType dragon_type
    {
       get { return _dragon_type; }
       set { _dragon_type = value; }
    }

    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// A Job reduced to fields 1 to 3, with the same numbers, types and formats. Bytes of a full Job
  /// decode as a MiniJob that keeps id, job_type and run_at, and the other fields go to the
  /// extension object as unknown fields.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MiniJob")]
  public class MiniJob : global::ProtoBuf.IExtensible
  {
    private long _id;
    private JobType _job_type;
    private long _run_at;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"job_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public JobType job_type
    {
      get { return _job_type; }
      set { _job_type = value; }
    }
    
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"run_at", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long run_at
    {
      get { return _run_at; }
      set { _run_at = value; }
    }
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Completion reply for a job. It has a required id and job_type, followed by three optional
  /// completion payloads.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JobCompleteRes")]
  public class JobCompleteRes : global::ProtoBuf.IExtensible
  {

    private long _id;
    private JobType _job_type;
    /// <summary>
    /// The completion payloads use field numbers 3 to 5, while the matching Job payloads use 6 to
    /// 8. A Job and a JobCompleteRes therefore do not line up field for field on the wire.
    /// </summary>
    private ReviveJobComplete _revive_job_complete = null;        
    private WorldBossJobComplete _world_boss_job_complete = null;
    private HealDragonJobComplete _heal_dragon_job_complete = null;

    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"job_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public JobType job_type
    {
      get { return _job_type; }
      set { _job_type = value; }
    }
    
    /// <summary>
    /// Null means the field is absent, both when writing and after reading. The other two
    /// completion payloads follow the same rule.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"revive_job_complete", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ReviveJobComplete revive_job_complete
    {
      get { return _revive_job_complete; }
      set { _revive_job_complete = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"world_boss_job_complete", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public WorldBossJobComplete world_boss_job_complete
    {
      get { return _world_boss_job_complete; }
      set { _world_boss_job_complete = value; }
    }
      
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"heal_dragon_job_complete", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public HealDragonJobComplete heal_dragon_job_complete
    {
      get { return _heal_dragon_job_complete; }
      set { _heal_dragon_job_complete = value; }
    }

    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Result of a completed revive. It holds a required comm.TroopQty sub-message and a required
  /// long, and both are written every time.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReviveJobComplete")]
  public class ReviveJobComplete : global::ProtoBuf.IExtensible
  {
    private comm.TroopQty _city_troop;
    private long _might;
    
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"city_troop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public comm.TroopQty city_troop
    {
      get { return _city_troop; }
      set { _city_troop = value; }
    }
    
    /// <summary>
    /// A signed long written as a plain varint, so a negative value would take 10 bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"might", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long might
    {
      get { return _might; }
      set { _might = value; }
    }
    
    private ProtoBuf.IExtension extensionObject;
    IExtension  ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return extensionObject = ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
