namespace PrivetorUtilities
{
    /// <summary>
    /// Receives the actions of a native widget (the Android chat bar): an action name, its data
    /// and the widget that raised it.
    /// </summary>
    public interface IActionHandler
    {
        void handleAction(string type, object data, object sender);
    }
}
