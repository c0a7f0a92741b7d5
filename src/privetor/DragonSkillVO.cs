/*
 * Wraps a repeated dragon field of ValueVO messages under tag 1; the readonly list is never null,
 * and deserializing appends each decoded entry to it in stream order.
 */
namespace privetor
{
	using ProtoBuf;
	using System;
	using System.Collections.Generic;

	[Serializable, ProtoContract(Name="DragonSkillVO")]
	public class DragonSkillVO : IExtensible
	{
		private readonly List<ValueVO> _dragon = new List<ValueVO>();
		private IExtension extensionObject;

		public DragonSkillVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[ProtoMember(1, Name="dragon", DataFormat=DataFormat.Default)]
		public List<ValueVO> dragon
		{
			get
			{
				return this._dragon;
			}
		}
	}
}
