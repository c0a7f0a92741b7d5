/*
 * Holds a repeated list of ints as a protobuf message. Each decoded value is appended to the list,
 * and fields whose tags this class doesn't declare are kept in the extension object.
 */
namespace privetor {
using System;
  using global::System.Collections.Generic;
  using global::ProtoBuf;
  
  
  [global::System.Serializable, ProtoContract(Name=@"AllianceRequestLimitationVO")]
  public class AllianceRequestLimitationVO : IExtensible
  {
    
    private IExtension extensionObject;
    
    private readonly List<int> _value = new List<int>();
    [ProtoMember(1, Name=@"value", DataFormat = DataFormat.TwosComplement)]
    public List<int> value
    {
      get { return _value; }
    }
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
