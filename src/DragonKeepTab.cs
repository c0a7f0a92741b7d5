/// <summary>
/// Tab panel type that adds nothing to what TabPanel already provides.
/// </summary>
public class DragonKeepTab : TabPanel
{
}
