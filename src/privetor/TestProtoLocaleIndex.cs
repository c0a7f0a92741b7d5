/*
 * Defines a second locale index in which each key carries a list of per-locale offset and length
 * pairs instead of a single pair. Its nested LocaleHeadItem shares its contract name with the one
 * in ProtoLocaleIndex but is a separate type. There, field 2 is a list of records rather than an
 * int, so data written by one does not match the other's layout wherever field 2 is present. The
 * root still uses field 2 for items, and every level keeps unknown fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = @"TestProtoLocaleIndex")]
    public class TestProtoLocaleIndex : IExtensible
    {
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

        /// <summary>
        /// Nested in TestProtoLocaleIndex, so it does not clash in C# with
        /// ProtoLocaleIndex.LocaleHeadItem, even though the contract Name is the same.
        /// </summary>
        [Serializable, ProtoContract(Name = @"LocaleHeadItem")]
        public class LocaleHeadItem : IExtensible
        {
            /// <summary>
            /// Tagged 2 and declared before key (tag 1). An entry with no locales writes nothing
            /// here and reads back with an empty, non-null list.
            /// </summary>
            private readonly List<LocalesMapping> _locales_data = new List<LocalesMapping>();

            [ProtoMember(2, DataFormat = DataFormat.Default, Name = @"locales_data")]
            public List<LocalesMapping> locales_data
            {
                get
                {
                    return this._locales_data;
                }
            }

            private string _key;

            /// <summary>
            /// Required key, written even when empty. Duplicate keys across entries are not
            /// detected here.
            /// </summary>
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

            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

            /// <summary>
            /// One locale's span for the enclosing key. All three members are required and always
            /// written, so an empty locale with zero offset and len still costs six bytes: three
            /// one-byte keys, a zero length and two one-byte varints.
            /// </summary>
            [Serializable, ProtoContract(Name = @"LocalesMapping")]
            public class LocalesMapping : IExtensible
            {
                private string _locale;

                [ProtoMember(1, IsRequired = true, DataFormat = DataFormat.Default, Name = @"locale")]
                public string locale
                {
                    get
                    {
                        return this._locale;
                    }
                    set
                    {
                        this._locale = value;
                    }
                }

                private int _offset;

                /// <summary>
                /// Required varint. For example, offset 200 takes two bytes of value, while len 10
                /// takes one; negatives take ten bytes and are not rejected.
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
                /// Unknown fields are kept for each mapping, so they survive a read-then-write
                /// cycle at this depth too.
                /// </summary>
                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                {
                    return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
                }

            }

        }

    }
}
