/// <summary>
/// The data of an arena skill row after the first: its 0-based position in the skill list. The
/// skill popup tells it from the first row's data by its type name.
/// </summary>
public class DragonSkillPos
{
	public int pos;
}
