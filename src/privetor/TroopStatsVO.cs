/*
 * Holds twelve optional stats: ten ints encoded as varints and two floats in fixed four-byte form.
 * Every member has a zero default that matches its DefaultValue attribute, so only non-zero stats
 * are written. A stat left out of the stream keeps its zero default on read, so zero and absent
 * are the same value to any reader.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "TroopStatsVO")]
    public class TroopStatsVO : IExtensible
    {
        /// <summary>
        /// Every field starts at the default of its type, which matches the member's DefaultValue,
        /// so a new instance serializes to an empty message.
        /// </summary>
        private int _ranged = default(int);
        private int _melee = default(int);
        private int _defense = default(int);
        private int _life = default(int);
        private int _speed = default(int);
        private int _range = default(int);
        private int _load = default(int);
        private int _upkeep = default(int);
        private int _might = default(int);
        private int _training_time = default(int);
        private float _recover_time_multiplier = default(float);
        private float _recover_resource_multiplier = default(float);
        /// <summary>
        /// For example, ranged = 5 with every other stat at 0 writes just tag 1 and varint 5. The
        /// rest are skipped and read back as 0.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(1, IsRequired = false, Name = "ranged", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int ranged
        {
            get { return _ranged; }
            set { _ranged = value; }
        }
        /// <summary>
        /// Negative stats still round-trip, but TwosComplement sends each one as a ten-byte varint.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(2, IsRequired = false, Name = "melee", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int melee
        {
            get { return _melee; }
            set { _melee = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(3, IsRequired = false, Name = "defense", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int defense
        {
            get { return _defense; }
            set { _defense = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(4, IsRequired = false, Name = "life", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int life
        {
            get { return _life; }
            set { _life = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(5, IsRequired = false, Name = "speed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(6, IsRequired = false, Name = "range", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int range
        {
            get { return _range; }
            set { _range = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(7, IsRequired = false, Name = "load", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int load
        {
            get { return _load; }
            set { _load = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(8, IsRequired = false, Name = "upkeep", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int upkeep
        {
            get { return _upkeep; }
            set { _upkeep = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(9, IsRequired = false, Name = "might", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int might
        {
            get { return _might; }
            set { _might = value; }
        }
        [DefaultValue(default(int))]
        [ProtoMember(10, IsRequired = false, Name = "training_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int training_time
        {
            get { return _training_time; }
            set { _training_time = value; }
        }
        /// <summary>
        /// The two multipliers use FixedSize, so each non-zero one takes its tag plus four bytes
        /// whatever its size, and 0f is omitted like the ints.
        /// </summary>
        [DefaultValue(default(float))]
        [ProtoMember(11, IsRequired = false, Name = "recover_time_multiplier", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float recover_time_multiplier
        {
            get { return _recover_time_multiplier; }
            set { _recover_time_multiplier = value; }
        }
        [DefaultValue(default(float))]
        [ProtoMember(12, IsRequired = false, Name = "recover_resource_multiplier", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float recover_resource_multiplier
        {
            get { return _recover_resource_multiplier; }
            set { _recover_resource_multiplier = value; }
        }

        #region IExtensible
        /// <summary>
        /// This slot keeps unknown tags from the stream, and it is created only on request.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
