/*
 * Holds a configuration message: a repeated list of MineVO records, a required int, a repeated
 * list of ints and one optional int. Both lists are read-only fields created up front, so they are
 * filled in place and never replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "RubyMineConfigVO")]
    public class RubyMineConfigVO : IExtensible
    {
        private int _renew_advenced_days;
        private readonly List<MineVO> _mine = new List<MineVO>();
        private readonly List<int> _reward_rates = new List<int>();
        private int _round_in_minute = default(int);
        [ProtoMember(1, Name = "mine", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<MineVO> mine
        {
            get { return _mine; }
        }

        [ProtoMember(2, IsRequired = true, Name = "renew_advenced_days", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int renew_advenced_days
        {
            get { return _renew_advenced_days; }
            set { _renew_advenced_days = value; }
        }
        /// <summary>
        /// The list is not packed, so each element goes out as its own tag 3 and varint. For
        /// example, [5, 10] writes two tagged entries.
        /// </summary>
        [ProtoMember(3, Name = "reward_rates", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> reward_rates
        {
            get { return _reward_rates; }
        }
        /// <summary>
        /// This member is optional with a default of 0, so a zero is omitted and reads back as 0.
        /// An absent value and a zero cannot be told apart.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(4, IsRequired = false, Name = "round_in_minute", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int round_in_minute
        {
            get { return _round_in_minute; }
            set { _round_in_minute = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
