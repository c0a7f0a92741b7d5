/// <summary>
/// Kinds of row events passed as an ItemEventArgs quantity by the alliance report rows and tabs
/// (the AvA rows pass ListItem.ItemType.CLICK in the same place).
/// </summary>
public enum ItemState
{
	CLICKED_ITEM = 1,
}
