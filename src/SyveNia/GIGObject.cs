namespace SyveNia
{
    /// <summary>
    /// Common base type for game objects such as Actor.
    /// </summary>
    public abstract class GIGObject
    {
    }
}
