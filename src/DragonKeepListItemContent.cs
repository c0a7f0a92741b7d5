/// <summary>
/// One intro page of the dragon keep without a dragon: its picture (a sprite name) and its text.
/// </summary>
public class DragonKeepListItemContent
{
	public string sprite;
	public string desc;
}
