/// <summary>
/// The skill slots of a dragon, in the order DragonSkill adds them.
/// </summary>
public enum DragonSkillSlotType
{
	Attcak = 0,
	Defense = 1,
	Transform = 2,
	Safety = 3,
}
