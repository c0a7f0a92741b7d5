/*
 * Defines four protobuf-net message contracts, each pairing a key (an enum value or a string) at
 * field 1 with a 64-bit quantity at field 2. Every field is marked required, so both values are
 * written on each serialization even when they hold zero or the default enum value. Each class
 * keeps an extension object in which protobuf-net stores fields it does not recognise, so those
 * fields survive being read and written again.
 */
namespace comm
{
  using System;
  using ProtoBuf;
    
  [Serializable, ProtoContract(Name=@"ResQty")]
  public class ResQty : IExtensible
  {
    /// <summary>
    /// With TwosComplement the enum goes on the wire as a plain varint of its numeric value, so a
    /// negative member would take ten bytes.
    /// </summary>
    private comm.ResType _res_type;
    /// <summary>
    /// TwosComplement encodes a negative quantity such as -1 as a ten-byte varint, where ZigZag
    /// would use one byte. Changing the format changes the wire encoding, so existing data would no
    /// longer match.
    /// </summary>
    private long _qty;
    /// <summary>
    /// Created on demand by GetExtensionObject only when createIfMissing is true, so it can stay
    /// null on a message with no unknown fields.
    /// </summary>
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"res_type", DataFormat = DataFormat.TwosComplement)]
    public comm.ResType res_type
    {
      get { return _res_type; }
      set { _res_type = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"qty", DataFormat = DataFormat.TwosComplement)]
    public long qty
    {
      get { return _qty; }
      set { _qty = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"ItemQty")]
  public class ItemQty : IExtensible
  {
    /// <summary>
    /// Only the field number 1 identifies this value on the wire, so the number must match the
    /// peer's schema even if the Name changes.
    /// </summary>
    private string _item;
    private long _qty;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"item", DataFormat = DataFormat.Default)]
    public string item
    {
      get { return _item; }
      set { _item = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"qty", DataFormat = DataFormat.TwosComplement)]
    public long qty
    {
      get { return _qty; }
      set { _qty = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"TroopQty")]
  public class TroopQty : IExtensible
  {
    private string _troop;
    private long _qty;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"troop", DataFormat = DataFormat.Default)]
    public string troop
    {
      get { return _troop; }
      set { _troop = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"qty", DataFormat = DataFormat.TwosComplement)]
    public long qty
    {
      get { return _qty; }
      set { _qty = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
  [Serializable, ProtoContract(Name=@"AltarStoneQty")]
  public class AltarStoneQty : IExtensible
  {
    private comm.AltarStoneType _altar_stone_type;
    private long _qty;
    private IExtension extensionObject;
    
    [ProtoMember(1, IsRequired = true, Name=@"altar_stone_type", DataFormat = DataFormat.TwosComplement)]
    public comm.AltarStoneType altar_stone_type
    {
      get { return _altar_stone_type; }
      set { _altar_stone_type = value; }
    }
        
    [ProtoMember(2, IsRequired = true, Name=@"qty", DataFormat = DataFormat.TwosComplement)]
    public long qty
    {
      get { return _qty; }
      set { _qty = value; }
    }
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }
  
}
