/**
 * A collection of in-game "link" types.  A "link" is a string in chat, email, etc
 * that can start a new in-game action when tapped on
 */
public class LinkerConstants
{
	/// <summary>
	/// Each value is the type key of a tappable link and is compared as an exact string.
	/// </summary>
	public const string URL = "url";
	public const string SHOP = "shop";
	public const string INVENTORY = "inventory";
	public const string ALLIANCE = "alliance";
	public const string QUEST = "quest";
	public const string GET_GEMS = "getGems";
	/// <summary>
	/// Renaming this value breaks any stored links that carry the old key.
	/// </summary>
	public const string PRIVETOR_ID = "privetorID";
	   public const string HELP = "help";
	public const string SHARE="share";
}
