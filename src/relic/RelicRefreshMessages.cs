/*
 * Defines protobuf-net message contracts for exploring and refreshing relics: one exploration
 * result, two refresh request shapes and one refresh result. Each class is a plain property bag.
 * Its ProtoMember attributes fix the wire field numbers, names and encodings that protobuf-net
 * uses to serialize and deserialize it. Every class holds an extension object, so fields it does
 * not declare are kept through a round trip. Required fields are always written, while optional
 * ones are left off when null or marked as not specified.
 */
using System;
using ProtoBuf;

namespace relic
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MyExplorRes")]
  public class MyExplorRes : global::ProtoBuf.IExtensible
  {
    public MyExplorRes() {}
    
    private ExplorStatus _status;
    /// <summary>
    /// Required, so the enum's numeric value is always written as a varint, even when it is the
    /// default.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ExplorStatus status
    {
      get { return _status; }
      set { _status = value; }
    }
    private RelicList _relic_list = null;
    /// <summary>
    /// Optional nested message; with the null default, nothing is written for field 2 when no list
    /// is set.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"relic_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public RelicList relic_list
    {
      get { return _relic_list; }
      set { _relic_list = value; }
    }
    private Explor _explor = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"explor", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Explor explor
    {
      get { return _explor; }
      set { _explor = value; }
    }
    private uint _soul_piece_qty;
    /// <summary>
    /// Required unsigned count written as a varint, so small values such as 5 take a single byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint soul_piece_qty
    {
      get { return _soul_piece_qty; }
      set { _soul_piece_qty = value; }
    }
    private uint _explored_times;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"explored_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint explored_times
    {
      get { return _explored_times; }
      set { _explored_times = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Creates the extension store only when createIfMissing is true; otherwise it can hand back
    /// null when no unknown fields were read.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RefreshRelicReq")]
  public class RefreshRelicReq : global::ProtoBuf.IExtensible
  {
    public RefreshRelicReq() {}
    
    private bool _is_free;
    /// <summary>
    /// Required, so false is still sent explicitly rather than implied by absence.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"is_free", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool is_free
    {
      get { return _is_free; }
      set { _is_free = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RefreshRelic3Req")]
  public class RefreshRelic3Req : global::ProtoBuf.IExtensible
  {
    public RefreshRelic3Req() {}
    
    private RefreshMethod _refresh_method;
    /// <summary>
    /// Required enum, always written as its numeric varint value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"refresh_method", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public RefreshMethod refresh_method
    {
      get { return _refresh_method; }
      set { _refresh_method = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RefreshRelic3Res")]
  public class RefreshRelic3Res : global::ProtoBuf.IExtensible
  {
    public RefreshRelic3Res() {}
    
    private RelicList _relic_list = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"relic_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public RelicList relic_list
    {
      get { return _relic_list; }
      set { _relic_list = value; }
    }
    /// <summary>
    /// The nullable backing field lets the message tell "not sent" apart from a real zero.
    /// </summary>
    private uint? _rubies;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rubies", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint rubies
    {
      // Reads as 0 when the field was absent, so callers must check rubiesSpecified to tell the
      // two cases apart.
      get { return _rubies ?? default(uint); }
      set { _rubies = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool rubiesSpecified
    {
      get { return _rubies != null; }
      // Acts only when the requested state differs from the current one. For example, with _rubies
      // null, setting true stores this.rubies, which is 0. Setting false clears the value, and
      // setting true again on a present value leaves it unchanged.
      set { if (value == (_rubies == null)) _rubies = value ? this.rubies : (uint?)null; }
    }
    /// <summary>
    /// protobuf-net finds these by their ShouldSerialize and Reset name pattern, and uses them to
    /// decide whether to write field 2 and how to clear it.
    /// </summary>
    private bool ShouldSerializerubies() { return rubiesSpecified; }
    private void Resetrubies() { rubiesSpecified = false; }
    
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
