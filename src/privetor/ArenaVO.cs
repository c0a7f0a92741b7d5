/*
 * Wraps a repeated list of ArenaMillitaryVO entries as a protobuf message. An empty list writes no
 * tag-1 fields at all, and reading such data leaves the list empty rather than null.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"ArenaVO")]
  public class ArenaVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<ArenaMillitaryVO> _arena_millitary = new List<ArenaMillitaryVO>();
    [ProtoMember(1, Name=@"arena_millitary", DataFormat = DataFormat.Default)]
    public List<ArenaMillitaryVO> arena_millitary
    {
      get { return _arena_millitary; }
    }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
