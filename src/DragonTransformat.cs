/// <summary>
/// A dragon's growth form, the transformat number of its data (DragonConstants.DragonAge: 0 is
/// the baby).
/// </summary>
public enum DragonTransformat
{
	BABY = 0,
	YOUNG = 1,
	ADULT = 2,
}
