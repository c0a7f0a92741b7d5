/*
 * Holds a two-member protobuf message: an int on tag 1 and a float on tag 2, both required.
 */
using System;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "PVVO")]
    public class PVVO : IExtensible
    {
        private int _a;
        private float _p;

        [ProtoMember(1, IsRequired = true, Name = "a", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int a
        {
            get { return _a; }
            set { _a = value; }
        }

        /// <summary>
        /// FixedSize writes p as four bytes after its tag whatever its value, while a on tag 1 is a
        /// varint.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "p", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float p
        {
            get { return _p; }
            set { _p = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
