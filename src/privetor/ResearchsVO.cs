/*
 * Wraps a repeated list of ResearchVO messages as the single tag 1 field of "ResearchsVO".
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    [Serializable, ProtoContract(Name = "ResearchsVO")]
    public class ResearchsVO : IExtensible
    {
        private readonly List<ResearchVO> _researchs = new List<ResearchVO>();
        /// <summary>
        /// An empty list writes nothing. Reading appends one ResearchVO for each tag 1 entry.
        /// </summary>
        [ProtoMember(1, Name = "researchs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ResearchVO> researchs
        {
            get { return _researchs; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
