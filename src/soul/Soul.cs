/*
 * Message contracts of the soul module, written and read with protobuf-net. Requests name a soul,
 * a slot or both. Replies send back either the ware list alone (UpgradeSoulRes, which
 * AutoUpgradeSoulRes wraps whole) or the full SoulInfoRes state (swap and remove replies), which
 * replaces what the client holds. Every class implements IExtensible, so fields the contract does
 * not know survive a read and a rewrite.
 */
using System;
using ProtoBuf;

namespace soul
{
  /// <summary>
  /// Count of level-1 souls of one type (the relic exchange lists and replies).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SoulTypePair")]
  public class SoulTypePair : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// protobuf-net creates each message through this parameterless constructor before filling its
    /// fields from the stream.
    /// </summary>
    public SoulTypePair() {}
    
    /// <summary>
    /// The field is required, so it is written even when it holds the enum's zero value. The enum
    /// travels as its integer value in a varint.
    /// </summary>
    private SoulType _soul_type;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"soul_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public SoulType soul_type
    {
      get { return _soul_type; }
      set { _soul_type = value; }
    }
    /// <summary>
    /// Unsigned and required: a count of 0 is still written. TwosComplement on a ulong is a plain
    /// varint.
    /// </summary>
    private ulong _quantity;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong quantity
    {
      get { return _quantity; }
      set { _quantity = value; }
    }
    /// <summary>
    /// Holds the unknown fields met while reading. It is created only when GetExtensionObject is
    /// called with createIfMissing true, so a message with no unknown fields never allocates it.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Count of one soul in the ware. soul packs the type in its high 16 bits and the level in the
  /// low 16 bits (see SoulProxy.GetSoulType and GetSoulLevel).
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SoulPair")]
  public class SoulPair : global::ProtoBuf.IExtensible
  {
    public SoulPair() {}
    
    /// <summary>
    /// A packed id, for example type 3 at level 1 gives 3 &lt;&lt; 16 | 1 = 196609; the type and
    /// level read back as 196609 &gt;&gt; 16 = 3 and 196609 &amp; 0xffff = 1.
    /// </summary>
    private uint _soul;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"soul", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint soul
    {
      get { return _soul; }
      set { _soul = value; }
    }
    private ulong _quantity;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong quantity
    {
      get { return _quantity; }
      set { _quantity = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The soul equipped in one slot.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SlotSoul")]
  public class SlotSoul : global::ProtoBuf.IExtensible
  {
    public SlotSoul() {}
    
    /// <summary>
    /// The slot number paired with the packed soul id equipped there. Both fields are required, so
    /// slot 0 and soul 0 are still sent.
    /// </summary>
    private uint _slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint slot
    {
      get { return _slot; }
      set { _slot = value; }
    }
    private uint _soul;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"soul", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint soul
    {
      get { return _soul; }
      set { _soul = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Full soul state: piece count (optional; absent leaves the client's count as it is), the
  /// equipped slots and the ware.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SoulInfoRes")]
  public class SoulInfoRes : global::ProtoBuf.IExtensible
  {
    public SoulInfoRes() {}
    
    /// <summary>
    /// Null stands for absent. It starts null, so a new SoulInfoRes sends no piece count until one
    /// is set.
    /// </summary>
    private uint? _soul_piece_qty = null;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint soul_piece_qty
    {
      // Reads 0 when absent, so a caller cannot tell an absent count from a real 0 without
      // checking soul_piece_qtySpecified.
      get { return _soul_piece_qty ?? default(uint); }
      set { _soul_piece_qty = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool soul_piece_qtySpecified
    {
      get { return _soul_piece_qty != null; }
      // Acts only when the flag changes. Setting true while absent stores the current getter
      // value, 0, so 0 is then sent. Setting false while present clears the value back to null.
      // Setting the state it already has leaves the value as it is.
      set { if (value == (_soul_piece_qty == null)) _soul_piece_qty = value ? this.soul_piece_qty : (uint?)null; }
    }
    /// <summary>
    /// protobuf-net finds these two methods by their ShouldSerialize and Reset name prefixes. The
    /// field is written only while a value is set, and a reset clears it.
    /// </summary>
    private bool ShouldSerializesoul_piece_qty() { return soul_piece_qtySpecified; }
    private void Resetsoul_piece_qty() { soul_piece_qtySpecified = false; }
    /// <summary>
    /// A repeated field with a getter only: reading appends to this same readonly list, and an
    /// empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<SlotSoul> _slot_soul_list = new global::System.Collections.Generic.List<SlotSoul>();
    [global::ProtoBuf.ProtoMember(2, Name=@"slot_soul_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SlotSoul> slot_soul_list
    {
      get { return _slot_soul_list; }
    }
    /// <summary>
    /// Each SoulPair of the ware, one entry per packed soul id with its count.
    /// </summary>
    private readonly global::System.Collections.Generic.List<SoulPair> _soul_list = new global::System.Collections.Generic.List<SoulPair>();
    [global::ProtoBuf.ProtoMember(3, Name=@"soul_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SoulPair> soul_list
    {
      get { return _soul_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Asks to upgrade target_soul, a packed soul id, using quantity. Both fields are required and
  /// written even when 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpgradeSoulReq")]
  public class UpgradeSoulReq : global::ProtoBuf.IExtensible
  {
    public UpgradeSoulReq() {}
    
    private uint _target_soul;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target_soul", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint target_soul
    {
      get { return _target_soul; }
      set { _target_soul = value; }
    }
    private ulong _quantity;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public ulong quantity
    {
      get { return _quantity; }
      set { _quantity = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// The upgraded soul and the whole ware after the upgrade.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpgradeSoulRes")]
  public class UpgradeSoulRes : global::ProtoBuf.IExtensible
  {
    public UpgradeSoulRes() {}
    
    private uint _target_soul;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target_soul", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint target_soul
    {
      get { return _target_soul; }
      set { _target_soul = value; }
    }
    /// <summary>
    /// The ware after the upgrade, read into the existing list like SoulInfoRes.soul_list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<SoulPair> _soul_list = new global::System.Collections.Generic.List<SoulPair>();
    [global::ProtoBuf.ProtoMember(2, Name=@"soul_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<SoulPair> soul_list
    {
      get { return _soul_list; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries only the slot to auto-upgrade; the reply does not echo it back.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AutoUpgradeSoulReq")]
  public class AutoUpgradeSoulReq : global::ProtoBuf.IExtensible
  {
    public AutoUpgradeSoulReq() {}
    
    private uint _target_slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target_slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint target_slot
    {
      get { return _target_slot; }
      set { _target_slot = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries no slot: the client reads it back from its request.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AutoUpgradeSoulRes")]
  public class AutoUpgradeSoulRes : global::ProtoBuf.IExtensible
  {
    public AutoUpgradeSoulRes() {}
    
    /// <summary>
    /// A nested message, written as a length-prefixed UpgradeSoulRes under field 1, so the auto and
    /// manual upgrade replies share one reader.
    /// </summary>
    private UpgradeSoulRes _upgrade_soul_res;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"upgrade_soul_res", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpgradeSoulRes upgrade_soul_res
    {
      get { return _upgrade_soul_res; }
      set { _upgrade_soul_res = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Puts selected_soul, a packed soul id, into target_slot. The reply carries the whole soul
  /// state, not only the changed slot.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SwapSlotSoulReq")]
  public class SwapSlotSoulReq : global::ProtoBuf.IExtensible
  {
    public SwapSlotSoulReq() {}
    
    private uint _target_slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target_slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint target_slot
    {
      get { return _target_slot; }
      set { _target_slot = value; }
    }
    private uint _selected_soul;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"selected_soul", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint selected_soul
    {
      get { return _selected_soul; }
      set { _selected_soul = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SwapSlotSoulRes")]
  public class SwapSlotSoulRes : global::ProtoBuf.IExtensible
  {
    public SwapSlotSoulRes() {}
    
    /// <summary>
    /// The full state after the swap, nested as field 1. Because soul_piece_qty is optional inside
    /// it, a reply that leaves that count unset keeps the client's count unchanged.
    /// </summary>
    private SoulInfoRes _soul_info;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"soul_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public SoulInfoRes soul_info
    {
      get { return _soul_info; }
      set { _soul_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Names the one slot to empty.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RemoveSlotSoulReq")]
  public class RemoveSlotSoulReq : global::ProtoBuf.IExtensible
  {
    public RemoveSlotSoulReq() {}
    
    private uint _target_slot;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target_slot", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint target_slot
    {
      get { return _target_slot; }
      set { _target_slot = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RemoveSlotSoulRes")]
  public class RemoveSlotSoulRes : global::ProtoBuf.IExtensible
  {
    public RemoveSlotSoulRes() {}
    
    /// <summary>
    /// The same nested full state as the swap reply, so both replies update the client in the same
    /// way.
    /// </summary>
    private SoulInfoRes _soul_info;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"soul_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public SoulInfoRes soul_info
    {
      get { return _soul_info; }
      set { _soul_info = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
