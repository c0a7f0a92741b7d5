/*
 * Protobuf-net request message holding a single WallMode value as required field 1; fields it does
 * not declare are retained in its extension object.
 */
using System;
using ProtoBuf;

namespace city {

[Serializable, ProtoContract(Name=@"ChangeWallModeReq")]
public class ChangeWallModeReq : IExtensible
{
  private WallMode _wall_mode;
  [ProtoMember(1, IsRequired = true, Name=@"wall_mode", DataFormat = DataFormat.TwosComplement)]
  public WallMode wall_mode
  {
    get { return _wall_mode; }
    set { _wall_mode = value; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
