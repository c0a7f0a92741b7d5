/*
 * Holds the "SetArmorVO" message: three required header members, twelve slots on tags 4 to 15
 * arranged as string/PVVO pairs, a required effect string, and four required nested ArmorBaseVO
 * members on tags 17 to 20. The optional slots in the middle start at their declared defaults, so
 * only the ones that have been set add bytes to the output. Nothing in the class checks values or
 * links one member to another; it only maps properties to tags.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    /// <summary>
    /// Nine of the twenty tags are required (1 to 4 and 16 to 20). Tags 5 to 15 are optional.
    /// </summary>
    [Serializable, ProtoContract(Name = "SetArmorVO")]
    public class SetArmorVO : IExtensible
    {
        private int _id;
        private string _name;
        private string _dragon_type;
        /// <summary>
        /// Unlike the other string slots, this one starts null rather than string.Empty, because
        /// tag 4 is required and carries no DefaultValue.
        /// </summary>
        private string _p2_a1;
        private PVVO _p2_v1;
        /// <summary>
        /// This starts at string.Empty to match DefaultValue(""), so an unset slot is left off the
        /// wire. The same holds for the strings on tags 8, 10, 12 and 14.
        /// </summary>
        private string _p2_a2 = string.Empty;
        private PVVO _p2_v2;
        private string _p3_a1 = string.Empty;
        private PVVO _p3_v1;
        private string _p3_a2 = string.Empty;
        private PVVO _p3_v2;
        private string _p4_a1 = string.Empty;
        private PVVO _p4_v1;
        private string _p4_a2 = string.Empty;
        private PVVO _p4_v2;
        private string _effect;
        /// <summary>
        /// These four nested members start null, since nothing in this class assigns them.
        /// </summary>
        private ArmorBaseVO _helmet;
        private ArmorBaseVO _body;
        private ArmorBaseVO _claw;
        private ArmorBaseVO _tail;

        /// <summary>
        /// This member is required, so an id of 0 is still written as tag 1 followed by varint 0.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = "name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = "dragon_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string dragon_type
        {
            get { return _dragon_type; }
            set { _dragon_type = value; }
        }

        /// <summary>
        /// Tags 4 to 15 repeat one shape over the p2, p3 and p4 groups: a string on the even tag
        /// followed by a PVVO on the odd tag. p2_a1 is the only required member among them.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = "p2_a1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p2_a1
        {
            get { return _p2_a1; }
            set { _p2_a1 = value; }
        }

        /// <summary>
        /// This is an optional nested PVVO with DefaultValue(null). A null reference writes no tag
        /// 5, and a missing tag leaves it null, so code that reads it must expect null.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(5, IsRequired = false, Name = "p2_v1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p2_v1
        {
            get { return _p2_v1; }
            set { _p2_v1 = value; }
        }

        [DefaultValue("")]
        [ProtoMember(6, IsRequired = false, Name = "p2_a2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p2_a2
        {
            get { return _p2_a2; }
            set { _p2_a2 = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(7, IsRequired = false, Name = "p2_v2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p2_v2
        {
            get { return _p2_v2; }
            set { _p2_v2 = value; }
        }

        [DefaultValue("")]
        [ProtoMember(8, IsRequired = false, Name = "p3_a1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p3_a1
        {
            get { return _p3_a1; }
            set { _p3_a1 = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(9, IsRequired = false, Name = "p3_v1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p3_v1
        {
            get { return _p3_v1; }
            set { _p3_v1 = value; }
        }

        [DefaultValue("")]
        [ProtoMember(10, IsRequired = false, Name = "p3_a2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p3_a2
        {
            get { return _p3_a2; }
            set { _p3_a2 = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(11, IsRequired = false, Name = "p3_v2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p3_v2
        {
            get { return _p3_v2; }
            set { _p3_v2 = value; }
        }

        [DefaultValue("")]
        [ProtoMember(12, IsRequired = false, Name = "p4_a1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p4_a1
        {
            get { return _p4_a1; }
            set { _p4_a1 = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(13, IsRequired = false, Name = "p4_v1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p4_v1
        {
            get { return _p4_v1; }
            set { _p4_v1 = value; }
        }

        [DefaultValue("")]
        [ProtoMember(14, IsRequired = false, Name = "p4_a2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string p4_a2
        {
            get { return _p4_a2; }
            set { _p4_a2 = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(15, IsRequired = false, Name = "p4_v2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public PVVO p4_v2
        {
            get { return _p4_v2; }
            set { _p4_v2 = value; }
        }

        /// <summary>
        /// As a required member, effect is emitted on tag 16 even when it holds an empty string.
        /// </summary>
        [ProtoMember(16, IsRequired = true, Name = "effect", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string effect
        {
            get { return _effect; }
            set { _effect = value; }
        }

        /// <summary>
        /// Tags 17 to 20 are required nested messages, each serialized as its own length-prefixed
        /// ArmorBaseVO.
        /// </summary>
        [ProtoMember(17, IsRequired = true, Name = "helmet", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ArmorBaseVO helmet
        {
            get { return _helmet; }
            set { _helmet = value; }
        }

        [ProtoMember(18, IsRequired = true, Name = "body", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ArmorBaseVO body
        {
            get { return _body; }
            set { _body = value; }
        }

        [ProtoMember(19, IsRequired = true, Name = "claw", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ArmorBaseVO claw
        {
            get { return _claw; }
            set { _claw = value; }
        }

        [ProtoMember(20, IsRequired = true, Name = "tail", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ArmorBaseVO tail
        {
            get { return _tail; }
            set { _tail = value; }
        }

        #region IExtensible
        /// <summary>
        /// This slot holds unknown tags read from the stream so they can be written back out; it
        /// stays null until something asks for it.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
