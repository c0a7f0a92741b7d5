/*
 * Describes one wilderness type's production table as protobuf-net contracts. The outer message
 * carries the type name and a repeated list of level entries, and each entry pairs a level with
 * its production. The WildnessProductionVO wrapper outside this namespace reads the list by
 * position (level minus one), so entries must arrive sorted from level 1 with no gaps.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace privetor
{
    /// <summary>
    /// Production of one wilderness type, one entry per level starting at level 1.
    /// </summary>
    [Serializable, ProtoContract(Name = "WildnessProductionVO")]
    public class WildnessProductionVO : IExtensible
    {
        private string _type;
        /// <summary>
        /// Readonly and never null; the property has no setter, so protobuf-net adds decoded
        /// entries to this same list.
        /// </summary>
        private readonly List<WildnessLevelProductionVO> _level_production = new List<WildnessLevelProductionVO>();

        [ProtoMember(1, IsRequired = true, Name = "type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Not required, so an empty table is valid, and the wrapper then returns 0 for every
        /// level.
        /// </summary>
        [ProtoMember(2, Name = "level_production", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<WildnessLevelProductionVO> level_production
        {
            get { return _level_production; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }

    [Serializable, ProtoContract(Name = "WildnessLevelProductionVO")]
    public class WildnessLevelProductionVO : IExtensible
    {
        private int _level;
        private int _production;

        /// <summary>
        /// The wrapper's lookup goes by list position and does not read this value.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = "production", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int production
        {
            get { return _production; }
            set { _production = value; }
        }

        #region IExtensible
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        #endregion
    }
}
