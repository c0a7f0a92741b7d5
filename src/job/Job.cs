/*
 * Declares protobuf-net contracts for job messages. Requests name a job by its long id: cancel it,
 * speed it up with a named item, or buy and speed it up with a ruby amount. Replies carry an
 * optional MiniJob plus remaining quantities, and separate classes hold completion and creation
 * payloads. The classes hold only fields and share no state. protobuf-net reads the ProtoMember
 * tags to map each property to its wire field, so compatibility depends on the tag numbers, not on
 * property names or declaration order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
namespace job
{
  /// <summary>
  /// Tags 1 to 3 are required, so all three are written on every serialization. city_troop is
  /// repeated, and dragon_type is optional with a nullable backing field.
  /// </summary>
  [global::System.Serializable, ProtoContract(Name=@"WorldBossJobComplete")]
  public class WorldBossJobComplete : IExtensible
  {
    private long _march_id;
    private WorldBossMyRank _my_rank;
    private long _max_report_id;
    /// <summary>
    /// Readonly and get-only: protobuf-net fills this same list when reading, so it is never null
    /// and a missing field leaves it empty. Each entry is written as its own tag-4 record.
    /// </summary>
    private readonly global::System.Collections.Generic.List<global::comm.TroopQty> _city_troop = new global::System.Collections.Generic.List<global::comm.TroopQty>();
    /// <summary>
    /// TwosComplement writes a plain varint: non-negative ids take 1 to 9 bytes, and any negative
    /// value is sign-extended to 10 bytes.
    /// </summary>
    [ProtoMember(1, IsRequired = true, Name=@"march_id", DataFormat = DataFormat.TwosComplement)]
    public long march_id
    {
      get { return _march_id; }
      set { _march_id = value; }
    }
    [ProtoMember(2, IsRequired = true, Name=@"my_rank", DataFormat = DataFormat.Default)]
    public WorldBossMyRank my_rank
    {
      get { return _my_rank; }
      set { _my_rank = value; }
    }
    [ProtoMember(3, IsRequired = true, Name=@"max_report_id", DataFormat = DataFormat.TwosComplement)]
    public long max_report_id
    {
      get { return _max_report_id; }
      set { _max_report_id = value; }
    }
    [ProtoMember(4, Name=@"city_troop", DataFormat = DataFormat.Default)]
    public List<comm.TroopQty> city_troop
    {
      get { return _city_troop; }
    }
    /// <summary>
    /// Null means the optional field was absent, and the getter then reports ZERO_DRAGON. Callers
    /// must check dragon_typeSpecified to tell an absent value from an explicit ZERO_DRAGON.
    /// </summary>
    private comm.DragonType? _dragon_type;
    [ProtoMember(5, IsRequired = false, Name=@"dragon_type", DataFormat = DataFormat.TwosComplement)]
    public comm.DragonType dragon_type
    {
      get { return _dragon_type ?? comm.DragonType.ZERO_DRAGON; }
      set { _dragon_type = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable( false )]
    public bool dragon_typeSpecified
    {
      get { return _dragon_type != null; }
      // Acts only when the requested state differs from the current one. Setting true on a null
      // field stores the getter's fallback, so the field becomes ZERO_DRAGON and is written.
      // Setting false clears it to null, and repeating the current state changes nothing.
      set { if (value == (_dragon_type == null)) _dragon_type = value ? dragon_type : (comm.DragonType?) null; }
    }
    /// <summary>
    /// protobuf-net finds these by their name pattern: ShouldSerialize skips the field while it is
    /// null, and Reset returns it to the absent state.
    /// </summary>
    private bool ShouldSerializedragon_type() { return dragon_typeSpecified; }
    private void Resetdragon_type() { dragon_typeSpecified = false; }

    /// <summary>
    /// Holds fields that this contract does not declare, so they survive a read and re-write.
    /// Extensible.GetExtensionObject creates it on demand when createIfMissing is true.
    /// </summary>
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Unlike the optional dragon_type in WorldBossJobComplete, this is a plain required enum. It is
  /// always written, even when it holds ZERO_DRAGON.
  /// </summary>
  [global::System.Serializable, ProtoContract(Name=@"HealDragonJobComplete")]
  public class HealDragonJobComplete : IExtensible
  {
    private comm.DragonType _dragon_type;
    [ProtoMember(1, IsRequired = true, Name=@"dragon_type", DataFormat = DataFormat.TwosComplement)]
    public comm.DragonType dragon_type
    {
      get { return _dragon_type; }
      set { _dragon_type = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"CancelJobReq")]
  public class CancelJobReq : IExtensible
  {
    private long _id;
    [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"CancelJobRes")]
  public class CancelJobRes : IExtensible
  {
    /// <summary>
    /// Optional reference members use null for not present, and [DefaultValue(null)] lets
    /// protobuf-net skip the field when it is null. As far as this contract goes, a reply may carry
    /// mini_job, revive_job_cancel, both or neither.
    /// </summary>
    private MiniJob _mini_job = null;
    [ProtoMember(1, IsRequired = false, Name=@"mini_job", DataFormat = DataFormat.Default)]
    [DefaultValue(null)]
    public MiniJob mini_job
    {
      get { return _mini_job; }
      set { _mini_job = value; }
    }
    private ReviveJobCancel _revive_job_cancel = null;
    [ProtoMember(2, IsRequired = false, Name=@"revive_job_cancel", DataFormat = DataFormat.Default)]
    [DefaultValue(null)]
    public ReviveJobCancel revive_job_cancel
    {
      get { return _revive_job_cancel; }
      set { _revive_job_cancel = value; }
    }

    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"ReviveJobCancel")]
  public class ReviveJobCancel : IExtensible
  {
    /// <summary>
    /// Declared before tag 1 but numbered 2: the tag, not the source order, fixes its wire
    /// identity.
    /// </summary>
    private readonly global::System.Collections.Generic.List<comm.AltarStoneQty> _remain_stones = new global::System.Collections.Generic.List<comm.AltarStoneQty>();
    [ProtoMember(2, Name=@"remain_stones", DataFormat = DataFormat.Default)]
    public List<comm.AltarStoneQty> remain_stones
    {
      get { return _remain_stones; }
    }
  
    private comm.TroopQty _altar_remain_troop;
    [ProtoMember(1, IsRequired = true, Name=@"altar_remain_troop", DataFormat = DataFormat.Default)]
    public comm.TroopQty altar_remain_troop
    {
      get { return _altar_remain_troop; }
      set { _altar_remain_troop = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"SpeedupJobReq")]
  public class SpeedupJobReq : IExtensible
  {
    private long _id;
    /// <summary>
    /// item_name is written as a length-prefixed UTF-8 string under tag 2, and id is a varint like
    /// the other job ids.
    /// </summary>
    private string _item_name;
    [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    [ProtoMember(2, IsRequired = true, Name=@"item_name", DataFormat = DataFormat.Default)]
    public string item_name
    {
      get { return _item_name; }
      set { _item_name = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"SpeedupJobRes")]
  public class SpeedupJobRes : IExtensible
  {
    private MiniJob _mini_job = null;
    [ProtoMember(1, IsRequired = false, Name=@"mini_job", DataFormat = DataFormat.Default)]
    [DefaultValue(null)]
    public MiniJob mini_job
    {
      get { return _mini_job; }
      set { _mini_job = value; }
    }
    /// <summary>
    /// Required, so it is written on every reply, while mini_job above may be absent.
    /// </summary>
    private comm.ItemQty _remain_item;
    [ProtoMember(2, IsRequired = true, Name=@"remain_item", DataFormat = DataFormat.Default)]
    public comm.ItemQty remain_item
    {
      get { return _remain_item; }
      set { _remain_item = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"BuyAndSpeedupJobReq")]
  public class BuyAndSpeedupJobReq : IExtensible
  {
    private long _id;
    private string _item_name;
    /// <summary>
    /// ruby uses tag 3 and the long varint format, the same as BuyAndSpeedupJobRes.ruby, so a given
    /// amount encodes identically in both messages.
    /// </summary>
    private long _ruby;
    [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
    public long id
    {
      get { return _id; }
      set { _id = value; }
    }
    [ProtoMember(2, IsRequired = true, Name=@"item_name", DataFormat = DataFormat.Default)]
    public string item_name
    {
      get { return _item_name; }
      set { _item_name = value; }
    }
    [ProtoMember(3, IsRequired = true, Name=@"ruby", DataFormat = DataFormat.TwosComplement)]
    public long ruby
    {
      get { return _ruby; }
      set { _ruby = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"BuyAndSpeedupJobRes")]
  public class BuyAndSpeedupJobRes : IExtensible
  {
    private MiniJob _mini_job = null;
    [ProtoMember(1, IsRequired = false, Name=@"mini_job", DataFormat = DataFormat.Default)]
    [DefaultValue(null)]
    public MiniJob mini_job
    {
      get { return _mini_job; }
      set { _mini_job = value; }
    }
    private comm.ItemQty _remain_item;
    [ProtoMember(2, IsRequired = true, Name=@"remain_item", DataFormat = DataFormat.Default)]
    public comm.ItemQty remain_item
    {
      get { return _remain_item; }
      set { _remain_item = value; }
    }
    private long _ruby;
    [ProtoMember(3, IsRequired = true, Name=@"ruby", DataFormat = DataFormat.TwosComplement)]
    public long ruby
    {
      get { return _ruby; }
      set { _ruby = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, ProtoContract(Name=@"JobCreatedRes")]
  public class JobCreatedRes : IExtensible
  {
    /// <summary>
    /// Required nested message, written length-prefixed under tag 1 whenever the reply is
    /// serialized.
    /// </summary>
    private Job _job;
    [ProtoMember(1, IsRequired = true, Name=@"job", DataFormat = DataFormat.Default)]
    public Job job
    {
      get { return _job; }
      set { _job = value; }
    }
    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
