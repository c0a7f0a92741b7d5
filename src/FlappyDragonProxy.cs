using PureMVC.Patterns;

/// <summary>
/// The flappy dragon mini-game's state for the chrome icon: the games the player has left today
/// and when more may be played (both from the login data). The game is played in an alliance, in
/// realms where it isn't turned off ("flappy_dragon" in the sign-in's feature_turn_off).
/// </summary>
public class FlappyDragonProxy : Proxy
{
	public new const string NAME = "FlappyDragonProxy";
	private const string FEATURE_NAME = "flappy_dragon";

	public int RemainGameCount = -1;
	public long try_again_at = -1;

	public FlappyDragonProxy() : base(NAME)
	{
	}

	public static FlappyDragonProxy Instance
	{
		get { return ApplicationFacade.Instance.RetrieveProxy(NAME) as FlappyDragonProxy; }
	}

	public bool FlappyEnableInRealm
	{
		get { return ApplicationVO.feature_turn_off == null || !ApplicationVO.feature_turn_off.Contains(FEATURE_NAME); }
	}

	public bool FlappyEnable
	{
		get { return PlayerProxy.Instance.PlayerVO.alliance != null; }
	}
}
