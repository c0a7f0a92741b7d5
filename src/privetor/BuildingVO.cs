/*
 * Describes one building definition as a protobuf message with ten tagged fields. It has three
 * repeated lists (city types, locations and ProtoRequirementsVO entries), two optional strings
 * that default to empty, and optional bool and int fields that default to false and zero. Values
 * equal to their DefaultValue attributes are left off the wire. BuildingsVO holds a list of these
 * definitions.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"BuildingVO")]
  public class BuildingVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<string> _city_type = new List<string>();
    /// <summary>
    /// type and location start as string.Empty to match their DefaultValue(""). An empty value
    /// isn't written, and reading data without the tag leaves the field empty.
    /// </summary>
    private string _type = string.Empty;
    private string _location = string.Empty;
    /// <summary>
    /// location and locations are separate fields with tags 3 and 4. Nothing here keeps the single
    /// value and the list in step.
    /// </summary>
    private readonly List<string> _locations = new List<string>();
    private bool _resource = default(bool);
    private bool _buildable = default(bool);
    private int _per_city = default(int);
    
    /// <summary>
    /// Holds ProtoRequirementsVO items under tag 8. This is a different element type from the
    /// buildinglevels list in BuildingLevelsVO.
    /// </summary>
    private readonly List<ProtoRequirementsVO> _buildinglevels = new List<ProtoRequirementsVO>();
    private int _city_max_count = default(int);
    private int _island_max_count = default(int);
    [ProtoMember(1, Name=@"city_type", DataFormat = DataFormat.Default)]
    public List<string> city_type
    {
      get { return _city_type; }
    }

    [ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = DataFormat.Default), System.ComponentModel.DefaultValue("")]
    public string type
    {
      get { return _type; }
      set { _type = value; }
    }

    [ProtoMember(3, IsRequired = false, Name=@"location", DataFormat = DataFormat.Default), System.ComponentModel.DefaultValue("")]
    public string location
    {
      get { return _location; }
      set { _location = value; }
    }
    [ProtoMember(4, Name=@"locations", DataFormat = DataFormat.Default)]
    public List<string> locations
    {
      get { return _locations; }
    }



    /// <summary>
    /// Because false is the default, a false resource isn't written, and a missing tag reads back
    /// as false. The two cases can't be told apart after a round trip, and the same holds for the
    /// zero-default int fields below.
    /// </summary>
    [ProtoMember(5, IsRequired = false, Name=@"resource", DataFormat = DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool resource
    {
      get { return _resource; }
      set { _resource = value; }
    }
      [ProtoMember(6, IsRequired = false, Name=@"buildable", DataFormat = DataFormat.Default)]
      [global::System.ComponentModel.DefaultValue(default(bool))]
      public bool buildable
      {
          get { return _buildable; }
          set { _buildable = value; }
      }

      [ProtoMember(7, IsRequired = false, Name=@"per_city", DataFormat = DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int per_city
      {
          get { return _per_city; }
          set { _per_city = value; }
      }

      [ProtoMember(8, Name=@"buildinglevels", DataFormat = DataFormat.Default)]
      public List<ProtoRequirementsVO> buildinglevels
      {
          get { return _buildinglevels; }
      }

      [ProtoMember(9, IsRequired = false, Name=@"city_max_count", DataFormat = DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int city_max_count
      {
          get { return _city_max_count; }
          set { _city_max_count = value; }
      }

      [ProtoMember(10, IsRequired = false, Name=@"island_max_count", DataFormat = DataFormat.TwosComplement)]
      [global::System.ComponentModel.DefaultValue(default(int))]
      public int island_max_count
      {
          get { return _island_max_count; }
          set { _island_max_count = value; }
      }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
