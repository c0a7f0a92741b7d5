/*
 * Holds an index of string keys, each with an offset and a length, as protobuf-net records in
 * field 2 of the root. The values are only stored: nothing here reads anything at an offset, or
 * checks that entries are sorted, unique or non-overlapping. Unknown fields are kept for each
 * record so they survive round-tripping.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = @"ProtoLocaleIndex")]
    public class ProtoLocaleIndex : IExtensible
    {
        /// <summary>
        /// Field 2, with field 1 unused. List order on the wire is insertion order and is kept on
        /// read, and decoding into a non-empty instance appends to it.
        /// </summary>
        private readonly List<LocaleHeadItem> _items = new List<LocaleHeadItem>();

        [ProtoMember(2, DataFormat = DataFormat.Default, Name = @"items")]
        public List<LocaleHeadItem> items
        {
            get
            {
                return this._items;
            }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [Serializable, ProtoContract(Name = @"LocaleHeadItem")]
        public class LocaleHeadItem : IExtensible
        {
            private string _key;

            [ProtoMember(1, IsRequired = true, DataFormat = DataFormat.Default, Name = @"key")]
            public string key
            {
                get
                {
                    return this._key;
                }
                set
                {
                    this._key = value;
                }
            }

            private int _offset;

            /// <summary>
            /// offset and len are required ints, written as varints even when 0. Negative values
            /// take ten bytes each and are not rejected.
            /// </summary>
            [ProtoMember(2, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"offset")]
            public int offset
            {
                get
                {
                    return this._offset;
                }
                set
                {
                    this._offset = value;
                }
            }

            private int _len;

            [ProtoMember(3, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"len")]
            public int len
            {
                get
                {
                    return this._len;
                }
                set
                {
                    this._len = value;
                }
            }

            private IExtension extensionObject;
            /// <summary>
            /// Per-entry store for unknown fields, separate from the root's.
            /// </summary>
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

    }
}
