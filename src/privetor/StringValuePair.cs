/*
 * Holds a required string key and three optional value slots (int, string, bool). Each slot starts
 * at the default declared for it, so only the slots that hold other values reach the wire.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "StringValuePair")]
    public class StringValuePair : IExtensible
    {
        private string _key;
        private int _value_int = default(int);
        private string _value_str = string.Empty;
        private bool _value_bool = default(bool);

        [ProtoMember(1, IsRequired = true, Name = "key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Every value slot is optional with a zero-like default. For example, key "k" with
        /// value_bool = true writes only tags 1 and 4. A reader then sees value_int 0 and value_str
        /// "" whether or not they were ever set.
        /// </summary>
        [DefaultValue(default(int))]
        [ProtoMember(2, IsRequired = false, Name = "value_int", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int value_int
        {
            get { return _value_int; }
            set { _value_int = value; }
        }

        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = "value_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string value_str
        {
            get { return _value_str; }
            set { _value_str = value; }
        }

        [DefaultValue(default(bool))]
        [ProtoMember(4, IsRequired = false, Name = "value_bool", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool value_bool
        {
            get { return _value_bool; }
            set { _value_bool = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
