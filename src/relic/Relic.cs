/*
 * Declares protobuf-net contracts for relic exploration. Explor pairs a relic number with a run_at
 * value, a shared flag and a list of ally strings. RelicList holds two uint lists, a free_times
 * count and an optional ticket quantity. AllyExplor pairs a relic and run_at with an ally id, ally
 * name and helper count. The classes carry data only and share no state, and protobuf-net maps
 * each property through its ProtoMember tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ProtoBuf;
namespace relic
{
    [global::System.Serializable, ProtoContract(Name = @"Explor")]
    public class Explor : IExtensible
    {

        /// <summary>
        /// A uint with TwosComplement is an unsigned varint: 0 to 127 take one byte, and
        /// uint.MaxValue takes five.
        /// </summary>
        private uint _relic;
        private long _run_at;
        /// <summary>
        /// Required, so it is written as a varint 0 or 1 even when false.
        /// </summary>
        private bool _shared;
        /// <summary>
        /// Repeated strings: each entry is its own tag-4 record, so order is kept and duplicates
        /// are allowed. An empty string is written as a zero-length entry.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _ally_list = new global::System.Collections.Generic.List<string>();


        [ProtoMember(1, IsRequired = true, Name = @"relic", DataFormat = DataFormat.TwosComplement)]
        public uint relic
        {
            get { return _relic; }
            set { _relic = value; }
        }


        [ProtoMember(2, IsRequired = true, Name = @"run_at", DataFormat = DataFormat.TwosComplement)]
        public long run_at
        {
            get { return _run_at; }
            set { _run_at = value; }
        }


        [ProtoMember(3, IsRequired = true, Name = @"shared", DataFormat = DataFormat.Default)]
        public bool shared
        {
            get { return _shared; }
            set { _shared = value; }
        }


        [ProtoMember(4, Name = @"ally_list", DataFormat = DataFormat.Default)]
        public List<string> ally_list
        {
            get { return _ally_list; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


    [global::System.Serializable, ProtoContract(Name = @"RelicList")]
    public class RelicList : IExtensible
    {

        /// <summary>
        /// Neither list sets IsPacked, so each uint is written with its own tag rather than in one
        /// packed block. On read, entries are appended to this same readonly list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<uint> _relic_list = new global::System.Collections.Generic.List<uint>();
        private readonly global::System.Collections.Generic.List<uint> _expored_relic_list = new global::System.Collections.Generic.List<uint>();
        private uint _free_times;
        /// <summary>
        /// Nullable so a missing ticket count can be told apart from zero through
        /// relic_ticket_qtySpecified. The getter reports 0 in both cases.
        /// </summary>
        private uint? _relic_ticket_qty;

        [ProtoMember(1, Name = @"relic_list", DataFormat = DataFormat.TwosComplement)]
        public List<uint> relic_list
        {
            get { return _relic_list; }
        }


        [ProtoMember(2, Name = @"expored_relic_list", DataFormat = DataFormat.TwosComplement)]
        public List<uint> expored_relic_list
        {
            get { return _expored_relic_list; }
        }


        [ProtoMember(3, IsRequired = true, Name = @"free_times", DataFormat = DataFormat.TwosComplement)]
        public uint free_times
        {
            get { return _free_times; }
            set { _free_times = value; }
        }


        [ProtoMember(4, IsRequired = false, Name = @"relic_ticket_qty", DataFormat = DataFormat.TwosComplement)]
        public uint relic_ticket_qty
        {
            get { return _relic_ticket_qty ?? 0u; }
            set { _relic_ticket_qty = value; }
        }
        [XmlIgnore]
        [Browsable(false)]
        public bool relic_ticket_qtySpecified
        {
            get { return _relic_ticket_qty != null; }
            // Flips state only when it differs from the current one: true on an absent field
            // stores 0u, and false clears it to null.
            set { if (value == (_relic_ticket_qty == null)) _relic_ticket_qty = value ? relic_ticket_qty : (uint?)null; }
        }
        private bool ShouldSerializerelic_ticket_qty() { return relic_ticket_qtySpecified; }
        private void Resetrelic_ticket_qty() { relic_ticket_qtySpecified = false; }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


    [global::System.Serializable, ProtoContract(Name = @"AllyExplor")]
    public class AllyExplor : IExtensible
    {
        /// <summary>
        /// All five fields are required, so every instance writes relic, run_at, ally_id, ally_name
        /// and helper_count.
        /// </summary>
        private uint _relic;
        private long _run_at;
        /// <summary>
        /// ally_id is a signed long varint, unlike the uint relic and helper_count, so a negative
        /// id would take 10 bytes on the wire.
        /// </summary>
        private long _ally_id;
        private string _ally_name;
        private uint _helper_count;


        [ProtoMember(1, IsRequired = true, Name = @"relic", DataFormat = DataFormat.TwosComplement)]
        public uint relic
        {
            get { return _relic; }
            set { _relic = value; }
        }


        [ProtoMember(2, IsRequired = true, Name = @"run_at", DataFormat = DataFormat.TwosComplement)]
        public long run_at
        {
            get { return _run_at; }
            set { _run_at = value; }
        }


        [ProtoMember(3, IsRequired = true, Name = @"ally_id", DataFormat = DataFormat.TwosComplement)]
        public long ally_id
        {
            get { return _ally_id; }
            set { _ally_id = value; }
        }


        [ProtoMember(4, IsRequired = true, Name = @"ally_name", DataFormat = DataFormat.Default)]
        public string ally_name
        {
            get { return _ally_name; }
            set { _ally_name = value; }
        }


        [ProtoMember(5, IsRequired = true, Name = @"helper_count", DataFormat = DataFormat.TwosComplement)]
        public uint helper_count
        {
            get { return _helper_count; }
            set { _helper_count = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
