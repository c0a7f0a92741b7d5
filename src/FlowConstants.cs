/// <summary>
/// Locale keys of the buy-and-use flow.
/// </summary>
public static class FlowConstants
{
	public const string KEY_FLOW_ACTION_OKBUTTON = "common.buyanduse";
}
