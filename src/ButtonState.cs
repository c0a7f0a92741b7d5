/// <summary>
/// The button set of the map tile popup. Each value is the index of a row that MapPop.Awake fills
/// (labels, positions and functions), so the order must follow it.
/// </summary>
public enum ButtonState
{
	ATTACK_SPY = 0,
	VIEW_CITY = 1,
	ATTACK_SPY_OUTPOST = 2,
	ABONDAN_REINFORCE = 3,
	ABONDAN_REINFORCE_OUTPOST = 4,
	REINFORCE_SUPPLY = 5,
	RELOCATE = 6,
	NO_BUTTON = 7,
	ALLIANCE_NO_ATTACK = 8,
	AVA_WILD_ENEMY = 9,
	AVA_WILD_FRIEND = 10,
	AVA_WILD_PLAYER = 11,
	AVA_CAMP_PLAYER = 12,
	AVA_PLAIN = 13,
}
