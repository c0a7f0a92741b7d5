/*
 * Pairs a required type string with a repeated list of ProtoRequirementsVO entries, serialized as
 * tags 1 and 2 of the "ResearchVO" message.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "ResearchVO")]
    public class ResearchVO : IExtensible
    {
        private string _type;
        private readonly List<ProtoRequirementsVO> _researchlevels = new List<ProtoRequirementsVO>();
        [ProtoMember(1, IsRequired = true, Name = "type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// The list is created once and has no setter, so deserialization appends each tag 2 entry
        /// to it. It is never null, and it stays empty when no entries arrive.
        /// </summary>
        [ProtoMember(2, Name = "researchlevels", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ProtoRequirementsVO> researchlevels
        {
            get { return _researchlevels; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
