/*
 * Pairs a repeated list of TroopRecoveryDiscountVO entries with a required double recovery_rate,
 * as tags 1 and 2 of "TroopRecoveryVO".
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "TroopRecoveryVO")]
    public class TroopRecoveryVO : IExtensible
    {
        private readonly List<TroopRecoveryDiscountVO> _discount = new List<TroopRecoveryDiscountVO>();
        private double _recovery_rate;
        /// <summary>
        /// The list is filled in place during deserialization, one entry for each tag 1 element,
        /// and it keeps the order the entries were read in.
        /// </summary>
        [ProtoMember(1, Name = "discount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<TroopRecoveryDiscountVO> discount
        {
            get { return _discount; }
        }

        /// <summary>
        /// Because this member is required, recovery_rate is written even when it is 0.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "recovery_rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double recovery_rate
        {
            get { return _recovery_rate; }
            set { _recovery_rate = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
