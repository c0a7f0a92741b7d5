/// <summary>
/// An alliance shop entry with a name, token, owned count, description and icon.
/// </summary>
public class AllianceShopItem
{
	public string name;
	public int token;
	public int ownHave;
	public string des;
	public string icon;
}
