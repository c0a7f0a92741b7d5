/// <summary>
/// Carries only a play count, held in a public field.
/// </summary>
public class DragonQuestUseItemVO
{
    public int play_count;

    public DragonQuestUseItemVO ()
	{
	}
}
