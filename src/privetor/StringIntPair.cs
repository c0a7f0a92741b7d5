/*
 * Holds a required string key and a required varint int value as tags 1 and 2 of "StringIntPair".
 */
using System;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "StringIntPair")]
    public class StringIntPair : IExtensible
    {
        private string _key;
        private int _value;

        [ProtoMember(1, IsRequired = true, Name = "key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Because the member is required, a pair whose value is 0 still writes tag 2, and a
        /// negative value takes a ten-byte varint.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int value
        {
            get { return _value; }
            set { _value = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
