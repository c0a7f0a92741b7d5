/// <summary>
/// Socket codes of the seven-day sign-in: its feature code (fc.SEVEN_LOGIN) and its function
/// codes, the state (whose reply may be empty) and the claim of a day's reward.
/// </summary>
public static class ServiceDefine
{
	public enum FModCode
	{
		SEVEN_DAY = fc.SEVEN_LOGIN,
	}

	public enum FModSevenDay
	{
		INFO_FEATURE = 0,
		CLAIM_FEATURE = 1,
	}
}
