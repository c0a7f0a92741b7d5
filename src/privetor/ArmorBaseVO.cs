/*
 * Describes an armor asset entry as a protobuf message of five strings. Four of them are required,
 * and model_name is optional with an empty-string default.
 */
namespace privetor {
using System;
  using global::ProtoBuf;
  [global::System.Serializable, ProtoContract(Name=@"ArmorBaseVO")]
  public class ArmorBaseVO : IExtensible
  {
    public ArmorBaseVO() {}
    
    private string _icon = default(string);
    [ProtoMember(1, IsRequired = true, Name=@"icon", DataFormat = DataFormat.Default)]
    public string icon
    {
      get { return _icon; }
      set { _icon = value; }
    }
    private string _texture_name = default(string);
    [ProtoMember(2, IsRequired = true, Name=@"texture_name", DataFormat = DataFormat.Default)]
    public string texture_name
    {
      get { return _texture_name; }
      set { _texture_name = value; }
    }
    /// <summary>
    /// Starts as string.Empty to match its DefaultValue attribute. protobuf-net skips writing a
    /// value equal to that default, so an empty model_name is left out of the output and reads back
    /// as empty.
    /// </summary>
    private string _model_name = string.Empty;
    [ProtoMember(3, IsRequired = false, Name=@"model_name", DataFormat = DataFormat.Default), System.ComponentModel.DefaultValue("")]
    public string model_name
    {
      get { return _model_name; }
      set { _model_name = value; }
    }
    /// <summary>
    /// dragon_type and armor_type are plain strings. Nothing here limits them to a fixed set of
    /// values.
    /// </summary>
    private string _dragon_type = default(string);
    [ProtoMember(4, IsRequired = true, Name=@"dragon_type", DataFormat = DataFormat.Default)]
    public string dragon_type
    {
      get { return _dragon_type; }
      set { _dragon_type = value; }
    }
    private string _armor_type = default(string);
    [ProtoMember(5, IsRequired = true, Name=@"armor_type", DataFormat = DataFormat.Default)]
    public string armor_type
    {
      get { return _armor_type; }
      set { _armor_type = value; }
    }
    private IExtension extensionObject;
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
