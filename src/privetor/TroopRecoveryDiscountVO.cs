/*
 * Holds three required members, start and end as varint ints plus a double discount, on tags 1 to
 * 3 of "TroopRecoveryDiscountVO".
 */
using System;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "TroopRecoveryDiscountVO")]
    public class TroopRecoveryDiscountVO : IExtensible
    {
        private int _start;
        private int _end;
        private double _discount;

        [ProtoMember(1, IsRequired = true, Name = "start", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int start
        {
            get { return _start; }
            set { _start = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = "end", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int end
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// This member is marked required, so discount is written even when it is 0.0. start and
        /// end are likewise always emitted, including zeros.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = "discount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double discount
        {
            get { return _discount; }
            set { _discount = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
