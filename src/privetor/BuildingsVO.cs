/*
 * Top-level protobuf message wrapping a repeated list of BuildingVO. The list is created at
 * construction and filled in place on deserialization, so it is never null, even when no buildings
 * are sent.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"BuildingsVO")]
  public class BuildingsVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<BuildingVO> _buildings = new List<BuildingVO>();
    [ProtoMember(1, Name=@"buildings", DataFormat = DataFormat.Default)]
    public List<BuildingVO> buildings
    {
      get { return _buildings; }
    }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
