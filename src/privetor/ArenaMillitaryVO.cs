/*
 * Describes one arena entry as a protobuf message: an id, a name, a rank range and a point value,
 * under tags 1 to 5. ArenaVO holds a list of these entries.
 */
namespace privetor {
using System;
  using global::ProtoBuf;
  
  [global::System.Serializable, ProtoContract(Name=@"ArenaMillitaryVO")]
  public class ArenaMillitaryVO : IExtensible
  {
    public ArenaMillitaryVO() {}
    
    /// <summary>
    /// Tag numbers, not property names, identify fields on the wire. Renaming a property leaves the
    /// format unchanged, but changing a tag breaks data written earlier.
    /// </summary>
    private int _id = default(int);
    [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private string _name = default(string);
    [ProtoMember(2, IsRequired = true, Name=@"name", DataFormat = DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    /// <summary>
    /// min_rank and max_rank are two independent ints. Nothing in this class checks that min_rank
    /// is at most max_rank.
    /// </summary>
    private int _min_rank = default(int);
    [ProtoMember(3, IsRequired = true, Name=@"min_rank", DataFormat = DataFormat.TwosComplement)]
    public int min_rank
    {
      get { return _min_rank; }
      set { _min_rank = value; }
    }
    private int _max_rank = default(int);
    [ProtoMember(4, IsRequired = true, Name=@"max_rank", DataFormat = DataFormat.TwosComplement)]
    public int max_rank
    {
      get { return _max_rank; }
      set { _max_rank = value; }
    }
    private int _points = default(int);
    [ProtoMember(5, IsRequired = true, Name=@"points", DataFormat = DataFormat.TwosComplement)]
    public int points
    {
      get { return _points; }
      set { _points = value; }
    }
    private IExtension extensionObject;
  
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
}
