/*
 * Holds one server system message with its destination constant, link fields and a loosely typed
 * details payload, which Details<T> re-parses as JSON into a typed object.
 */
using System;

public class SystemMessageVO
{
	public const string DESTINATION_NONE = "none";
	public const string DESTINATION_INVENTORY = "inventory";
	public const string DESTINATION_ALLIANCE = "alliance";
	public const string DESTINATION_SHOP = "shop";
	public const string DESTINATION_QUEST = "quest";
	public const string DESTINATION_GETGEMS = "getgems";
	public const string DESTINATION_SIGNUP = "signup";
	public const string DESTINATION_URL = "url";

	public long id;
	public string message;
	public string destination;
	public string link_url;
	public string link_text;
	public object details;

	public SystemMessageVO() {}
	public T Details<T>() where T:IMessageDetails {
		try {
			// A null payload becomes a plain object whose string form is not JSON, so the parse
			// throws and default(T) is returned; that object stays in details.
			if (details == null) {
				details = new object();
			}
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(details.ToString());
		}
		catch (Exception) {
			return default(T);
		}
	}
}
