/*
 * Describes a catalogue of items for protobuf-net. The root holds a repeated list of item entries
 * and a repeated list of named orderings, and each entry nests optional sub-messages for contained
 * items, extended arguments and groups. Nothing here does work beyond storage: reading and writing
 * are driven entirely by the ProtoContract and ProtoMember attributes, whose field numbers fix the
 * wire layout. Lists are exposed get-only and created up front, so a reader fills them in place
 * and callers never see them null. Every type keeps unrecognised fields in its own extension
 * object, so they survive a read-then-write cycle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    /// <summary>
    /// Root message. Both members are repeated fields, so an empty manifest with no unknown fields
    /// serialises to zero bytes and reads back with two empty lists.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ProtoItemsManifest")]
    public class ProtoItemsManifest : IExtensible
    {
        /// <summary>
        /// Readonly and initialised here because the property has no setter. protobuf-net adds each
        /// decoded element to this existing list, so reading into an instance that already holds
        /// entries appends to them rather than replacing them.
        /// </summary>
        private readonly List<ItemManifestVO> _store = new List<ItemManifestVO>();

        /// <summary>
        /// Field 1, repeated. Each entry is written as its own length-delimited record in list
        /// order, and that order is kept on read.
        /// </summary>
        [ProtoMember(1, DataFormat = DataFormat.Default, Name = @"store")]
        public List<ItemManifestVO> store
        {
            get
            {
                return this._store;
            }
        }

        /// <summary>
        /// Held apart from store, with no link between the two lists in code; any matching between
        /// them is left to callers.
        /// </summary>
        private readonly List<ItemOrderPair> _sorted_items = new List<ItemOrderPair>();

        /// <summary>
        /// Field 2, repeated ItemOrderPair records, with the same append-on-read behaviour as
        /// store.
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.Default, Name = @"sorted_items")]
        public List<ItemOrderPair> sorted_items
        {
            get
            {
                return this._sorted_items;
            }
        }

        /// <summary>
        /// Created by Extensible.GetExtensionObject only when asked with createIfMissing true, as
        /// happens when a field number this type does not declare is read. It stays null for data
        /// that uses only known fields.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so the hook is reachable only through IExtensible and
        /// stays off the class's public members. With createIfMissing false it can return null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// One item entry. Fields 1 to 11 are required and always written; fields 12 to 16 are
        /// optional or repeated and are omitted when at their defaults or empty. A bare entry
        /// therefore still carries all eleven required fields.
        /// </summary>
        [Serializable, ProtoContract(Name = @"ItemManifestVO")]
        public class ItemManifestVO : IExtensible
        {
            /// <summary>
            /// Declared first but tagged 13. Wire layout and meaning come from the ProtoMember
            /// number, not from where the member sits in the class, so moving it leaves the format
            /// unchanged, while renumbering it would not.
            /// </summary>
            private readonly List<ContainedItemPair> _contained_items = new List<ContainedItemPair>();

            [ProtoMember(13, DataFormat = DataFormat.Default, Name = @"contained_items")]
            public List<ContainedItemPair> contained_items
            {
                get
                {
                    return this._contained_items;
                }
            }

            private string _name;

            /// <summary>
            /// Required, so written on every serialise, even when empty. Fields 1 to 3 are all
            /// strings in protobuf's length-prefixed UTF-8 form.
            /// </summary>
            [ProtoMember(1, IsRequired = true, DataFormat = DataFormat.Default, Name = @"name")]
            public string name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            private string _icon;

            [ProtoMember(2, IsRequired = true, DataFormat = DataFormat.Default, Name = @"icon")]
            public string icon
            {
                get
                {
                    return this._icon;
                }
                set
                {
                    this._icon = value;
                }
            }

            private string _type;

            [ProtoMember(3, IsRequired = true, DataFormat = DataFormat.Default, Name = @"type")]
            public string type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }

            private int _price;

            /// <summary>
            /// TwosComplement means a plain varint. 100 takes one byte and 300 takes two, while any
            /// negative value, such as -1, is sign-extended to 64 bits and takes ten.
            /// </summary>
            [ProtoMember(4, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"price")]
            public int price
            {
                get
                {
                    return this._price;
                }
                set
                {
                    this._price = value;
                }
            }

            private int _sale_price;

            /// <summary>
            /// Same encoding as price. The two values are independent, and nothing here requires
            /// sale_price to be below price.
            /// </summary>
            [ProtoMember(5, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"sale_price")]
            public int sale_price
            {
                get
                {
                    return this._sale_price;
                }
                set
                {
                    this._sale_price = value;
                }
            }

            private int _player_level;

            /// <summary>
            /// Required int in the same varint form. A value of 0 is still written, because
            /// IsRequired overrides the usual skipping of defaults.
            /// </summary>
            [ProtoMember(6, IsRequired = true, DataFormat = DataFormat.TwosComplement, Name = @"player_level")]
            public int player_level
            {
                get
                {
                    return this._player_level;
                }
                set
                {
                    this._player_level = value;
                }
            }

            private bool _on_sale;

            /// <summary>
            /// Fields 7 to 11 are required bools. Each is written as a one-byte key plus a one-byte
            /// varint of 0 or 1, even when false.
            /// </summary>
            [ProtoMember(7, IsRequired = true, DataFormat = DataFormat.Default, Name = @"on_sale")]
            public bool on_sale
            {
                get
                {
                    return this._on_sale;
                }
                set
                {
                    this._on_sale = value;
                }
            }

            private bool _buyable;

            [ProtoMember(8, IsRequired = true, DataFormat = DataFormat.Default, Name = @"buyable")]
            public bool buyable
            {
                get
                {
                    return this._buyable;
                }
                set
                {
                    this._buyable = value;
                }
            }

            private bool _usable;

            [ProtoMember(9, IsRequired = true, DataFormat = DataFormat.Default, Name = @"usable")]
            public bool usable
            {
                get
                {
                    return this._usable;
                }
                set
                {
                    this._usable = value;
                }
            }

            private bool _visible;

            [ProtoMember(10, IsRequired = true, DataFormat = DataFormat.Default, Name = @"visible")]
            public bool visible
            {
                get
                {
                    return this._visible;
                }
                set
                {
                    this._visible = value;
                }
            }

            private bool _unique;

            [ProtoMember(11, IsRequired = true, DataFormat = DataFormat.Default, Name = @"unique")]
            public bool unique
            {
                get
                {
                    return this._unique;
                }
                set
                {
                    this._unique = value;
                }
            }

            /// <summary>
            /// The initialiser matches DefaultValue(false) below. An absent field is never assigned
            /// on read, so the member keeps this initial value; if the two disagreed, a value
            /// dropped on write as the default would read back as something else.
            /// </summary>
            private bool _no_multiple_buy_and_use = false;

            /// <summary>
            /// Optional: false is not written at all, and true costs two bytes.
            /// </summary>
            [ProtoMember(12, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"no_multiple_buy_and_use")
           , DefaultValue(false)]
            public bool no_multiple_buy_and_use
            {
                get
                {
                    return this._no_multiple_buy_and_use;
                }
                set
                {
                    this._no_multiple_buy_and_use = value;
                }
            }

            /// <summary>
            /// Null means no requirements message. Null is the default, so it is left off the wire,
            /// and when the field is absent the member stays null, so readers must check it before
            /// use.
            /// </summary>
            private ProtoRequirementsVO _requirements = null;

            [ProtoMember(14, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"requirements")
           , DefaultValue(null)]
            public ProtoRequirementsVO requirements
            {
                get
                {
                    return this._requirements;
                }
                set
                {
                    this._requirements = value;
                }
            }

            private ExtendedArgsPair _ext_args = null;

            /// <summary>
            /// Same null-as-absent rule as requirements. A null ext_args writes nothing, but an
            /// ExtendedArgsPair whose members are all defaults still writes an empty nested record,
            /// which reads back as a non-null object.
            /// </summary>
            [ProtoMember(15, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"ext_args")
           , DefaultValue(null)]
            public ExtendedArgsPair ext_args
            {
                get
                {
                    return this._ext_args;
                }
                set
                {
                    this._ext_args = value;
                }
            }

            private readonly List<StringIntPair> _contained_eqs = new List<StringIntPair>();

            /// <summary>
            /// Repeated field 16. Like the other get-only lists, it is never null and is appended
            /// to on read.
            /// </summary>
            [ProtoMember(16, DataFormat = DataFormat.Default, Name = @"contained_eqs")]
            public List<StringIntPair> contained_eqs
            {
                get
                {
                    return this._contained_eqs;
                }
            }

            /// <summary>
            /// A per-entry store of unknown fields, separate from the root's, so unknown data
            /// nested inside one item stays attached to that item.
            /// </summary>
            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

        /// <summary>
        /// Names one ordering: order_type is the required key in field 1, and order_list holds the
        /// strings it lists, kept in insertion order on the wire.
        /// </summary>
        [Serializable, ProtoContract(Name = @"ItemOrderPair")]
        public class ItemOrderPair : IExtensible
        {
            /// <summary>
            /// Tagged 2 though declared before order_type; as with contained_items, the field
            /// number alone fixes the layout.
            /// </summary>
            private readonly List<string> _order_list = new List<string>();

            /// <summary>
            /// Each string is written as its own field-2 record. An empty list writes nothing,
            /// while an empty string element is still written as a zero-length entry and reads back
            /// as "".
            /// </summary>
            [ProtoMember(2, DataFormat = DataFormat.Default, Name = @"order_list")]
            public List<string> order_list
            {
                get
                {
                    return this._order_list;
                }
            }

            private string _order_type;

            /// <summary>
            /// Required, so always written. Two pairs with the same order_type are both kept, since
            /// nothing here enforces unique keys.
            /// </summary>
            [ProtoMember(1, IsRequired = true, DataFormat = DataFormat.Default, Name = @"order_type")]
            public string order_type
            {
                get
                {
                    return this._order_type;
                }
                set
                {
                    this._order_type = value;
                }
            }

            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

        /// <summary>
        /// Pairs an item name with a count. Both members are optional, so a pair holding "" and 0
        /// has an empty body on the wire and reads back identical.
        /// </summary>
        [Serializable, ProtoContract(Name = @"ContainedItemPair")]
        public class ContainedItemPair : IExtensible
        {
            /// <summary>
            /// Starts as empty, not null, to match DefaultValue(""), so a pair read without field 1
            /// yields "".
            /// </summary>
            private string _item_name = string.Empty;

            [ProtoMember(1, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"item_name")
           , DefaultValue(@"")]
            public string item_name
            {
                get
                {
                    return this._item_name;
                }
                set
                {
                    this._item_name = value;
                }
            }

            private int _quantity;

            /// <summary>
            /// The default 0 is skipped on write. The member relies on the implicit zero of
            /// _quantity, rather than an explicit initialiser, to match that default.
            /// </summary>
            [ProtoMember(2, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"quantity")
           , DefaultValue(default(int))]
            public int quantity
            {
                get
                {
                    return this._quantity;
                }
                set
                {
                    this._quantity = value;
                }
            }

            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

        /// <summary>
        /// Optional bag of extra item arguments. Every scalar member defaults to "" or 0 and is
        /// skipped when it holds that value, and four members are repeated lists, so a reader
        /// cannot tell a member set to its default from one never set.
        /// </summary>
        [Serializable, ProtoContract(Name = @"ExtendedArgsPair")]
        public class ExtendedArgsPair : IExtensible
        {
            /// <summary>
            /// String members here all start as string.Empty to agree with their DefaultValue(""),
            /// so a member left unset and a field absent from the data both read as "".
            /// </summary>
            private string _dragon_type = string.Empty;

            [ProtoMember(1, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"dragon_type")
           , DefaultValue(@"")]
            public string dragon_type
            {
                get
                {
                    return this._dragon_type;
                }
                set
                {
                    this._dragon_type = value;
                }
            }

            private string _type = string.Empty;

            [ProtoMember(2, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"type")
           , DefaultValue(@"")]
            public string type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }

            private string _target = string.Empty;

            [ProtoMember(3, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"target")
           , DefaultValue(@"")]
            public string target
            {
                get
                {
                    return this._target;
                }
                set
                {
                    this._target = value;
                }
            }

            private string _skin_type = string.Empty;

            [ProtoMember(4, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"skin_type")
           , DefaultValue(@"")]
            public string skin_type
            {
                get
                {
                    return this._skin_type;
                }
                set
                {
                    this._skin_type = value;
                }
            }

            private int _duration = default(int);

            /// <summary>
            /// Optional varint with the default 0 omitted. For example, 30 is written as a one-byte
            /// key and a one-byte value.
            /// </summary>
            [ProtoMember(5, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"duration")
           , DefaultValue(default(int))]
            public int duration
            {
                get
                {
                    return this._duration;
                }
                set
                {
                    this._duration = value;
                }
            }

            private float _value = default(float);

            /// <summary>
            /// FixedSize stores the float as four little-endian bytes, so any non-zero value costs
            /// five bytes with its key, whatever its size. 0 is omitted as the default.
            /// </summary>
            [ProtoMember(6, IsRequired    = false, DataFormat = DataFormat.FixedSize, Name = @"value")
           , DefaultValue(default(float))]
            public float value
            {
                get
                {
                    return this._value;
                }
                set
                {
                    this._value = value;
                }
            }

            private string _value_type = string.Empty;

            [ProtoMember(7, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"value_type")
           , DefaultValue(@"")]
            public string value_type
            {
                get
                {
                    return this._value_type;
                }
                set
                {
                    this._value_type = value;
                }
            }

            private string _new_item = string.Empty;

            [ProtoMember(8, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"new_item")
           , DefaultValue(@"")]
            public string new_item
            {
                get
                {
                    return this._new_item;
                }
                set
                {
                    this._new_item = value;
                }
            }

            private int _floor = default(int);

            /// <summary>
            /// Independent of ceil: nothing here checks that floor is at most ceil. Both default to
            /// 0 and are omitted at that value.
            /// </summary>
            [ProtoMember(9, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"floor")
           , DefaultValue(default(int))]
            public int floor
            {
                get
                {
                    return this._floor;
                }
                set
                {
                    this._floor = value;
                }
            }

            private int _ceil = default(int);

            /// <summary>
            /// Same optional varint rules as floor.
            /// </summary>
            [ProtoMember(10, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"ceil")
           , DefaultValue(default(int))]
            public int ceil
            {
                get
                {
                    return this._ceil;
                }
                set
                {
                    this._ceil = value;
                }
            }

            private int _level = default(int);

            [ProtoMember(11, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"level")
           , DefaultValue(default(int))]
            public int level
            {
                get
                {
                    return this._level;
                }
                set
                {
                    this._level = value;
                }
            }

            private int _luck = default(int);

            [ProtoMember(12, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"luck")
           , DefaultValue(default(int))]
            public int luck
            {
                get
                {
                    return this._luck;
                }
                set
                {
                    this._luck = value;
                }
            }

            private readonly List<string> _units = new List<string>();

            /// <summary>
            /// The four repeated lists (units 13, groups 14, related_items 15, show_shops 16) are
            /// each created once, never replaced, and appended to on read.
            /// </summary>
            [ProtoMember(13, DataFormat = DataFormat.Default, Name = @"units")]
            public List<string> units
            {
                get
                {
                    return this._units;
                }
            }

            private readonly List<ExtendedGroups> _groups = new List<ExtendedGroups>();

            /// <summary>
            /// Each ExtendedGroups is a nested record that itself holds a list, which gives a list
            /// of lists on the wire.
            /// </summary>
            [ProtoMember(14, DataFormat = DataFormat.Default, Name = @"groups")]
            public List<ExtendedGroups> groups
            {
                get
                {
                    return this._groups;
                }
            }

            private readonly List<string> _related_items = new List<string>();

            [ProtoMember(15, DataFormat = DataFormat.Default, Name = @"related_items")]
            public List<string> related_items
            {
                get
                {
                    return this._related_items;
                }
            }

            private readonly List<string> _show_shops = new List<string>();

            [ProtoMember(16, DataFormat = DataFormat.Default, Name = @"show_shops")]
            public List<string> show_shops
            {
                get
                {
                    return this._show_shops;
                }
            }

            private string _skin = string.Empty;

            /// <summary>
            /// Field 17 takes a two-byte key, as only field numbers 1 to 15 fit in one byte; the
            /// same applies to show_shops at 16.
            /// </summary>
            [ProtoMember(17, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"skin")
           , DefaultValue(@"")]
            public string skin
            {
                get
                {
                    return this._skin;
                }
                set
                {
                    this._skin = value;
                }
            }

            /// <summary>
            /// Unknown fields inside ext_args are kept here, so extra arguments written by a wider
            /// schema survive a round trip through this type.
            /// </summary>
            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

        /// <summary>
        /// Wrapper around one repeated field. It lets ext_args hold a list of groups, each its own
        /// list of GroupContent, which a plain repeated field cannot nest directly.
        /// </summary>
        [Serializable, ProtoContract(Name = @"ExtendedGroups")]
        public class ExtendedGroups : IExtensible
        {
            private readonly List<GroupContent> _group_content = new List<GroupContent>();

            [ProtoMember(1, DataFormat = DataFormat.Default, Name = @"group_content")]
            public List<GroupContent> group_content
            {
                get
                {
                    return this._group_content;
                }
            }

            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

        /// <summary>
        /// One weighted entry of a group. All nine members are optional, with a default of "" or 0,
        /// and are omitted when they hold that value.
        /// </summary>
        [Serializable, ProtoContract(Name = @"GroupContent")]
        public class GroupContent : IExtensible
        {
            private string _type = string.Empty;

            [ProtoMember(1, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"type")
           , DefaultValue(@"")]
            public string type
            {
                get
                {
                    return this._type;
                }
                set
                {
                    this._type = value;
                }
            }

            private int _quantity;

            [ProtoMember(2, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"quantity")
           , DefaultValue(default(int))]
            public int quantity
            {
                get
                {
                    return this._quantity;
                }
                set
                {
                    this._quantity = value;
                }
            }

            private int _weight;

            /// <summary>
            /// weight is carried as a plain int. Nothing here normalises weights within a group or
            /// rejects zero or negative values.
            /// </summary>
            [ProtoMember(3, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"weight")
           , DefaultValue(default(int))]
            public int weight
            {
                get
                {
                    return this._weight;
                }
                set
                {
                    this._weight = value;
                }
            }

            private string _item = string.Empty;

            [ProtoMember(4, IsRequired    = false, DataFormat = DataFormat.Default, Name = @"item")
           , DefaultValue(@"")]
            public string item
            {
                get
                {
                    return this._item;
                }
                set
                {
                    this._item = value;
                }
            }

            private int _template_armor_id;

            /// <summary>
            /// The int members from here on (fields 5 to 9) are plain varints. 0 doubles as the
            /// default and is never written, so a value of 0 cannot be told apart from no value.
            /// </summary>
            [ProtoMember(5, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"template_armor_id")
           , DefaultValue(default(int))]
            public int template_armor_id
            {
                get
                {
                    return this._template_armor_id;
                }
                set
                {
                    this._template_armor_id = value;
                }
            }

            private int _custom_armor_id;

            [ProtoMember(6, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"custom_armor_id")
           , DefaultValue(default(int))]
            public int custom_armor_id
            {
                get
                {
                    return this._custom_armor_id;
                }
                set
                {
                    this._custom_armor_id = value;
                }
            }

            private int _weighting_armor_id;

            [ProtoMember(7, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"weighting_armor_id")
           , DefaultValue(default(int))]
            public int weighting_armor_id
            {
                get
                {
                    return this._weighting_armor_id;
                }
                set
                {
                    this._weighting_armor_id = value;
                }
            }

            /// <summary>
            /// Unlike the three members above, this one and armor have explicit default(int)
            /// initialisers; the starting value is zero in both cases.
            /// </summary>
            private int _set_armor_id = default(int);

            [ProtoMember(8, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"set_armor_id")
           , DefaultValue(default(int))]
            public int set_armor_id
            {
                get
                {
                    return this._set_armor_id;
                }
                set
                {
                    this._set_armor_id = value;
                }
            }

            private int _armor = default(int);

            [ProtoMember(9, IsRequired    = false, DataFormat = DataFormat.TwosComplement, Name = @"armor")
           , DefaultValue(default(int))]
            public int armor
            {
                get
                {
                    return this._armor;
                }
                set
                {
                    this._armor = value;
                }
            }

            /// <summary>
            /// Unknown fields in a group entry are kept with that entry.
            /// </summary>
            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }

        }

    }

}
