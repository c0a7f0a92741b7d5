/*
 * Groups the levels of one building type as a protobuf message: a required type string plus a
 * repeated list of BuildingLevelVO. BuildingsLevelsVO holds a list of these groups.
 */
using System;

namespace privetor {
using System;
  using System.Collections.Generic;
  using ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"BuildingLevelsVO")]
  public class BuildingLevelsVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    /// <summary>
    /// Readonly and created at construction, so it is never null. Deserialization appends each
    /// decoded BuildingLevelVO to this same instance.
    /// </summary>
    private readonly List<BuildingLevelVO> _buildinglevels = new List<BuildingLevelVO>();
    private string _type = default(string);
    [ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = DataFormat.Default)]
    public string type
    {
      get { return _type; }
      set { _type = value; }
    }
    
    [ProtoMember(2, Name=@"buildinglevels", DataFormat = DataFormat.Default)]
    public List<BuildingLevelVO> buildinglevels
    {
      get { return _buildinglevels; }
    }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
