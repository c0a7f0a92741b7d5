/*
 * Gathers dragon training settings as a protobuf-net message: a repeated list of
 * DragonTrainConsumeVO entries under tag 1 plus five required scalar fields covering a cave-5
 * unlock resource type and number, a times count and cave-2 and cave-3 unlock levels. Unknown tags
 * are kept in the extension object for round-tripping.
 */
namespace privetor
{
	using ProtoBuf;
	using System;
	using System.Collections.Generic;

	[Serializable, ProtoContract(Name="DragonTrainVO")]
	public class DragonTrainVO : IExtensible
	{
		private string _unlock_cave5_resource_type;
		private int _unlock_cave5_resource_number;
		private int _dragon_train_times;
		private int _unlock_cave2_level;
		private int _unlock_cave3_level;
		/// <summary>
		/// Readonly and exposed without a setter, so it is never null; a read appends entries here,
		/// and reading into an already filled object adds to what is present rather than replacing
		/// it.
		/// </summary>
		private readonly List<DragonTrainConsumeVO> _dragon_train_consume = new List<DragonTrainConsumeVO>();
		private IExtension extensionObject;

		public DragonTrainVO()
		{
		}

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}

		/// <summary>
		/// Declared first with tag 1 though its field is listed after the scalars; only the tag
		/// number fixes its identity on the wire.
		/// </summary>
		[ProtoMember(1, Name="dragon_train_consume", DataFormat=DataFormat.Default)]
		public List<DragonTrainConsumeVO> dragon_train_consume
		{
			get
			{
				return this._dragon_train_consume;
			}
		}

		[ProtoMember(2, IsRequired=true, Name="unlock_cave5_resource_type", DataFormat=DataFormat.Default)]
		public string unlock_cave5_resource_type
		{
			get
			{
				return this._unlock_cave5_resource_type;
			}
			set
			{
				this._unlock_cave5_resource_type = value;
			}
		}

		[ProtoMember(3, IsRequired=true, Name="unlock_cave5_resource_number", DataFormat=DataFormat.TwosComplement)]
		public int unlock_cave5_resource_number
		{
			get
			{
				return this._unlock_cave5_resource_number;
			}
			set
			{
				this._unlock_cave5_resource_number = value;
			}
		}

		[ProtoMember(4, IsRequired=true, Name="dragon_train_times", DataFormat=DataFormat.TwosComplement)]
		public int dragon_train_times
		{
			get
			{
				return this._dragon_train_times;
			}
			set
			{
				this._dragon_train_times = value;
			}
		}

		[ProtoMember(5, IsRequired=true, Name="unlock_cave2_level", DataFormat=DataFormat.TwosComplement)]
		public int unlock_cave2_level
		{
			get
			{
				return this._unlock_cave2_level;
			}
			set
			{
				this._unlock_cave2_level = value;
			}
		}

		[ProtoMember(6, IsRequired=true, Name="unlock_cave3_level", DataFormat=DataFormat.TwosComplement)]
		public int unlock_cave3_level
		{
			get
			{
				return this._unlock_cave3_level;
			}
			set
			{
				this._unlock_cave3_level = value;
			}
		}
	}
}
