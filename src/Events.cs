/// <summary>
/// Notification names of the item shop pages.
/// </summary>
public static class Events
{
    public const string ITEM_UPDATED = "ITEM_UPDATED";
}
