/*
 * Declares protobuf-net contracts for a request and response about a daily sale. MyReq carries
 * only an event type. MyRes echoes an event type and adds a request time, an optional DailySale
 * window with an id and begin and end values, and a repeated list of ItemTime entries that pair an
 * item string with a 32-bit time. As in the other contracts, unrecognised fields stay in each
 * class's extension object so they survive re-serialization.
 */
namespace daily_sale
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using ProtoBuf;
    
  [Serializable, ProtoContract(Name=@"ItemTime")]
  public class ItemTime : IExtensible
  {
    private string _item;
    /// <summary>
    /// Unlike the long begin_at, end_at and req_at fields, this is an unsigned 32-bit value. It
    /// holds 0 to 4294967295 and is written as an unsigned varint.
    /// </summary>
    private uint _time;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"item", DataFormat = DataFormat.Default)]
    public string item
    {
      get { return _item; }
      set { _item = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"time", DataFormat = DataFormat.TwosComplement)]
    public uint time
    {
      get { return _time; }
      set { _time = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"DailySale")]
  public class DailySale : IExtensible
  {
    private long _daily_sale_id;
    /// <summary>
    /// begin_at and end_at are both required, so both are written even when zero. Nothing here
    /// checks that begin_at comes before end_at.
    /// </summary>
    private long _begin_at;
    private long _end_at;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"daily_sale_id", DataFormat = DataFormat.TwosComplement)]
    public long daily_sale_id
    {
      get { return _daily_sale_id; }
      set { _daily_sale_id = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"begin_at", DataFormat = DataFormat.TwosComplement)]
    public long begin_at
    {
      get { return _begin_at; }
      set { _begin_at = value; }
    }
        
    [ProtoMember(3, IsRequired = true, Name=@"end_at", DataFormat = DataFormat.TwosComplement)]
    public long end_at
    {
      get { return _end_at; }
      set { _end_at = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"MyReq")]
  public class MyReq : IExtensible
  {
    private daily_sale.EventType _event_type;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"event_type", DataFormat = DataFormat.TwosComplement)]
    public daily_sale.EventType event_type
    {
      get { return _event_type; }
      set { _event_type = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"MyRes")]
  public class MyRes : IExtensible
  {
    /// <summary>
    /// A new instance starts with zero values, a null daily_sale and an empty item_times list.
    /// </summary>
    public MyRes() {}
    
    private daily_sale.EventType _event_type;
    private long _req_at;
    private daily_sale.DailySale _daily_sale;
    /// <summary>
    /// The list is created up front and read-only, so it is never null and the property needs no
    /// setter, because protobuf-net adds decoded entries to this list through the getter.
    /// Deserializing into a reused instance appends to the list rather than replacing it.
    /// </summary>
    private readonly List<daily_sale.ItemTime> _item_times = new List<daily_sale.ItemTime>();
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"event_type", DataFormat = DataFormat.TwosComplement)]
    public daily_sale.EventType event_type
    {
      get { return _event_type; }
      set { _event_type = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"req_at", DataFormat = DataFormat.TwosComplement)]
    public long req_at
    {
      get { return _req_at; }
      set { _req_at = value; }
    }
    /// <summary>
    /// With a default of null and IsRequired false, the nested message is written only when it is
    /// set. A response without it reads back with daily_sale null, so callers must check for null
    /// before using it.
    /// </summary>
    [DefaultValue(null)]
    [ProtoMember(3, IsRequired = false, Name=@"daily_sale", DataFormat = DataFormat.Default)]
    public daily_sale.DailySale daily_sale
    {
      get { return _daily_sale; }
      set { _daily_sale = value; }
    }
    /// <summary>
    /// This is a repeated field. Each ItemTime is written as its own length-delimited entry, and an
    /// empty list writes nothing, so it reads back as an empty list rather than null.
    /// </summary>
    [ProtoMember(4, Name=@"item_times", DataFormat = DataFormat.Default)]
    public List<daily_sale.ItemTime> item_times
    {
      get { return _item_times; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
