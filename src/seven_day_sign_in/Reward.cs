/*
 * Protobuf-net message contracts for a seven-day sign-in exchange. SignInInfoRes carries the
 * sign-in state, ClaimRewardReq names a day to claim, and ClaimRewardRes nests a SignInInfoRes
 * alongside two lists of item.ItemPair. Optional fields keep nullable backing storage so that
 * whether a field was present survives a round trip. Required fields are plain values. Each class
 * holds an IExtension so that fields it does not declare can be kept through protobuf-net's
 * extension mechanism.
 */
using System;
using ProtoBuf;

namespace seven_day_sign_in
{
	/// <summary>
	/// Both fields are optional and read 0 when absent. Use daySpecified and reward_bitSpecified to
	/// tell a missing value from a 0 that was actually sent.
	/// </summary>
	[Serializable, ProtoContract(Name = @"SignInInfoRes")]
    public class SignInInfoRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        /// <summary>
        /// Null marks day as absent. The getter hides this by reading 0.
        /// </summary>
        private uint? _day = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"day", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint day
        {
            get { return _day ?? default(uint); }
            set { _day = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool daySpecified
        {
            get { return _day != null; }
            // The setter only acts when the requested state differs from the current one. Setting
            // true on an absent value stores 0, because this.day reads 0 at that point, and
            // setting false clears the value. Example: with day = 5, setting daySpecified = true
            // leaves 5 in place.
            set { if (value == (_day == null)) _day = value ? this.day : (uint?)null; }
        }
        /// <summary>
        /// protobuf-net finds ShouldSerialize and Reset methods by their name pattern, so field 1
        /// is written only when present, and Reset returns day to absent.
        /// </summary>
        private bool ShouldSerializeday() { return daySpecified; }
        private void Resetday() { daySpecified = false; }

        /// <summary>
        /// reward_bit travels as a varint of the full uint, so all 32 bits round-trip. Values of
        /// 2^28 or more take five bytes.
        /// </summary>
        private uint? _reward_bit = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"reward_bit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint reward_bit
        {
            get { return _reward_bit ?? default(uint); }
            set { _reward_bit = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool reward_bitSpecified
        {
            get { return _reward_bit != null; }
            // Same presence logic as daySpecified, applied to reward_bit.
            set { if (value == (_reward_bit == null)) _reward_bit = value ? this.reward_bit : (uint?)null; }
        }
        private bool ShouldSerializereward_bit() { return reward_bitSpecified; }
        private void Resetreward_bit() { reward_bitSpecified = false; }
        #endregion
        /// <summary>
        /// Stays null until GetExtensionObject is called with createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// day is required, so it is always written, including when it is 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ClaimRewardReq")]
    public class ClaimRewardReq : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        /// <summary>
        /// A plain uint with no presence tracking, so a new request that is never assigned sends
        /// day 0.
        /// </summary>
        private uint _day;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"day", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint day
        {
            get { return _day; }
            set { _day = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Reply to a claim: the new sign-in state, the items given and the player's counts of them.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ClaimRewardRes")]
    public class ClaimRewardRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private SignInInfoRes _sign_in_info;
        /// <summary>
        /// Starts null, and nothing in this class creates it, so code that builds a reply has to
        /// assign it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"sign_in_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public SignInInfoRes sign_in_info
        {
            get { return _sign_in_info; }
            set { _sign_in_info = value; }
        }
        /// <summary>
        /// The list has no setter and is created with the object. Deserializing therefore fills
        /// this same instance, and callers add items to it rather than replace it.
        /// </summary>
        private global::System.Collections.Generic.List<item.ItemPair> _reward = new global::System.Collections.Generic.List<item.ItemPair>();
        [global::ProtoBuf.ProtoMember(2, Name = @"reward", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<item.ItemPair> reward
        {
            get { return _reward; }
        }
        private global::System.Collections.Generic.List<item.ItemPair> _player_items = new global::System.Collections.Generic.List<item.ItemPair>();
        /// <summary>
        /// Like reward, this list is created with the object; when it is empty, nothing is written
        /// for field 3.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"player_items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<item.ItemPair> player_items
        {
            get { return _player_items; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
