/// <summary>
/// Buttons of a mail's content rows, passed as an ItemEventArgs quantity.
/// </summary>
public enum MessageButtonType
{
	LINK = 1,
}
