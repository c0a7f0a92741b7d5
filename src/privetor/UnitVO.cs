/*
 * Holds one unit record in which all thirteen members are optional: type and battle strings,
 * varint ints, fixed-size floats, four bool flags and two nested messages (TroopStatsVO and
 * ProtoRequirementsVO). Every field starts equal to its DefaultValue, so a new instance writes
 * nothing. After a read, any missing member keeps that default, so a null nested member or a zero
 * count means the tag did not arrive or was never set.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "UnitVO")]
    public class UnitVO : IExtensible
    {
        /// <summary>
        /// The strings start as string.Empty and the nested messages as null, so each field already
        /// equals its DefaultValue and nothing is written for it until it is set.
        /// </summary>
        private string _type = string.Empty;
        private int _time = default(int);
        /// <summary>
        /// default(TroopStatsVO) is null, and when tag 3 is absent stats stays null, so code that
        /// reads unit stats must check for null before dereferencing.
        /// </summary>
        private TroopStatsVO _stats = default(TroopStatsVO);
        private int _upkeep = default(int);
        private ProtoRequirementsVO _requirements = default(ProtoRequirementsVO);
        /// <summary>
        /// _ruby has no initializer but still starts at 0f, the same as its DefaultValue.
        /// </summary>
        private float _ruby;
        private float _recovery_ruby = default(float);
        private bool _special = default(bool);
        private bool _free_unlock = default(bool);
        private int _tier = default(int);
        private string _battle_type = string.Empty;
        private bool _ava_troop_flag = default(bool);
        private bool _training_able = default(bool);

        [DefaultValue("")]
        [ProtoMember(1, IsRequired = false, Name = "type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DefaultValue(default(int))]
        [ProtoMember(2, IsRequired = false, Name = "time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int time
        {
            get { return _time; }
            set { _time = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(3, IsRequired = false, Name = "stats", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public TroopStatsVO stats
        {
            get { return _stats; }
            set { _stats = value; }
        }

        /// <summary>
        /// This upkeep is its own tag 4 on UnitVO, separate from the upkeep member inside stats. No
        /// code here links the two.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(4, IsRequired = false, Name = "upkeep", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int upkeep
        {
            get { return _upkeep; }
            set { _upkeep = value; }
        }

        [DefaultValue(null)]
        [ProtoMember(5, IsRequired = false, Name = "requirements", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public ProtoRequirementsVO requirements
        {
            get { return _requirements; }
            set { _requirements = value; }
        }

        /// <summary>
        /// ruby and recovery_ruby are FixedSize floats: four bytes each when non-zero, and omitted
        /// at 0f.
        /// </summary>
        [DefaultValue(default(float))]
        [ProtoMember(6, IsRequired = false, Name = "ruby", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float ruby
        {
            get { return _ruby; }
            set { _ruby = value; }
        }

        [DefaultValue(default(float))]
        [ProtoMember(7, IsRequired = false, Name = "recovery_ruby", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float recovery_ruby
        {
            get { return _recovery_ruby; }
            set { _recovery_ruby = value; }
        }

        /// <summary>
        /// The four bool flags on tags 8, 9, 12 and 13 default to false, so only true values reach
        /// the wire, and false cannot be told apart from absent.
        /// </summary>
        [DefaultValue(default(bool))]
        [ProtoMember(8, IsRequired = false, Name = "special", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool special
        {
            get { return _special; }
            set { _special = value; }
        }

        [DefaultValue(default(bool))]
        [ProtoMember(9, IsRequired = false, Name = "free_unlock", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool free_unlock
        {
            get { return _free_unlock; }
            set { _free_unlock = value; }
        }

        [DefaultValue(default(int))]
        [ProtoMember(10, IsRequired = false, Name = "tier", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int tier
        {
            get { return _tier; }
            set { _tier = value; }
        }

        [DefaultValue("")]
        [ProtoMember(11, IsRequired = false, Name = "battle_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string battle_type
        {
            get { return _battle_type; }
            set { _battle_type = value; }
        }

        [DefaultValue(default(bool))]
        [ProtoMember(12, IsRequired = false, Name = "ava_troop_flag", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool ava_troop_flag
        {
            get { return _ava_troop_flag; }
            set { _ava_troop_flag = value; }
        }

        [DefaultValue(default(bool))]
        [ProtoMember(13, IsRequired = false, Name = "training_able", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool training_able
        {
            get { return _training_able; }
            set { _training_able = value; }
        }

        #region IExtensible
        /// <summary>
        /// This slot keeps fields from the stream that have no declared member, and it is created
        /// only when requested.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
