/*
 * Models per-building parameter lists as nested protobuf messages. The outer message holds a list
 * of Building, each Building holds a name and a list of Param, and each Param maps one key to a
 * list of strings. The nested types are written as length-delimited sub-messages, and each level
 * keeps its own extension object for unknown fields.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  [global::System.Serializable, ProtoContract(Name=@"BuildingI18nStringParams")]
  public class BuildingI18nStringParams : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<BuildingI18nStringParams.Building> _buildings = new List<BuildingI18nStringParams.Building>();
    [ProtoMember(1, Name=@"buildings", DataFormat = DataFormat.Default)]
    public List<BuildingI18nStringParams.Building> buildings
    {
      get { return _buildings; }
    }
  
    [global::System.Serializable, ProtoContract(Name=@"Param")]
    public class Param : IExtensible
    {
      
      private IExtension extensionObject;
      
      /// <summary>
      /// Declared above key but tagged 2 below it. Field order in the class has no effect on the
      /// wire; only the tag numbers do.
      /// </summary>
      private readonly List<string> _value = new List<string>();
      private string _key = default(string);
      [ProtoMember(1, IsRequired = true, Name=@"key", DataFormat = DataFormat.Default)]
      public string key
      {
        get { return _key; }
        set { _key = value; }
      }
      
      /// <summary>
      /// A repeated string field, so one key can carry zero or more values. An empty list writes
      /// nothing for tag 2.
      /// </summary>
      [ProtoMember(2, Name=@"value", DataFormat = DataFormat.Default)]
      public List<string> value
      {
        get { return _value; }
      }
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    [global::System.Serializable, ProtoContract(Name=@"Building")]
    public class Building : IExtensible
    {
      
      private IExtension extensionObject;
      
      /// <summary>
      /// Each Param in this list is its own sub-message, and keys aren't deduplicated. Two Params
      /// with the same key both survive a round trip.
      /// </summary>
      private readonly List<BuildingI18nStringParams.Param> _keyParams = new List<BuildingI18nStringParams.Param>();
      private string _name = default(string);
      [ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = DataFormat.Default)]
      public string name
      {
        get { return _name; }
        set { _name = value; }
      }
      
      [ProtoMember(2, Name=@"keyParams", DataFormat = DataFormat.Default)]
      public List<BuildingI18nStringParams.Param> keyParams
      {
        get { return _keyParams; }
      }
    
      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
