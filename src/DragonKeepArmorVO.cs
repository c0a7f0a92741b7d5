/// <summary>
/// Pairs a dragon type string with an armor type string.
/// </summary>
public class DragonKeepArmorVO
{
	public string dragonType;
	
	public string armorType;
}
