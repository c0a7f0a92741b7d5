/*
 * Describes one building level as a protobuf-net message: a required level number with optional
 * time, nested requirements and ruby, while tags not mapped to a member are kept in the extension
 * object so they survive a read and rewrite.
 */
namespace privetor
{
	using System;
	using System.ComponentModel;
	using ProtoBuf;

	[Serializable, ProtoContract(Name="BuildingLevelVO")]
	public class BuildingLevelVO : IExtensible
	{
		private int _level;
		private int _time;
		private ProtoRequirementsVO _requirements;
		private int _ruby;
		private IExtension extensionObject;

		public BuildingLevelVO()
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
		/// Because the default is 0, a zero time is left off the wire and an absent one reads back
		/// as 0; time 30 is written as key byte 0x10 then 0x1E.
		/// </summary>
		[ProtoMember(2, IsRequired=false, Name="time", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
		public int time
		{
			get
			{
				return this._time;
			}
			set
			{
				this._time = value;
			}
		}

		[ProtoMember(3, IsRequired=false, Name="requirements", DataFormat=DataFormat.Default), DefaultValue((string) null)]
		public ProtoRequirementsVO requirements
		{
			get
			{
				return this._requirements;
			}
			set
			{
				this._requirements = value;
			}
		}

		[ProtoMember(4, IsRequired=false, Name="ruby", DataFormat=DataFormat.TwosComplement), DefaultValue(0)]
		public int ruby
		{
			get
			{
				return this._ruby;
			}
			set
			{
				this._ruby = value;
			}
		}
	}
}
