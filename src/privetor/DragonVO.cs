/*
 * Pairs a required type string with a repeated level_value list of DragonLevelValueVO stat
 * entries, serialized by protobuf-net.
 */
namespace privetor
{
	using ProtoBuf;
	using System;
	using System.Collections.Generic;

	[Serializable, ProtoContract(Name="DragonVO")]
	public class DragonVO : IExtensible
	{
		private string _type;
		/// <summary>
		/// Never null and never replaced; deserializing appends each level entry in the order it
		/// appears in the stream.
		/// </summary>
		private readonly List<DragonLevelValueVO> _level_value = new List<DragonLevelValueVO>();
		private IExtension extensionObject;

		public DragonVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[ProtoMember(1, IsRequired=true, Name="type", DataFormat=DataFormat.Default)]
		public string type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}

		[ProtoMember(2, Name="level_value", DataFormat=DataFormat.Default)]
		public List<DragonLevelValueVO> level_value
		{
			get
			{
				return this._level_value;
			}
		}
	}
}
