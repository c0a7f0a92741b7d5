/// <summary>
/// The dragons by their ids of DragonConstants.DRAGON_IDS.
/// </summary>
public enum DragonID
{
	GreatDragon = 1,
	WaterDragon = 2,
	NShadowDragon = 3,
	EarthDragon = 4,
	FireDragon = 5,
	ToxicDragon = 6,
	FrostDragon = 7,
	BlackDragon = 8,
	SilverDragon = 9,
	VoidDragon = 10,
}
