/*
 * Top-level protobuf message holding a repeated list of BuildingLevelsVO. Each entry is written as
 * a length-delimited sub-message under tag 1, and unknown fields are kept in the extension object.
 */
using System;

namespace privetor {
using System;
  using System.Collections.Generic;
  using ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"BuildingsLevelsVO")]
  public class BuildingsLevelsVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<BuildingLevelsVO> _buildingslevels = new List<BuildingLevelsVO>();
    [ProtoMember(1, Name=@"buildingslevels", DataFormat = DataFormat.Default)]
    public List<BuildingLevelsVO> buildingslevels
    {
      get { return _buildingslevels; }
    }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
