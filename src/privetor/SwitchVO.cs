/*
 * Groups a list of StringValuePair entries under a required type string, as tags 1 and 2 of
 * "SwitchVO".
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "SwitchVO")]
    public class SwitchVO : IExtensible
    {
        private string _type;
        private readonly List<StringValuePair> _values = new List<StringValuePair>();

        [ProtoMember(1, IsRequired = true, Name = "type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// The list is read-only and created up front, so deserialization appends one
        /// StringValuePair for each tag 2 entry, and the list is empty rather than null when none
        /// arrive.
        /// </summary>
        [ProtoMember(2, Name = "values", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<StringValuePair> values
        {
            get { return _values; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
