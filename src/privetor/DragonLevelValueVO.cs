/*
 * Holds the stats of one dragon level as a protobuf-net message of eleven integer fields, tags 1
 * to 11, each marked required. Instances are collected in the level_value list of DragonVO. Tags
 * read from the stream that no member maps go into the extension object and are written back out.
 */
namespace privetor
{
	using ProtoBuf;
	using System;

	[Serializable, ProtoContract(Name="DragonLevelValueVO")]
	public class DragonLevelValueVO : IExtensible
	{
		private int _level;
		private int _ranged;
		private int _melee;
		private int _defense;
		private int _life;
		private int _speed;
		private int _range;
		private int _load;
		private int _upkeep;
		private int _might;
		private int _transform;
		private IExtension extensionObject;

		public DragonLevelValueVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		/// <summary>
		/// Required means the field is written even when its value is 0; tag numbers, not property
		/// names or declaration order, identify fields on the wire, so renumbering breaks data
		/// written earlier.
		/// </summary>
		[ProtoMember(1, IsRequired=true, Name="level", DataFormat=DataFormat.TwosComplement)]
		public int level
		{
			get
			{
				return this._level;
			}
			set
			{
				this._level = value;
			}
		}

		/// <summary>
		/// TwosComplement writes a plain varint: small positive values take one byte, such as
		/// ranged 5 as key 0x10 then 0x05, while any negative value takes ten bytes.
		/// </summary>
		[ProtoMember(2, IsRequired=true, Name="ranged", DataFormat=DataFormat.TwosComplement)]
		public int ranged
		{
			get
			{
				return this._ranged;
			}
			set
			{
				this._ranged = value;
			}
		}

		[ProtoMember(3, IsRequired=true, Name="melee", DataFormat=DataFormat.TwosComplement)]
		public int melee
		{
			get
			{
				return this._melee;
			}
			set
			{
				this._melee = value;
			}
		}

		[ProtoMember(4, IsRequired=true, Name="defense", DataFormat=DataFormat.TwosComplement)]
		public int defense
		{
			get
			{
				return this._defense;
			}
			set
			{
				this._defense = value;
			}
		}

		[ProtoMember(5, IsRequired=true, Name="life", DataFormat=DataFormat.TwosComplement)]
		public int life
		{
			get
			{
				return this._life;
			}
			set
			{
				this._life = value;
			}
		}

		[ProtoMember(6, IsRequired=true, Name="speed", DataFormat=DataFormat.TwosComplement)]
		public int speed
		{
			get
			{
				return this._speed;
			}
			set
			{
				this._speed = value;
			}
		}

		[ProtoMember(7, IsRequired=true, Name="range", DataFormat=DataFormat.TwosComplement)]
		public int range
		{
			get
			{
				return this._range;
			}
			set
			{
				this._range = value;
			}
		}

		[ProtoMember(8, IsRequired=true, Name="load", DataFormat=DataFormat.TwosComplement)]
		public int load
		{
			get
			{
				return this._load;
			}
			set
			{
				this._load = value;
			}
		}

		[ProtoMember(9, IsRequired=true, Name="upkeep", DataFormat=DataFormat.TwosComplement)]
		public int upkeep
		{
			get
			{
				return this._upkeep;
			}
			set
			{
				this._upkeep = value;
			}
		}

		[ProtoMember(10, IsRequired=true, Name="might", DataFormat=DataFormat.TwosComplement)]
		public int might
		{
			get
			{
				return this._might;
			}
			set
			{
				this._might = value;
			}
		}

		/// <summary>
		/// Tag 11 is the last member; its key is (11 &lt;&lt; 3) | 0, the single byte 0x58, since
		/// keys stay one byte up to tag 15.
		/// </summary>
		[ProtoMember(11, IsRequired=true, Name="transform", DataFormat=DataFormat.TwosComplement)]
		public int transform
		{
			get
			{
				return this._transform;
			}
			set
			{
				this._transform = value;
			}
		}
	}
}
