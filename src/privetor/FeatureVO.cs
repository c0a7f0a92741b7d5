/*
 * Carries one feature record, an integer id and an on/off flag, as a protobuf-net contract. Both
 * members are required, so they are written even when they hold 0 or false. Unknown fields met on
 * read are kept in the extension object and written back out.
 */
using System;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = @"FeatureVO")]
    public class FeatureVO : IExtensible
    {
        private int _feature_id;

        [ProtoMember(1, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"feature_id")]
        public int feature_id
        {
            get
            {
                return this._feature_id;
            }
            set
            {
                this._feature_id = value;
            }
        }

        private bool _enable;

        [ProtoMember(2, IsRequired = true, DataFormat = DataFormat.Default, Name = @"enable")]
        public bool enable
        {
            get
            {
                return this._enable;
            }
            set
            {
                this._enable = value;
            }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

    }
}
