/*
 * Declares protobuf-net login contracts. LoginReq has unsigned ids and an optional mobile_id.
 * Login2Req has signed ids, requires every field and adds client_version. Login2Res returns job
 * and city troop lists. The classes only carry data, and protobuf-net maps them to wire fields
 * through their ProtoMember tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ProtoBuf;
using System.Xml.Serialization;
using comm;
using job;

namespace login
{
	[global::System.Serializable, ProtoContract(Name=@"LoginReq")]
	public class LoginReq : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// A ulong with TwosComplement is a plain varint. For values up to long.MaxValue its bytes
		/// match Login2Req's long fields with the same tags; for example, 5 encodes as the single
		/// byte 0x05 in both.
		/// </summary>
		private ulong _realm_id;
		private ulong _player_id;
		private string _login_token;
		private string _mobile_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"realm_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public ulong realm_id
		{
			get { return _realm_id; }
			set { _realm_id = value; }
		}
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public ulong player_id
		{
			get { return _player_id; }
			set { _player_id = value; }
		}
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"login_token", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string login_token
		{
			get { return _login_token; }
			set { _login_token = value; }
		}
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"mobile_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string mobile_id
		{
			// An absent mobile_id reads as string.Empty, so an empty result does not mean it was
			// sent; check mobile_idSpecified. Assigning null through the setter makes it absent
			// again.
			get { return _mobile_id ?? string.Empty; }
			set { _mobile_id = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable( false )]
		public bool mobile_idSpecified
		{
			get { return (_mobile_id != null); }
			// Setting true while absent stores string.Empty, so an empty string is then written.
			// Setting false drops the field, and repeating the current state does nothing.
			set { if (value == (_mobile_id == null)) _mobile_id = value ? mobile_id : null; }
		}
		private bool ShouldSerializemobile_id() { return mobile_idSpecified; }
		private void Resetmobile_id() { mobile_idSpecified = false; }

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

  [global::System.Serializable, ProtoContract(Name = @"Login2Req")]
  public class Login2Req : IExtensible
  {
    [ProtoMember(1, IsRequired = true, Name = @"realm_id", DataFormat = DataFormat.TwosComplement)]
    public long realm_id { get; set; }

    [ProtoMember(2, IsRequired = true, Name = @"player_id", DataFormat = DataFormat.TwosComplement)]
    public long player_id { get; set; }

    [ProtoMember(3, IsRequired = true, Name = @"login_token", DataFormat = DataFormat.Default)]
    public string login_token { get; set; }

    /// <summary>
    /// Tags 1 to 4 mirror LoginReq, but here mobile_id is required and has no Specified companion.
    /// Tag 5 adds client_version.
    /// </summary>
    [ProtoMember(4, IsRequired = true, Name = @"mobile_id", DataFormat = DataFormat.Default)]
    public string mobile_id { get; set; }

    [ProtoMember(5, IsRequired = true, Name = @"client_version", DataFormat = DataFormat.Default)]
    public string client_version { get; set; }

    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, ProtoContract(Name = @"Login2Res")]
  public class Login2Res : IExtensible
  {
    /// <summary>
    /// Both lists are readonly and filled in place during deserialization, so they are empty rather
    /// than null when the message has no entries.
    /// </summary>
    private readonly List<Job> _jobs = new List<Job>();
    [ProtoMember(1, Name = @"jobs", DataFormat = DataFormat.Default)]
    public List<Job> jobs
    {
      get { return _jobs; }
    }

    private readonly List<TroopQty> _city_troops = new List<TroopQty>();
    [ProtoMember(2, Name = @"city_troops", DataFormat = DataFormat.Default)]
    public List<TroopQty> city_troops
    {
      get { return _city_troops; }
    }

    private IExtension extensionObject;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
