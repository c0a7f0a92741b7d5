/// <summary>
/// Turns the player's touches into actions on a view; Update is called by the view every frame.
/// </summary>
public abstract class BaseGesture
{
	public abstract void Update();
}
