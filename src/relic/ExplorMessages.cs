/*
 * Declares protobuf-net contracts for the relic explore messages: requests carrying a relic id, an
 * ally id or a soul exchange, and responses carrying relic lists, explore state, help counts and
 * soul piece rewards. Each class is plain data, and ProtoContract and ProtoMember tie every
 * property to a named message and a numeric tag. The serializer reads and writes every field
 * through these properties. Optional scalars all share one pattern: a nullable backing field, a
 * getter that falls back to the type default, a Specified flag, and private ShouldSerialize and
 * Reset hooks that let the serializer skip unset fields. Every class also keeps an extension
 * object, so fields it does not declare can be held instead of dropped.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace relic
{
    /// <summary>
    /// Response with an optional relic list at tag 1 and an optional rubies count at tag 2, so
    /// either one may be absent from a given message.
    /// </summary>
    [Serializable, ProtoContract(Name = @"RefreshRelicRes")]
    public class RefreshRelicRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        /// <summary>
        /// Null means no relic list was set or received, and because a null reference member is not
        /// written, it also means the field is left out when sending.
        /// </summary>
        private relic.RelicList _relic_list = null;
        /// <summary>
        /// DefaultValue(null) gives the serializer the same default as the field's initial value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"relic_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public relic.RelicList relic_list
        {
            get { return _relic_list; }
            set { _relic_list = value; }
        }
        /// <summary>
        /// Null marks rubies as absent, which is separate from a present value of zero; only this
        /// nullable state tells the two apart.
        /// </summary>
        private uint? _rubies = null;
        /// <summary>
        /// TwosComplement encodes the uint as an ordinary varint, so small counts take a single
        /// byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"rubies", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint rubies
        {
            // An absent value reads as 0, so callers that must tell unset from zero should check
            // rubiesSpecified instead of comparing with 0.
            get { return _rubies ?? default(uint); }
            // Any assignment, 0 included, makes the field present.
            set { _rubies = value; }
        }
        /// <summary>
        /// These attributes hide the flag from XmlSerializer and property grids, since it is
        /// bookkeeping for the nullable field and not message data.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool rubiesSpecified
        {
            get { return _rubies != null; }
            // The guard acts only when the requested state differs from the current one. Setting
            // true while _rubies is null stores this.rubies, which reads as 0, so the field
            // becomes present with value 0. Setting false while it holds 7 clears it to null.
            // Setting true while it holds 7 leaves 7 untouched.
            set { if (value == (_rubies == null)) _rubies = value ? this.rubies : (uint?)null; }
        }
        /// <summary>
        /// The ShouldSerialize and Reset names follow the conventions that protobuf-net and
        /// System.ComponentModel look up by reflection, which is why private members work here. The
        /// first hook keeps an absent rubies off the wire, and the second returns it to absent.
        /// </summary>
        private bool ShouldSerializerubies() { return rubiesSpecified; }
        private void Resetrubies() { rubiesSpecified = false; }

        #endregion
        /// <summary>
        /// Holds fields this contract does not declare. It is passed by ref, so the helper can
        /// create it on first use when createIfMissing is true, and it can return null when the
        /// store does not exist and creation is not requested.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The explicit interface implementation keeps the extension accessor off the class's
        /// public surface.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
	/// <summary>
	/// Request with one required relic id at tag 1. Because the id is required, it is written even
	/// when it is 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"StartExplorReq")]
    public class StartExplorReq : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private uint _relic;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"relic", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint relic
        {
            get { return _relic; }
            set { _relic = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Returns an optional explore object and a required explored_times count. explored_times has
	/// no Specified flag, so a 0 that was never set cannot be told from one that was set.
	/// </summary>
	[Serializable, ProtoContract(Name = @"StartExplorRes")]
    public class StartExplorRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private relic.Explor _explor = null;
        private uint _explored_times;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"explor", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public relic.Explor explor
        {
            get { return _explor; }
            set { _explor = value; }
        }
        /// <summary>
        /// Because this count is required, a 0 is still sent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"explored_times", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint explored_times
        {
            get { return _explored_times; }
            set { _explored_times = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Carries only a required success flag, so false is written explicitly and not omitted.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ShareExplorRes")]
    public class ShareExplorRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private bool _success;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Mixes optional, repeated and required fields. Tag 1 (reward quantity) and tag 2 (bonus item)
	/// are optional, tag 3 (soul_piece_qty) is required, and tag 4 (player_items) is repeated. The
	/// members are declared out of tag order, and only the tag numbers identify each field on the
	/// wire.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ClaimExplorRes")]
    public class ClaimExplorRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private uint? _reward_soul_piece_qty = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"reward_soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint reward_soul_piece_qty
        {
            get { return _reward_soul_piece_qty ?? default(uint); }
            set { _reward_soul_piece_qty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool reward_soul_piece_qtySpecified
        {
            get { return _reward_soul_piece_qty != null; }
            // This guard works the same way as the rubies flag: setting it true while unset makes
            // the field present with value 0.
            set { if (value == (_reward_soul_piece_qty == null)) _reward_soul_piece_qty = value ? this.reward_soul_piece_qty : (uint?)null; }
        }
        private bool ShouldSerializereward_soul_piece_qty() { return reward_soul_piece_qtySpecified; }
        private void Resetreward_soul_piece_qty() { reward_soul_piece_qtySpecified = false; }
        /// <summary>
        /// The list is created up front and has no setter, so it is never null. Deserialization
        /// fills this same instance, and an empty list puts nothing on the wire. Callers change its
        /// contents in place and cannot replace it.
        /// </summary>
        private global::System.Collections.Generic.List<item.ItemPair> _player_items = new global::System.Collections.Generic.List<item.ItemPair>();
        [global::ProtoBuf.ProtoMember(4, Name = @"player_items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<item.ItemPair> player_items
        {
            get { return _player_items; }
        }

        /// <summary>
        /// As with the optional numbers, null marks bonus_item as absent. The getter reports an
        /// absent value as an empty string, so only bonus_itemSpecified separates an unset value
        /// from an explicitly empty string.
        /// </summary>
        private string _bonus_item = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"bonus_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string bonus_item
        {
            get { return _bonus_item ?? ""; }
            set { _bonus_item = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool bonus_itemSpecified
        {
            get { return _bonus_item != null; }
            // Setting the flag true while the field is null stores this.bonus_item, which is the
            // empty-string fallback, so the field becomes present but empty. Setting it false
            // drops the string back to null.
            set { if (value == (_bonus_item == null)) _bonus_item = value ? this.bonus_item : null; }
        }
        private bool ShouldSerializebonus_item() { return bonus_itemSpecified; }
        private void Resetbonus_item() { bonus_itemSpecified = false; }

        /// <summary>
        /// Required and with no nullable backing field, so the value is always written, and 0 is
        /// sent when it was never assigned.
        /// </summary>
        private uint _soul_piece_qty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint soul_piece_qty
        {
            get { return _soul_piece_qty; }
            set { _soul_piece_qty = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Pairs a repeated list of AllyExplor entries with a required left_help_count. Here the count
	/// is required, while HelpOneRes and HelpAllRes carry the same field name as optional at tag 4.
	/// </summary>
	[Serializable, ProtoContract(Name = @"AlliesExplorListRes")]
    public class AlliesExplorListRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        /// <summary>
        /// Follows the same get-only, never-null list pattern as player_items; an empty list means
        /// no entries were sent.
        /// </summary>
        private global::System.Collections.Generic.List<AllyExplor> _allies_explor_list = new global::System.Collections.Generic.List<AllyExplor>();
        [global::ProtoBuf.ProtoMember(1, Name = @"allies_explor_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<AllyExplor> allies_explor_list
        {
            get { return _allies_explor_list; }
        }

        private uint _left_help_count;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"left_help_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint left_help_count
        {
            get { return _left_help_count; }
            set { _left_help_count = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Names one ally by a 64-bit id. TwosComplement writes it as a plain varint, so a negative id
	/// takes the full ten bytes, where ZigZag would take fewer.
	/// </summary>
	[Serializable, ProtoContract(Name = @"HelpOneReq")]
    public class HelpOneReq : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private long _ally_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ally_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long ally_id
        {
            get { return _ally_id; }
            set { _ally_id = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Reports a required success flag plus three optional counts at tags 2 to 4. Each count has
	/// its own nullable field and Specified flag, so any of them can be absent on its own while
	/// success is always written.
	/// </summary>
	[Serializable, ProtoContract(Name = @"HelpOneRes")]
    public class HelpOneRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private bool _success;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        /// <summary>
        /// Each of the three counts below repeats the nullable, Specified, ShouldSerialize and
        /// Reset pattern described for rubies, including the 0 fallback when absent.
        /// </summary>
        private uint? _reward_soul_piece_qty = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"reward_soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint reward_soul_piece_qty
        {
            get { return _reward_soul_piece_qty ?? default(uint); }
            set { _reward_soul_piece_qty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool reward_soul_piece_qtySpecified
        {
            get { return _reward_soul_piece_qty != null; }
            set { if (value == (_reward_soul_piece_qty == null)) _reward_soul_piece_qty = value ? this.reward_soul_piece_qty : (uint?)null; }
        }
        private bool ShouldSerializereward_soul_piece_qty() { return reward_soul_piece_qtySpecified; }
        private void Resetreward_soul_piece_qty() { reward_soul_piece_qtySpecified = false; }

        private uint? _soul_piece_qty = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint soul_piece_qty
        {
            get { return _soul_piece_qty ?? default(uint); }
            set { _soul_piece_qty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool soul_piece_qtySpecified
        {
            get { return _soul_piece_qty != null; }
            set { if (value == (_soul_piece_qty == null)) _soul_piece_qty = value ? this.soul_piece_qty : (uint?)null; }
        }
        private bool ShouldSerializesoul_piece_qty() { return soul_piece_qtySpecified; }
        private void Resetsoul_piece_qty() { soul_piece_qtySpecified = false; }

        /// <summary>
        /// Optional here, though AlliesExplorListRes makes the same field required; check
        /// left_help_countSpecified before trusting a 0.
        /// </summary>
        private uint? _left_help_count = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"left_help_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint left_help_count
        {
            get { return _left_help_count ?? default(uint); }
            set { _left_help_count = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool left_help_countSpecified
        {
            get { return _left_help_count != null; }
            set { if (value == (_left_help_count == null)) _left_help_count = value ? this.left_help_count : (uint?)null; }
        }
        private bool ShouldSerializeleft_help_count() { return left_help_countSpecified; }
        private void Resetleft_help_count() { left_help_countSpecified = false; }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Carries the same three optional counts as HelpOneRes at the same tags. Tag 1 here is a
	/// required helped_ally_count in place of a success flag, so a count of 0 is still written.
	/// </summary>
	[Serializable, ProtoContract(Name = @"HelpAllRes")]
    public class HelpAllRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private uint _helped_ally_count;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"helped_ally_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint helped_ally_count
        {
            get { return _helped_ally_count; }
            set { _helped_ally_count = value; }
        }
        private uint? _reward_soul_piece_qty = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"reward_soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint reward_soul_piece_qty
        {
            get { return _reward_soul_piece_qty ?? default(uint); }
            set { _reward_soul_piece_qty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool reward_soul_piece_qtySpecified
        {
            get { return _reward_soul_piece_qty != null; }
            set { if (value == (_reward_soul_piece_qty == null)) _reward_soul_piece_qty = value ? this.reward_soul_piece_qty : (uint?)null; }
        }
        private bool ShouldSerializereward_soul_piece_qty() { return reward_soul_piece_qtySpecified; }
        private void Resetreward_soul_piece_qty() { reward_soul_piece_qtySpecified = false; }

        private uint? _soul_piece_qty = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint soul_piece_qty
        {
            get { return _soul_piece_qty ?? default(uint); }
            set { _soul_piece_qty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool soul_piece_qtySpecified
        {
            get { return _soul_piece_qty != null; }
            set { if (value == (_soul_piece_qty == null)) _soul_piece_qty = value ? this.soul_piece_qty : (uint?)null; }
        }
        private bool ShouldSerializesoul_piece_qty() { return soul_piece_qtySpecified; }
        private void Resetsoul_piece_qty() { soul_piece_qtySpecified = false; }

        /// <summary>
        /// With no value set, the count reads as 0 and is not written, because its ShouldSerialize
        /// hook returns false.
        /// </summary>
        private uint? _left_help_count = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"left_help_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint left_help_count
        {
            get { return _left_help_count ?? default(uint); }
            set { _left_help_count = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool left_help_countSpecified
        {
            get { return _left_help_count != null; }
            set { if (value == (_left_help_count == null)) _left_help_count = value ? this.left_help_count : (uint?)null; }
        }
        private bool ShouldSerializeleft_help_count() { return left_help_countSpecified; }
        private void Resetleft_help_count() { left_help_countSpecified = false; }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Carries only a repeated list of soul.SoulTypePair entries at tag 1. With an empty list and
	/// no extension data, the encoded message has no fields.
	/// </summary>
	[Serializable, ProtoContract(Name = @"SoulListForExchangeRes")]
    public class SoulListForExchangeRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private global::System.Collections.Generic.List<soul.SoulTypePair> _lv1_soul_list = new global::System.Collections.Generic.List<soul.SoulTypePair>();
        [global::ProtoBuf.ProtoMember(1, Name = @"lv1_soul_list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<soul.SoulTypePair> lv1_soul_list
        {
            get { return _lv1_soul_list; }
        } 
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Asks to exchange a quantity of one soul type. Both fields are required, so the soul_type
	/// enum's numeric value and the quantity are written even when they are 0.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ExchangeReq")]
    public class ExchangeReq : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private soul.SoulType _soul_type;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"soul_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public soul.SoulType soul_type
        {
            get { return _soul_type; }
            set { _soul_type = value; }
        }
        private uint _soul_qty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"soul_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint soul_qty
        {
            get { return _soul_qty; }
            set { _soul_qty = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

	/// <summary>
	/// Returns a required soul_piece_qty and a required lv1_soul_qty pair.
	/// </summary>
	[Serializable, ProtoContract(Name = @"ExchangeRes")]
    public class ExchangeRes : global::ProtoBuf.IExtensible
    {
        #region ProtoBuf
        private uint _soul_piece_qty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"soul_piece_qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint soul_piece_qty
        {
            get { return _soul_piece_qty; }
            set { _soul_piece_qty = value; }
        }
        /// <summary>
        /// Unlike the optional fields, this reference has no fallback and no Specified flag. It
        /// starts null and stays null until it is assigned or read from a message.
        /// </summary>
        private soul.SoulTypePair _lv1_soul_qty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"lv1_soul_qty", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public soul.SoulTypePair lv1_soul_qty
        {
            get { return _lv1_soul_qty; }
            set { _lv1_soul_qty = value; }
        }
        #endregion
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
