/*
 * Holds one unit's recovery record as a protobuf-net contract: each public property wraps a
 * private field and carries a fixed field number, so the wire format depends on those numbers, not
 * on property names or their order in the class. The resource costs and the time are plain ints
 * sent as varints, and the extension object keeps any fields the contract does not declare.
 */
using System;
using ProtoBuf;

namespace privetor
{
    /// <summary>
    /// Cost and time to recover one wounded unit of a troop type; the manifest lists one per unit.
    /// </summary>
    [Serializable, ProtoContract(Name = "UnitRecoveryVO")]
    public class UnitRecoveryVO : IExtensible
    {
        private string _unit;
        private int _food;
        private int _gold;
        private int _metal;
        private int _stone;
        private int _wood;
        private int _recovery_time;

        /// <summary>
        /// Field numbers 1 to 7 identify the members on the wire, so changing or reusing one breaks
        /// reading data written with the old numbers.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "unit", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// TwosComplement is the standard int32 varint encoding, so a negative cost would take ten
        /// bytes on the wire.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "food", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int food
        {
            get { return _food; }
            set { _food = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = "gold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int gold
        {
            get { return _gold; }
            set { _gold = value; }
        }

        [ProtoMember(4, IsRequired = true, Name = "metal", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int metal
        {
            get { return _metal; }
            set { _metal = value; }
        }

        [ProtoMember(5, IsRequired = true, Name = "stone", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int stone
        {
            get { return _stone; }
            set { _stone = value; }
        }

        [ProtoMember(6, IsRequired = true, Name = "wood", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int wood
        {
            get { return _wood; }
            set { _wood = value; }
        }

        /// <summary>
        /// Seconds per unit, before the hospital multiplier.
        /// </summary>
        [ProtoMember(7, IsRequired = true, Name = "recovery_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int recovery_time
        {
            get { return _recovery_time; }
            set { _recovery_time = value; }
        }

        #region IExtensible
        /// <summary>
        /// Extensible.GetExtensionObject creates this only when createIfMissing is true; it stores
        /// unknown fields met while reading so they can be written back out.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
