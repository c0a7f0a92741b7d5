/// <summary>
/// What changed in a list row, passed as the quantity of its ItemEventArgs.
/// </summary>
public enum ListItemChangeType : uint
{
	ChildHandleClicked = 1,
}
