/*
 * Declares the protobuf-net contract for a march. It holds the march id and player id, an optional
 * general, start and current positions, type and status enums, an optional dragon, a troop list
 * and an optional nested Job. Optional value fields use nullable backing fields with Specified,
 * ShouldSerialize and Reset members, so protobuf-net writes them only when set. The troop list is
 * readonly and filled in place when reading.
 */
namespace march
{
    using System;
    using global::System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using ProtoBuf;
    using job;
    using march;
    using comm;

    [global::System.Serializable, ProtoContract(Name=@"March")]
    public class March : global::ProtoBuf.IExtensible
    {

        private long _id;
        private long _player_id;
        /// <summary>
        /// Null means general_id was absent, and the getter then reads 0. That is indistinguishable
        /// from an explicit 0 unless general_idSpecified is checked.
        /// </summary>
        private long? _general_id;
        /// <summary>
        /// start_x/start_y and x/y are separate required pairs, so both positions are written on
        /// every march. An int with TwosComplement sign-extends negatives: -1 becomes a 10-byte
        /// varint, while 0 to 127 take one byte.
        /// </summary>
        private int _start_x;
        private int _start_y;
        private int _x;
        private int _y;
        private MarchType _march_type;
        private MarchStatus _march_status;
        private DragonType? _dragon_type;
        private Job _job = null;
        private readonly List<TroopQty> _troops = new List<TroopQty>();

        [ProtoMember(1, IsRequired=true, Name=@"id", DataFormat=DataFormat.TwosComplement)]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }


        [ProtoMember(2, IsRequired=true, Name=@"player_id", DataFormat=DataFormat.TwosComplement)]
        public long player_id
        {
            get { return _player_id; }
            set { _player_id = value; }
        }


        [ProtoMember(3, IsRequired=false, Name=@"general_id", DataFormat=DataFormat.TwosComplement)]
        public long general_id
        {
            get { return _general_id == null ? 0L : _general_id.Value; }
            set { _general_id = value; }
        }
        [XmlIgnore]
        [Browsable(false)]
        public bool general_idSpecified
        {
            get { return _general_id != null; }
            // Changes state only when asked to flip it. Setting true on an absent field stores 0,
            // so 0 is then written; setting false clears it to null.
            set { if (value == (_general_id == null)) _general_id = value ? general_id : (long?)null; }
        }
        private bool ShouldSerializegeneral_id() { return general_idSpecified; }
        private void Resetgeneral_id() { general_idSpecified = false; }


        [ProtoMember(4, IsRequired=true, Name=@"start_x", DataFormat=DataFormat.TwosComplement)]
        public int start_x
        {
            get { return _start_x; }
            set { _start_x = value; }
        }


        [ProtoMember(5, IsRequired=true, Name=@"start_y", DataFormat=DataFormat.TwosComplement)]
        public int start_y
        {
            get { return _start_y; }
            set { _start_y = value; }
        }


        [ProtoMember(6, IsRequired=true, Name=@"x", DataFormat=DataFormat.TwosComplement)]
        public int x
        {
            get { return _x; }
            set { _x = value; }
        }


        [ProtoMember(7, IsRequired=true, Name=@"y", DataFormat=DataFormat.TwosComplement)]
        public int y
        {
            get { return _y; }
            set { _y = value; }
        }


        /// <summary>
        /// Enums are written as their underlying integer varint. Tags 8 and 9 are required, so both
        /// are always present.
        /// </summary>
        [ProtoMember(8, IsRequired=true, Name=@"march_type", DataFormat=DataFormat.TwosComplement)]
        public MarchType march_type
        {
            get { return _march_type; }
            set { _march_type = value; }
        }


        [ProtoMember(9, IsRequired=true, Name=@"march_status", DataFormat=DataFormat.TwosComplement)]
        public MarchStatus march_status
        {
            get { return _march_status; }
            set { _march_status = value; }
        }


        [ProtoMember(10, IsRequired=false, Name=@"dragon_type", DataFormat=DataFormat.TwosComplement)]
        public DragonType dragon_type
        {
            // An absent value reads as DragonType.ZERO_DRAGON, the same fallback as
            // WorldBossJobComplete.dragon_type.
            get { return _dragon_type == null ? DragonType.ZERO_DRAGON : _dragon_type.Value; }
            set { _dragon_type = value; }
        }
        [XmlIgnore]
        [Browsable(false)]
        public bool dragon_typeSpecified
        {
            get { return _dragon_type != null; }
            set { if (value == (_dragon_type == null)) _dragon_type = value ? dragon_type : (DragonType?)null; }
        }
        private bool ShouldSerializedragon_type() { return dragon_typeSpecified; }
        private void Resetdragon_type() { dragon_typeSpecified = false; }


        /// <summary>
        /// Each TroopQty is written as its own length-prefixed tag-11 record. The readonly list is
        /// reused and appended to when reading.
        /// </summary>
        [ProtoMember(11, Name=@"troops", DataFormat = DataFormat.Default)]
        public List<TroopQty> troops
        {
            get { return _troops; }
        }


        /// <summary>
        /// The nested Job is optional: a null value is skipped on write and stays null when tag 12
        /// is missing.
        /// </summary>
        [ProtoMember(12, IsRequired = false, Name=@"job", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Job job
        {
            get { return _job; }
            set { _job = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
