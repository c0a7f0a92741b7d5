/*
 * Describes one arena store item as a protobuf message with a name, a point count and a buy count.
 * ArenaStoreVO carries a list of these items.
 */
namespace privetor {
using System;
  using global::ProtoBuf;
  
  [global::System.Serializable, ProtoContract(Name=@"ArenaItemVO")]
  public class ArenaItemVO : IExtensible
  {
    public ArenaItemVO() {}
    
    private string _item_name = default(string);
    [ProtoMember(1, IsRequired = true, Name=@"item_name", DataFormat = DataFormat.Default)]
    public string item_name
    {
      get { return _item_name; }
      set { _item_name = value; }
    }
    private int _points = default(int);
    /// <summary>
    /// TwosComplement writes the int as a plain varint, so a negative value takes ten bytes on the
    /// wire. IsRequired makes protobuf-net write it even when it is zero.
    /// </summary>
    [ProtoMember(2, IsRequired = true, Name=@"points", DataFormat = DataFormat.TwosComplement)]
    public int points
    {
      get { return _points; }
      set { _points = value; }
    }
    private int _can_buy_times = default(int);
    [ProtoMember(3, IsRequired = true, Name=@"can_buy_times", DataFormat = DataFormat.TwosComplement)]
    public int can_buy_times
    {
      get { return _can_buy_times; }
      set { _can_buy_times = value; }
    }
    /// <summary>
    /// Created lazily by GetExtensionObject to hold incoming fields whose tags this class doesn't
    /// declare.
    /// </summary>
    private IExtension extensionObject;
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
