/*
 * Carries one named group of string pairs as a protobuf-net message: a required type string and a
 * repeated values field whose entries are StringValuePair messages.
 */
namespace privetor
{
	using ProtoBuf;
	using System;
	using System.Collections.Generic;

	[Serializable, ProtoContract(Name="ConstantVO")]
	public class ConstantVO : IExtensible
	{
		private string _type;
		private readonly List<StringValuePair> _values = new List<StringValuePair>();
		private IExtension extensionObject;

		public ConstantVO()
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

		/// <summary>
		/// No setter: the readonly list is never null, reading appends decoded entries to it, and
		/// an empty list writes nothing.
		/// </summary>
		[ProtoMember(2, Name="values", DataFormat=DataFormat.Default)]
		public List<StringValuePair> values
		{
			get
			{
				return this._values;
			}
		}
	}
}
