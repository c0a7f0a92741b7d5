/*
 * Protobuf-net message contracts for altar operations. One response lists troops, altar stones and
 * exchanged resources. A revive request and response exchange comm.TroopQty values plus remaining
 * stones and an optional job. A purchase request sends a numeric buy_id and quantity, and an
 * exchange request sends resource quantities, answered with city resources, a blue_stone count and
 * exchanged resources. Repeated fields are exposed as readonly, getter-only lists that the
 * serializer fills in place, so callers add to or clear the existing list instead of assigning a
 * new one. Optional single values are null when absent from the wire.
 */
namespace altar
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AltarInfoRes")]
	public class AltarInfoRes : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Readonly and initialised at declaration, so the list is never null. With zero entries
		/// nothing is written for field 1, and deserializing appends items to this same instance.
		/// </summary>
		private readonly global::System.Collections.Generic.List<comm.TroopQty> _altar_troops = new global::System.Collections.Generic.List<comm.TroopQty>();
		/// <summary>
		/// Repeated fields carry no IsRequired flag, so a message with no troops at all is valid.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, Name=@"altar_troops", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.TroopQty> altar_troops
		{
			get { return _altar_troops; }
		}
		  
		private readonly global::System.Collections.Generic.List<comm.AltarStoneQty> _altar_stones = new global::System.Collections.Generic.List<comm.AltarStoneQty>();
		/// <summary>
		/// Follows the same list rules as altar_troops. Each entry is a comm.AltarStoneQty under
		/// field 2.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, Name=@"altar_stones", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.AltarStoneQty> altar_stones
		{
			get { return _altar_stones; }
		}
		  
		/// <summary>
		/// This name and field number 3, with the same element type, also appear in
		/// ExchangeStoneRes, so both responses deliver this list in the same shape.
		/// </summary>
		private readonly global::System.Collections.Generic.List<comm.ResQty> _exchanged_resources = new global::System.Collections.Generic.List<comm.ResQty>();
		[global::ProtoBuf.ProtoMember(3, Name=@"exchanged_resources", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.ResQty> exchanged_resources
		{
			get { return _exchanged_resources; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReviveTroopReq")]
	public class ReviveTroopReq : global::ProtoBuf.IExtensible
	{
		private comm.TroopQty _altar_troop;
		/// <summary>
		/// Required, so the request always carries one TroopQty value on the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"altar_troop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public comm.TroopQty altar_troop
		{
			get { return _altar_troop; }
			set { _altar_troop = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReviveTroopRes")]
	public class ReviveTroopRes : global::ProtoBuf.IExtensible
	{
		private comm.TroopQty _altar_remain_troop;
		/// <summary>
		/// Returned as a single required TroopQty, while the stones come back as a list.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"altar_remain_troop", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public comm.TroopQty altar_remain_troop
		{
			get { return _altar_remain_troop; }
			set { _altar_remain_troop = value; }
		}

		/// <summary>
		/// Repeated, so the response may hold any number of stone entries, including none.
		/// </summary>
		private readonly global::System.Collections.Generic.List<comm.AltarStoneQty> _remain_stones = new global::System.Collections.Generic.List<comm.AltarStoneQty>();
		[global::ProtoBuf.ProtoMember(2, Name=@"remain_stones", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.AltarStoneQty> remain_stones
		{
			get { return _remain_stones; }
		}
		  
		private job.Job _job;
		/// <summary>
		/// Optional with DefaultValue(null). When no job is set it is omitted, and a reader sees
		/// null, which must be checked before use.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"job", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public job.Job job
		{
			get { return _job; }
			set { _job = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BuyStoneReq")]
	public class BuyStoneReq : global::ProtoBuf.IExtensible
	{
		private long _buy_id;
		/// <summary>
		/// A signed long in TwosComplement form, so negative ids encode as 10 bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"buy_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long buy_id
		{
			get { return _buy_id; }
			set { _buy_id = value; }
		}
		private long _qty;
		/// <summary>
		/// The type stores any long, zero and negatives included. A negative quantity encodes as a
		/// 10-byte varint.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"qty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long qty
		{
			get { return _qty; }
			set { _qty = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BuyStoneRes")]
	public class BuyStoneRes : global::ProtoBuf.IExtensible
	{
		private long _ruby;
		/// <summary>
		/// Required, so a value of 0 is still written explicitly.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ruby", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long ruby
		{
			get { return _ruby; }
			set { _ruby = value; }
		}
		private comm.AltarStoneQty _remain_stone;
		/// <summary>
		/// Optional and null when absent, so a purchase response can arrive without any stone
		/// entry.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"remain_stone", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public comm.AltarStoneQty remain_stone
		{
			get { return _remain_stone; }
			set { _remain_stone = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ExchangeStoneReq")]
	public class ExchangeStoneReq : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// The request consists only of this list. An empty list produces a message with no fields
		/// on the wire.
		/// </summary>
		private readonly global::System.Collections.Generic.List<comm.ResQty> _resources = new global::System.Collections.Generic.List<comm.ResQty>();
		[global::ProtoBuf.ProtoMember(1, Name=@"resources", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.ResQty> resources
		{
			get { return _resources; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ExchangeStoneRes")]
	public class ExchangeStoneRes : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Repeated city resource quantities under field 1, read into the existing readonly list.
		/// </summary>
		private readonly global::System.Collections.Generic.List<comm.ResQty> _city_resources = new global::System.Collections.Generic.List<comm.ResQty>();
		[global::ProtoBuf.ProtoMember(1, Name=@"city_resources", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.ResQty> city_resources
		{
			get { return _city_resources; }
		}
		  
		private long _blue_stone;
		/// <summary>
		/// Required single long placed between two repeated fields. Its tag is 2, whatever order
		/// the fields are declared in.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"blue_stone", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long blue_stone
		{
			get { return _blue_stone; }
			set { _blue_stone = value; }
		}
		private readonly global::System.Collections.Generic.List<comm.ResQty> _exchanged_resources = new global::System.Collections.Generic.List<comm.ResQty>();
		/// <summary>
		/// Shares field number 3 and element type with AltarInfoRes.exchanged_resources.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, Name=@"exchanged_resources", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.ResQty> exchanged_resources
		{
			get { return _exchanged_resources; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}
}
