/*
 * protobuf-net message contracts for one level of a troop unit. TroopUnitLevelVO carries a name
 * and a level number, plus a nested StatsVO of nine integers and a nested UpgradeVO of four
 * integers and a list. Serializers walk these classes through their ProtoMember attributes, where
 * each number is the wire tag, so tags must stay stable for data already written to remain
 * readable. Each class also keeps an extension object, so fields the contract does not know about
 * can be kept when read.
 */
namespace privetor {
	#region Messages

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StatsVO")]
	public class StatsVO : global::ProtoBuf.IExtensible
	{
		public StatsVO() {}
		
		private int _ranged;
		/// <summary>
		/// ZigZag writes the int as a protobuf sint32, so small negative values stay short on the
		/// wire instead of taking ten bytes as a plain varint would.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ranged", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ranged
		{
			get { return _ranged; }
			set { _ranged = value; }
		}
		private int _melee;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"melee", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int melee
		{
			get { return _melee; }
			set { _melee = value; }
		}
		private int _defense;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"defense", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int defense
		{
			get { return _defense; }
			set { _defense = value; }
		}
		private int _life;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"life", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int life
		{
			get { return _life; }
			set { _life = value; }
		}
		private int _speed;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"speed", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int speed
		{
			get { return _speed; }
			set { _speed = value; }
		}
		private int _range;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"range", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int range
		{
			get { return _range; }
			set { _range = value; }
		}
		private int _load;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"load", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int load
		{
			get { return _load; }
			set { _load = value; }
		}
		private int _upkeep;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"upkeep", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int upkeep
		{
			get { return _upkeep; }
			set { _upkeep = value; }
		}
		private int _might;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"might", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int might
		{
			get { return _might; }
			set { _might = value; }
		}
		/// <summary>
		/// Holds fields read from the wire that match no ProtoMember tag; it is created lazily
		/// through GetExtensionObject when createIfMissing is true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpgradeVO")]
	public class UpgradeVO : global::ProtoBuf.IExtensible
	{
		public UpgradeVO() {}
		
		private int _quantity;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}
		private int _gold;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"gold", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int gold
		{
			get { return _gold; }
			set { _gold = value; }
		}
		private int _lucky_value_capacity;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"lucky_value_capacity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int lucky_value_capacity
		{
			get { return _lucky_value_capacity; }
			set { _lucky_value_capacity = value; }
		}
		private int _hit_item_quantity;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hit_item_quantity", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int hit_item_quantity
		{
			get { return _hit_item_quantity; }
			set { _hit_item_quantity = value; }
		}
		/// <summary>
		/// The list is created once and never replaced, and deserialization adds items to it, so
		/// callers change its contents, not the reference.
		/// </summary>
		private readonly global::System.Collections.Generic.List<int> _lucky_values = new global::System.Collections.Generic.List<int>();
		/// <summary>
		/// No IsRequired or packed option is set, so each element is written as its own tagged
		/// ZigZag value and an empty list writes nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name=@"lucky_values", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public global::System.Collections.Generic.List<int> lucky_values
		{
			get { return _lucky_values; }
		}
		
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TroopUnitLevelVO")]
	public class TroopUnitLevelVO : global::ProtoBuf.IExtensible
	{
		public TroopUnitLevelVO() {}
		
		private string _name;
		/// <summary>
		/// IsRequired makes the serializer write this member every time, rather than skipping a
		/// default as the optional StatsVO fields do.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private int _level;
		/// <summary>
		/// Because level is required, it is written even when it is 0, unlike the optional ints in
		/// StatsVO and UpgradeVO.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
		public int level
		{
			get { return _level; }
			set { _level = value; }
		}
		/// <summary>
		/// Starts as null, and nothing in this class fills it, so it is set only by a caller or by
		/// deserialization, and code reading stats must handle null.
		/// </summary>
		private StatsVO _stats = null;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"stats", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public StatsVO stats
		{
			get { return _stats; }
			set { _stats = value; }
		}
		/// <summary>
		/// Like stats, this is null until assigned or read from the wire, and it is tagged 4 while
		/// the nested UpgradeVO fields keep their own tag numbering inside it.
		/// </summary>
		private UpgradeVO _upgrade = null;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"upgrade", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public UpgradeVO upgrade
		{
			get { return _upgrade; }
			set { _upgrade = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	#endregion
}
