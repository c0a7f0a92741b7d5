/*
 * Describes one training entry as a protobuf-net message: a level, then for a normal and an
 * advance option a consume type string, a consume number and an exp amount, and finally a
 * duration, all eight fields required. Unmapped tags are preserved through the extension object.
 */
namespace privetor
{
	using ProtoBuf;
	using System;

	[Serializable, ProtoContract(Name="DragonTrainConsumeVO")]
	public class DragonTrainConsumeVO : IExtensible
	{
		private int _level;
		private string _normal_consume_type;
		private int _normal_consume_number;
		private int _normal_exp;
		private string _advance_consume_type;
		private int _advance_consume_number;
		private int _advance_exp;
		private int _duration;
		/// <summary>
		/// Stays null until GetExtensionObject is called with createIfMissing true, which happens
		/// when a read meets a tag this class does not map.
		/// </summary>
		private IExtension extensionObject;

		public DragonTrainConsumeVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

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
		/// Strings use DataFormat.Default and are written as a length-prefixed UTF-8 field: key
		/// 0x12, then the byte count, then the bytes.
		/// </summary>
		[ProtoMember(2, IsRequired=true, Name="normal_consume_type", DataFormat=DataFormat.Default)]
		public string normal_consume_type
		{
			get
			{
				return this._normal_consume_type;
			}
			set
			{
				this._normal_consume_type = value;
			}
		}

		[ProtoMember(3, IsRequired=true, Name="normal_consume_number", DataFormat=DataFormat.TwosComplement)]
		public int normal_consume_number
		{
			get
			{
				return this._normal_consume_number;
			}
			set
			{
				this._normal_consume_number = value;
			}
		}

		[ProtoMember(4, IsRequired=true, Name="normal_exp", DataFormat=DataFormat.TwosComplement)]
		public int normal_exp
		{
			get
			{
				return this._normal_exp;
			}
			set
			{
				this._normal_exp = value;
			}
		}

		/// <summary>
		/// Tag 5 carries the second consume type; its key byte (5 &lt;&lt; 3) | 2 gives 0x2A.
		/// </summary>
		[ProtoMember(5, IsRequired=true, Name="advance_consume_type", DataFormat=DataFormat.Default)]
		public string advance_consume_type
		{
			get
			{
				return this._advance_consume_type;
			}
			set
			{
				this._advance_consume_type = value;
			}
		}

		[ProtoMember(6, IsRequired=true, Name="advance_consume_number", DataFormat=DataFormat.TwosComplement)]
		public int advance_consume_number
		{
			get
			{
				return this._advance_consume_number;
			}
			set
			{
				this._advance_consume_number = value;
			}
		}

		[ProtoMember(7, IsRequired=true, Name="advance_exp", DataFormat=DataFormat.TwosComplement)]
		public int advance_exp
		{
			get
			{
				return this._advance_exp;
			}
			set
			{
				this._advance_exp = value;
			}
		}

		/// <summary>
		/// Being required, a duration of 0 is still written, as key 0x40 followed by 0x00.
		/// </summary>
		[ProtoMember(8, IsRequired=true, Name="duration", DataFormat=DataFormat.TwosComplement)]
		public int duration
		{
			get
			{
				return this._duration;
			}
			set
			{
				this._duration = value;
			}
		}
	}
}
