/**
 * Constants for the intro storyboards
 */
public class StoryboardID
{
	/// <summary>
	/// Values are single lowercase letters and are compared as exact strings.
	/// </summary>
	public const string A = "a";
	public const string B = "b";
	public const string C = "c";
	public const string D = "d";
	public const string E = "e";
	public const string F = "f";
}
