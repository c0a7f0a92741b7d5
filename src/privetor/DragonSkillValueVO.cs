/*
 * Nests repeated messages two deep: a list of DragonSkillVO entries, each of which holds its own
 * list of ValueVO. The getter-only list is never null and is filled by appending during a read.
 */
namespace privetor
{
	using ProtoBuf;
	using System;
	using System.Collections.Generic;

	[Serializable, ProtoContract(Name="DragonSkillValueVO")]
	public class DragonSkillValueVO : IExtensible
	{
		private readonly List<DragonSkillVO> _dragon_skill_values = new List<DragonSkillVO>();
		private IExtension extensionObject;

		public DragonSkillValueVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		[ProtoMember(1, Name="dragon_skill_values", DataFormat=DataFormat.Default)]
		public List<DragonSkillVO> dragon_skill_values
		{
			get
			{
				return this._dragon_skill_values;
			}
		}
	}
}
