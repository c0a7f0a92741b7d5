/*
 * Declares protobuf-net message contracts. AdvAttrs holds eight required 64-bit stats, and
 * TroopAdv ties a troop type and an adv level to one AdvAttrs. The ProtoMember numbers are the
 * wire tags, so they must stay fixed for encoded data to match on both sides.
 */
namespace adv
{
  [global::ProtoBuf.ProtoContract(Name=@"AdvAttrs")]
  [global::System.Serializable]
  public partial class AdvAttrs : global::ProtoBuf.IExtensible
  {
    public AdvAttrs() {}
    
    private long _life;
    /// <summary>
    /// Tags 1 to 8 follow field order. TwosComplement writes plain varints, so a negative value
    /// takes ten bytes on the wire. IsRequired makes protobuf-net write the field even when it
    /// holds zero.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"life", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long life
    {
      get { return _life; }
      set { _life = value; }
    }
    private long _attack;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long attack
    {
      get { return _attack; }
      set { _attack = value; }
    }
    private long _penetrate;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"penetrate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long penetrate
    {
      get { return _penetrate; }
      set { _penetrate = value; }
    }
    private long _defense;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"defense", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long defense
    {
      get { return _defense; }
      set { _defense = value; }
    }
    private long _crit;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"crit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long crit
    {
      get { return _crit; }
      set { _crit = value; }
    }
    private long _offset;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long offset
    {
      get { return _offset; }
      set { _offset = value; }
    }
    private long _block;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"block", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long block
    {
      get { return _block; }
      set { _block = value; }
    }
    private long _destruct;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"destruct", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public long destruct
    {
      get { return _destruct; }
      set { _destruct = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Fields with unknown tags from a newer schema are kept in extensionObject and written back on
    /// re-serialization. The holder is created only when createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::ProtoBuf.ProtoContract(Name=@"TroopAdv")]
  [global::System.Serializable]
  public partial class TroopAdv : global::ProtoBuf.IExtensible
  {
    public TroopAdv() {}
    
    private string _troop_type;
    /// <summary>
    /// Required string; it stays null until assigned or read.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string troop_type
    {
      get { return _troop_type; }
      set { _troop_type = value; }
    }
    private int _adv_lv;
    /// <summary>
    /// A 32-bit int under the same TwosComplement varint encoding.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"adv_lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int adv_lv
    {
      get { return _adv_lv; }
      set { _adv_lv = value; }
    }
    private AdvAttrs _adv_attrs;
    /// <summary>
    /// Nested message, stays null until assigned or read from the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AdvAttrs adv_attrs
    {
      get { return _adv_attrs; }
      set { _adv_attrs = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Same unknown-field holder as in AdvAttrs.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
