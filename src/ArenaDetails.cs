/// <summary>
/// Arena message details: the arena's title and the points it carries.
/// </summary>
public class ArenaDetails : IMessageDetails
{
  public string arena_title;
  public int points;
}
