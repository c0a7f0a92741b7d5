/*
 * Holds one mine record for protobuf-net: four required members and one optional string, each on
 * the fixed wire tag in its ProtoMember attribute, with all reads and writes going through the
 * properties. A private extension slot keeps any incoming fields whose tags the class does not
 * declare.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "MineVO")]
    public class MineVO : IExtensible
    {
        private int _pack;
        private int _daily;
        private bool _free;
        /// <summary>
        /// Starting at string.Empty matches the DefaultValue("") on tag 5, so a new instance that
        /// never sets this member writes no tag 5.
        /// </summary>
        private string _itunes_productid = string.Empty;
        private bool _cross_realm;

        [ProtoMember(1, IsRequired = true, Name = "pack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int pack
        {
            get { return _pack; }
            set { _pack = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = "daily", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int daily
        {
            get { return _daily; }
            set { _daily = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = "free", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool free
        {
            get { return _free; }
            set { _free = value; }
        }

        /// <summary>
        /// The wire tag, not the order of declaration, fixes the layout: cross_realm is tag 4 even
        /// though its field is declared after the tag 5 string.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = "cross_realm", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool cross_realm
        {
            get { return _cross_realm; }
            set { _cross_realm = value; }
        }

        [DefaultValue("")]
        [ProtoMember(5, IsRequired = false, Name = "itunes_productid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string itunes_productid
        {
            get { return _itunes_productid; }
            set { _itunes_productid = value; }
        }

        #region IExtensible
        /// <summary>
        /// Keeps fields read from a stream whose tags no member declares, so they survive a
        /// read-then-write round trip. GetExtensionObject creates it only when createIfMissing is
        /// true.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
