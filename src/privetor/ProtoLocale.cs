/*
 * Holds one string, trans, as protobuf-net field 2. An empty string is the default and is left off
 * the wire, so a missing field reads back as empty rather than null; unknown fields are kept for
 * rewriting.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = @"ProtoLocale")]
    public class ProtoLocale : IExtensible
    {
        private string _trans = string.Empty;

        [ProtoMember(2, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"trans")
       , DefaultValue(@"")]
        public string trans
        {
            get
            {
                return this._trans;
            }
            set
            {
                this._trans = value;
            }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

    }
}
