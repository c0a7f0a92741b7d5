/*
 * Holds one value entry used in DragonSkillVO.dragon as a protobuf-net message of five required
 * fields: a double value followed by the integers item_num, base_value, add_might and exp.
 */
namespace privetor
{
	using ProtoBuf;
	using System;

	[Serializable, ProtoContract(Name="ValueVO")]
	public class ValueVO : IExtensible
	{
		private double _value;
		private int _item_num;
		private int _base_value;
		private int _add_might;
		private int _exp;
		/// <summary>
		/// Created only on demand by Extensible.GetExtensionObject, and holds fields with tags
		/// other than 1 to 5 so they are written back unchanged.
		/// </summary>
		private IExtension extensionObject;

		public ValueVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[ProtoMember(1, IsRequired=true, Name="value", DataFormat=DataFormat.TwosComplement)]
		public double value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		/// <summary>
		/// Being required, item_num is emitted on every write, even when it is 0.
		/// </summary>
		[ProtoMember(2, IsRequired=true, Name="item_num", DataFormat=DataFormat.TwosComplement)]
		public int item_num
		{
			get
			{
				return this._item_num;
			}
			set
			{
				this._item_num = value;
			}
		}

		[ProtoMember(3, IsRequired=true, Name="base_value", DataFormat=DataFormat.TwosComplement)]
		public int base_value
		{
			get
			{
				return this._base_value;
			}
			set
			{
				this._base_value = value;
			}
		}

		[ProtoMember(4, IsRequired=true, Name="add_might", DataFormat=DataFormat.TwosComplement)]
		public int add_might
		{
			get
			{
				return this._add_might;
			}
			set
			{
				this._add_might = value;
			}
		}

		/// <summary>
		/// Required, so exp 0 is still written: key 0x28 then 0x00.
		/// </summary>
		[ProtoMember(5, IsRequired=true, Name="exp", DataFormat=DataFormat.TwosComplement)]
		public int exp
		{
			get
			{
				return this._exp;
			}
			set
			{
				this._exp = value;
			}
		}
	}
}
