namespace SyveNia
{
    /// <summary>
    /// What can send SyveNia events (EventManager.SendEvent): actors, their data, the battle
    /// players and the scenes' mediators. Listeners receive the sender as one.
    /// </summary>
    public interface IEventDispatcher
    {
    }
}
