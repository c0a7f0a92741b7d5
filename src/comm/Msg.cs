/*
 * Carries a text message with a required type, an optional comm.MsgCode with presence tracking,
 * and a list of comm.I18nArg values.
 */
namespace comm
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Msg")]
	public class Msg : global::ProtoBuf.IExtensible
	{
		private comm.MsgType _msg_type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"msg_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public comm.MsgType msg_type
		{
			get { return _msg_type; }
			set { _msg_type = value; }
		}
		private string _msg;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string msg
		{
			get { return _msg; }
			set { _msg = value; }
		}
		/// <summary>
		/// The nullable backing field records whether a code was set. The getter returns
		/// INVALID_LOGIN when it is unset, so a stored INVALID_LOGIN and a missing code read the
		/// same through msg_code, and only msg_codeSpecified tells them apart.
		/// </summary>
		private comm.MsgCode? _msg_code = null;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"msg_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public comm.MsgCode msg_code
		{
			get { return _msg_code ?? comm.MsgCode.INVALID_LOGIN; }
			set { _msg_code = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool msg_codeSpecified
		{
			get { return _msg_code != null; }
			set
			{
				// Acts only when the requested state differs from the current one. Setting true on
				// an unset code stores INVALID_LOGIN through the getter, and setting false clears
				// the code to null.
				if (value == (_msg_code == null))
					_msg_code = value ? this.msg_code : (comm.MsgCode?)null;
			}
		}
		/// <summary>
		/// These methods follow the ShouldSerialize and Reset naming pattern that protobuf-net and
		/// System.ComponentModel recognise, so field 3 is written only when a code is present.
		/// </summary>
		private bool ShouldSerializemsg_code() { return msg_codeSpecified; }
		private void Resetmsg_code() { msg_codeSpecified = false; }

		private readonly global::System.Collections.Generic.List<comm.I18nArg> _i18n_args = new global::System.Collections.Generic.List<comm.I18nArg>();
		[global::ProtoBuf.ProtoMember(4, Name=@"i18n_args", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<comm.I18nArg> i18n_args
		{
			get { return _i18n_args; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
		private global::ProtoBuf.IExtension extensionObject;
	}
}
