/// <summary>
/// What the battle skill popup shows: a dragon's skill at a position (1-based, as text), its
/// level now and its next level (the same one at max level).
/// </summary>
public class CurAndNextSkillLevelDetail
{
	public string position;
	public string dragonType;
	public DragonSkillLevelsVO curSkillDetail;
	public DragonSkillLevelsVO nextSkillDetail;
}
