/*
 * Protobuf-net response message carrying a repeated list of TroopAdv entries as field 1, with
 * unknown fields kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace adv {

[Serializable, ProtoContract(Name=@"ListTroopAdvRes")]
public class ListTroopAdvRes : IExtensible
{
  /// <summary>
  /// Getter-only and created here, so it is never null; protobuf-net adds decoded items to this
  /// list, and an empty response leaves it empty.
  /// </summary>
  private readonly List<TroopAdv> _troop_advs = new List<TroopAdv>();
  [ProtoMember(1, Name=@"troop_advs", DataFormat = DataFormat.Default)]
  public List<TroopAdv> troop_advs
  {
    get { return _troop_advs; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

}
