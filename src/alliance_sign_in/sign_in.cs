/*
 * Protobuf-net messages for alliance sign-in: a sign-in state record, two responses that pair that
 * state with reward and player item lists, a claim request, and a counter update. SignInRes and
 * ClaimRewardRes both embed SignInInfoRes as field 1, so both report sign-in state in the same
 * shape. Each class keeps fields it does not declare in its extension object, so they survive
 * being read and written back.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace alliance_sign_in {

[Serializable, ProtoContract(Name=@"SignInInfoRes")]
public class SignInInfoRes : IExtensible
{
  private ulong _sign_in_at;
  /// <summary>
  /// IsRequired makes protobuf-net write this field even when it is zero; TwosComplement encodes it
  /// as a plain varint.
  /// </summary>
  [ProtoMember(1, IsRequired = true, Name=@"sign_in_at", DataFormat = DataFormat.TwosComplement)]
  public ulong sign_in_at
  {
    get { return _sign_in_at; }
    set { _sign_in_at = value; }
  }
  private uint _sign_in_counter;
  [ProtoMember(2, IsRequired = true, Name=@"sign_in_counter", DataFormat = DataFormat.TwosComplement)]
  public uint sign_in_counter
  {
    get { return _sign_in_counter; }
    set { _sign_in_counter = value; }
  }
  private uint _claimed;
  [ProtoMember(3, IsRequired = true, Name=@"claimed", DataFormat = DataFormat.TwosComplement)]
  public uint claimed
  {
    get { return _claimed; }
    set { _claimed = value; }
  }
  /// <summary>
  /// Created lazily by Extensible.GetExtensionObject only when createIfMissing is true; it holds
  /// fields this contract does not declare.
  /// </summary>
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

[Serializable, ProtoContract(Name=@"SignInRes")]
public class SignInRes : IExtensible
{
  private SignInInfoRes _sign_in_info;
  /// <summary>
  /// Encoded as a length-delimited sub-message, so the nested field numbers 1 to 3 do not clash
  /// with this message's own numbers.
  /// </summary>
  [ProtoMember(1, IsRequired = true, Name=@"sign_in_info", DataFormat = DataFormat.Default)]
  public SignInInfoRes sign_in_info
  {
    get { return _sign_in_info; }
    set { _sign_in_info = value; }
  }
  /// <summary>
  /// Readonly and initialised here so it is never null; repeated field 2 is filled by adding to
  /// this list, and an absent field leaves it empty.
  /// </summary>
  private readonly List<item.ItemPair> _reward = new List<item.ItemPair>();
  [ProtoMember(2, Name=@"reward", DataFormat = DataFormat.Default)]
  public List<item.ItemPair> reward
  {
    get { return _reward; }
  }

  private readonly List<item.ItemPair> _player_items = new List<item.ItemPair>();
  [ProtoMember(3, Name=@"player_items", DataFormat = DataFormat.Default)]
  public List<item.ItemPair> player_items
  {
    get { return _player_items; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

[Serializable, ProtoContract(Name=@"ClaimRewardReq")]
public class ClaimRewardReq : IExtensible
{
  /// <summary>
  /// Required, so it is sent as a varint even when its value is zero.
  /// </summary>
  private uint _claim_for;
  [ProtoMember(1, IsRequired = true, Name=@"claim_for", DataFormat = DataFormat.TwosComplement)]
  public uint claim_for
  {
    get { return _claim_for; }
    set { _claim_for = value; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

[Serializable, ProtoContract(Name=@"ClaimRewardRes")]
public class ClaimRewardRes : IExtensible
{
  private SignInInfoRes _sign_in_info;
  [ProtoMember(1, IsRequired = true, Name=@"sign_in_info", DataFormat = DataFormat.Default)]
  public SignInInfoRes sign_in_info
  {
    get { return _sign_in_info; }
    set { _sign_in_info = value; }
  }
  private readonly List<item.ItemPair> _reward = new List<item.ItemPair>();
  [ProtoMember(2, Name=@"reward", DataFormat = DataFormat.Default)]
  public List<item.ItemPair> reward
  {
    get { return _reward; }
  }

  /// <summary>
  /// Same layout and numbering as SignInRes field 3.
  /// </summary>
  private readonly List<item.ItemPair> _player_items = new List<item.ItemPair>();
  [ProtoMember(3, Name=@"player_items", DataFormat = DataFormat.Default)]
  public List<item.ItemPair> player_items
  {
    get { return _player_items; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

[Serializable, ProtoContract(Name=@"SignInUpdateRes")]
public class SignInUpdateRes : IExtensible
{
  /// <summary>
  /// Carries only the counter, without the timestamp and claimed value that SignInInfoRes also
  /// holds.
  /// </summary>
  private uint _sign_in_counter;
  [ProtoMember(1, IsRequired = true, Name=@"sign_in_counter", DataFormat = DataFormat.TwosComplement)]
  public uint sign_in_counter
  {
    get { return _sign_in_counter; }
    set { _sign_in_counter = value; }
  }
  private IExtension extensionObject;
  IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
