/// <summary>
/// The texts of one dragon's arena skill as the skill list and its popup show them: name,
/// description, effect name, value and duration, and the effect icon (atlas and sprite).
/// </summary>
public class DragonStringData
{
	public string pvpItemName;
	public string desc;
	public string damageName;
	public string damageNum;
	public string durationNum;
	public string damageIcomName;
	public string damageIconSprName;
}
