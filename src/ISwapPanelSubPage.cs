/// <summary>
/// A page of a swap panel that prepares itself just before it is opened.
/// </summary>
public interface ISwapPanelSubPage
{
	void BeforeOpen();
}
