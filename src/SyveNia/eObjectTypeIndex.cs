namespace SyveNia
{
    /// <summary>
    /// The kind of object an ObjectId names; COUNT marks a cleared id.
    /// </summary>
    public enum eObjectTypeIndex
    {
        OBJECT = 0,
        COMPONENT,
        TIME_EVENT,
        CHARACTER,
        COUNT,
    }
}
