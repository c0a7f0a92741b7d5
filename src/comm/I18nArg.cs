/*
 * Protobuf-net message pairing a key string with a value string as required fields 1 and 2.
 */
using System;
using ProtoBuf;


namespace comm {
[Serializable, ProtoContract(Name=@"I18nArg")]
public class I18nArg : IExtensible
{
  private string _key;
  [ProtoMember(1, IsRequired = true, Name=@"key", DataFormat = DataFormat.Default)]
  public string key
  {
    get { return _key; }
    set { _key = value; }
  }
  private string _value;
  [ProtoMember(2, IsRequired = true, Name=@"value", DataFormat = DataFormat.Default)]
  public string value
  {
    get { return _value; }
    // In this setter, 'value' is the implicit setter parameter, not the property of the same name.
    set { _value = value; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
