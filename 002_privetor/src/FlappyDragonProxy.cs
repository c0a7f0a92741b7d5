using PureMVC.Patterns;

/// <summary>
/// The flappy dragon mini-game: whether the realm runs it (the post-login data says so), whether
/// the player may play (only in an alliance), the games left today and, once none are left, when
/// the next may start (RemainGameCount and try_again_at, set from the post-login data).
/// </summary>
public class FlappyDragonProxy : Proxy
{
	public new const string NAME = "FlappyDragonProxy";

	public int RemainGameCount;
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
		get { return ApplicationVO.postLoginData != null && ApplicationVO.postLoginData.result != null && ApplicationVO.postLoginData.result.flappy_dragon; }
	}

	public bool FlappyEnable
	{
		get { return PlayerProxy.Instance.PlayerVO.alliance != null; }
	}
}
