/*
 * Protobuf-net message contracts for reading, refreshing, saving and upgrading a troop's adv
 * attributes, grouped as request and response pairs. Each request identifies the troop by a
 * troop_type string, and the refresh request also carries a use_guarantee_item flag. The responses
 * return adv.AdvAttrs sets under the names draft, curr and max, plus long power totals,
 * comm.ItemQty costs or an adv.TroopAdv, depending on the message. The classes only store values.
 * The integer in each ProtoMember attribute, not the property name, is what identifies a value on
 * the wire, so renumbering a member breaks compatibility with already-encoded data and with the
 * other side of the connection.
 */
namespace adv
{
	/// <summary>
	/// Holds a single required string, which is the only input this request carries.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetTroopAdvReq")]
	public class GetTroopAdvReq : global::ProtoBuf.IExtensible
	{
		private string _troop_type;
		/// <summary>
		/// IsRequired = true makes protobuf-net write the field on every serialize, even when the
		/// value equals its type's default, instead of omitting it as it would for an optional
		/// field.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string troop_type
		{
			get { return _troop_type; }
			set { _troop_type = value; }
		}
		/// <summary>
		/// Fields on the wire that this contract does not know are kept in extensionObject, which
		/// is created on demand when createIfMissing is true, so re-serializing the object writes
		/// them out again instead of dropping them.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	/// <summary>
	/// Carries three attribute sets and two power totals under field numbers 1 to 5. Both ends must
	/// agree on those numbers for the values to land in the right properties.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetTroopAdvRes")]
	public class GetTroopAdvRes : global::ProtoBuf.IExtensible
	{
		private adv.AdvAttrs _draft_adv_attrs;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"draft_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs draft_adv_attrs
		{
			get { return _draft_adv_attrs; }
			set { _draft_adv_attrs = value; }
		}
		private adv.AdvAttrs _curr_adv_attrs;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"curr_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs curr_adv_attrs
		{
			get { return _curr_adv_attrs; }
			set { _curr_adv_attrs = value; }
		}
		private adv.AdvAttrs _max_adv_attrs;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"max_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs max_adv_attrs
		{
			get { return _max_adv_attrs; }
			set { _max_adv_attrs = value; }
		}
		private long _curr_adv_attr_power;
		/// <summary>
		/// TwosComplement encodes the long as a plain varint. For example, 300 takes 2 bytes, but
		/// any negative value such as -1 takes 10 bytes because no ZigZag mapping is applied.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"curr_adv_attr_power", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long curr_adv_attr_power
		{
			get { return _curr_adv_attr_power; }
			set { _curr_adv_attr_power = value; }
		}
		private long _draft_adv_attr_power;
		/// <summary>
		/// The same property name is field 5 here but field 3 in RefreshTroopAdvRes. Tags are local
		/// to each message, so code copying between the two types must match by property, not by
		/// number.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"draft_adv_attr_power", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long draft_adv_attr_power
		{
			get { return _draft_adv_attr_power; }
			set { _draft_adv_attr_power = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	/// <summary>
	/// Unlike the other requests in this file, it adds a second field alongside troop_type.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RefreshTroopAdvReq")]
	public class RefreshTroopAdvReq : global::ProtoBuf.IExtensible
	{
		private string _troop_type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string troop_type
		{
			get { return _troop_type; }
			set { _troop_type = value; }
		}
		private bool _use_guarantee_item;
		/// <summary>
		/// Because the field is required, false is written explicitly rather than left off the
		/// wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"use_guarantee_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool use_guarantee_item
		{
			get { return _use_guarantee_item; }
			set { _use_guarantee_item = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	/// <summary>
	/// Returns draft and current attributes, one power total and the item costs, but no max
	/// attributes, unlike GetTroopAdvRes.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RefreshTroopAdvRes")]
	public class RefreshTroopAdvRes : global::ProtoBuf.IExtensible
	{
		private adv.AdvAttrs _draft_adv_attrs;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"draft_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs draft_adv_attrs
		{
			get { return _draft_adv_attrs; }
			set { _draft_adv_attrs = value; }
		}
		private adv.AdvAttrs _curr_adv_attrs;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"curr_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs curr_adv_attrs
		{
			get { return _curr_adv_attrs; }
			set { _curr_adv_attrs = value; }
		}
		private long _draft_adv_attr_power;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"draft_adv_attr_power", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long draft_adv_attr_power
		{
			get { return _draft_adv_attr_power; }
			set { _draft_adv_attr_power = value; }
		}
		private comm.ItemQty _refresh_item;
		/// <summary>
		/// Required, so an ItemQty value is expected on every refresh response, whereas the
		/// guarantee cost below may be absent.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"refresh_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public comm.ItemQty refresh_item
		{
			get { return _refresh_item; }
			set { _refresh_item = value; }
		}
		private comm.ItemQty _guarantee_item;
		/// <summary>
		/// Optional with DefaultValue(null), so a null value is not written. A message without
		/// field 5 leaves the property null, so readers must check for null before using it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"guarantee_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public comm.ItemQty guarantee_item
		{
			get { return _guarantee_item; }
			set { _guarantee_item = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	/// <summary>
	/// It has the same single-field shape as GetTroopAdvReq and UpgradeTroopAdvReq. Only the CLR
	/// type and the contract name tell these requests apart.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SaveTroopAdvReq")]
	public class SaveTroopAdvReq : global::ProtoBuf.IExtensible
	{
		private string _troop_type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string troop_type
		{
			get { return _troop_type; }
			set { _troop_type = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	/// <summary>
	/// Returns only the current attribute set, with no draft, max or power fields.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SaveTroopAdvRes")]
	public class SaveTroopAdvRes : global::ProtoBuf.IExtensible
	{
		private adv.AdvAttrs _curr_adv_attrs;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"curr_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs curr_adv_attrs
		{
			get { return _curr_adv_attrs; }
			set { _curr_adv_attrs = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpgradeTroopAdvReq")]
	public class UpgradeTroopAdvReq : global::ProtoBuf.IExtensible
	{
		private string _troop_type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_type", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string troop_type
		{
			get { return _troop_type; }
			set { _troop_type = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpgradeTroopAdvRes")]
	public class UpgradeTroopAdvRes : global::ProtoBuf.IExtensible
	{
		private adv.TroopAdv _troop_adv;
		/// <summary>
		/// Holds a whole adv.TroopAdv instead of the separate attribute fields used by the other
		/// responses.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"troop_adv", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.TroopAdv troop_adv
		{
			get { return _troop_adv; }
			set { _troop_adv = value; }
		}
		private comm.ItemQty _item;
		/// <summary>
		/// Optional and null when absent, so an upgrade response may come without any item
		/// quantity.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public comm.ItemQty item
		{
			get { return _item; }
			set { _item = value; }
		}
		private adv.AdvAttrs _max_adv_attrs;
		/// <summary>
		/// Field 3 follows the optional field 2. Wire order is set by the tag, so adding members
		/// later needs new, unused numbers.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"max_adv_attrs", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public adv.AdvAttrs max_adv_attrs
		{
			get { return _max_adv_attrs; }
			set { _max_adv_attrs = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}
}
