using System;

/// <summary>
/// The game's side of the Facebook SDK: the settings' Facebook page logs in through it and hears
/// back through LoginSuccessHandler (with the player's Facebook profile as JSON) or
/// LoginErrorHandler, while CanLogin lets it. This platform has no Facebook SDK, so a
/// login ends in LoginErrorHandler.
/// </summary>
public class FBAPI
{
	public class FBEventArgs : EventArgs
	{
		public FBResult body;

		public FBEventArgs(FBResult body)
		{
			this.body = body;
		}
	}

	private static FBAPI instance;

	public static FBAPI Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FBAPI();
			}
			return instance;
		}
	}

	public event EventHandler<FBEventArgs> LoginSuccessHandler;
	public event EventHandler<FBEventArgs> LoginErrorHandler;

	/// <summary>
	/// Whether a login may start now.
	/// </summary>
	public bool CanLogin;

	/// <summary>
	/// Whether someone already listens to the login's outcome.
	/// </summary>
	public bool LoginHandlerInit
	{
		get { return LoginSuccessHandler != null || LoginErrorHandler != null; }
	}

	public void Login()
	{
		if (!CanLogin)
		{
			return;
		}
		FBResult result = new FBResult(null, "Facebook is not available on this platform");
		if (LoginErrorHandler != null)
		{
			LoginErrorHandler(this, new FBEventArgs(result));
		}
	}
}
