/// <summary>
/// Response shape holding a success flag, position, new skill level and experience, item counts and
/// level-up messages.
/// </summary>
public class SkillLvUpResponse : BaseVO
{
	public Result result;

	public class Result
	{
		public bool success;
		public int position;
		public int skill_level;
		public int skill_exp;
		public System.Collections.Generic.Dictionary<string, int> items;
		public LevelupMessage[] levelup_message;
	}
}
