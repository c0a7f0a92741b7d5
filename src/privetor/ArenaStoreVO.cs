/*
 * Describes an arena store as a protobuf message. It holds two required ints and a repeated list
 * of ArenaItemVO, and each item is written as a length-delimited sub-message under tag 3.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"ArenaStoreVO")]
  public class ArenaStoreVO : IExtensible
  {
    public ArenaStoreVO() {}
    
    private int _cache_break = default(int);
    [ProtoMember(1, IsRequired = true, Name=@"cache_break", DataFormat = DataFormat.TwosComplement)]
    public int cache_break
    {
      get { return _cache_break; }
      set { _cache_break = value; }
    }
    private int _end_time = default(int);
    [ProtoMember(2, IsRequired = true, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
    public int end_time
    {
      get { return _end_time; }
      set { _end_time = value; }
    }
    
    /// <summary>
    /// The property has no setter, so protobuf-net adds decoded items to this existing list.
    /// Deserializing into an instance that already holds items appends to them instead of replacing
    /// them.
    /// </summary>
    private readonly List<ArenaItemVO> _arena_items = new List<ArenaItemVO>();
    [ProtoMember(3, Name=@"arena_items", DataFormat = DataFormat.Default)]
    public List<ArenaItemVO> arena_items
    {
      get { return _arena_items; }
    }
  
    private IExtension extensionObject;
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
