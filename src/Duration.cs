/// <summary>
/// The result of a march durations request: one duration in seconds (as text) per march asked for,
/// in the order of the request's marches1, marches2, ...
/// </summary>
public class Duration
{
	public string[] durations;
}
