/*
 * Packs text, an icon name and a duplicated flag into a ToasterMessageVO and sends it as
 * showToasterMessage. The static helpers look the proxy up from the facade on every call, without
 * caching.
 */
using KBN;
public class ToasterProxy : PureMVC.Patterns.Proxy
{
	public const string NAME = "toaster";

	public ToasterProxy() : base(NAME) { }

	public void ShowMessage(string text, string iconName = "toaster_i", bool duplicated = false)
	{
		ToasterMessageVO vo = new ToasterMessageVO(text, iconName, duplicated);
		this.SendNotification("showToasterMessage", vo);
	}

	public static void ShowToaster(string text, string iconName = "toaster_i")
	{
		ToasterProxy.Instance.ShowMessage(text, iconName);
	}

	public static ToasterProxy Instance
	{
		get { return ApplicationFacade.Instance.RetrieveProxy(ToasterProxy.NAME) as ToasterProxy; }
	}
}
