// The stand-in Unity player (not Unity): it does the host's part and no more. It declares what the
// scenes and prefabs hold (PlayerHost.cs), starts the stand-in game server on 127.0.0.1 (unless the setting
// GAME_SERVER names a server), loads the "Loading" scene and runs frames until the city view is up
// with the main chrome (accepting the terms of service if the sign-in shows them). Debug.Log writes
// what the game logs to the console.
using System;
using System.IO;
using StandInServer;
using UnityEngine;

static class Program
{
	const int MaxFrames = 3000;

	static int Main()
	{
		PlayerHost.Declare(Path.Combine(RepoRoot(), "Resources"));
		Host.RealTime = true;
		// The player's own saved data (PlayerPrefs, the message database), kept between runs.
		Host.DataFolder = Path.Combine(AppContext.BaseDirectory, "data");

		GameServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING))) {
			server = new GameServer();
			server.Log = line => Console.WriteLine("[server] " + line);
			server.Start(0);
			Environment.SetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING, server.Url);
		}
		Console.WriteLine("player: game server " + Environment.GetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING));

		Host.LoadScene("Loading", false);
		bool up = Host.RunUntil(() => PlayerHost.CityViewUp() || PlayerHost.TermsShown() != null, MaxFrames) && PlayerHost.CityViewUp();
		// A new account's first sign-in shows the terms of service over the loading scene: the
		// player reads them and presses their accept button, and the start goes on.
		TermsOfService terms = PlayerHost.TermsShown();
		if (terms != null) {
			Console.WriteLine("player: the terms of service:\n" + terms.contentLabel.text + "\nplayer: accepts them");
			PlayerHost.AcceptButton(terms).SendMessage("OnClick");
			up = Host.RunUntil(PlayerHost.CityViewUp, MaxFrames - Host.FrameCount);
		}
		// One more second, for the answers to the start's last requests.
		if (up) Host.Run(30);
		Console.WriteLine(up ? "player: the city view is up with the main chrome (frame " + Host.FrameCount + ")"
			: "player: no city view after " + MaxFrames + " frames");
		if (server != null) server.Stop();
		return up ? 0 : 1;
	}

	// The folder holding Game.csproj, above the program's own.
	static string RepoRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) return dir.FullName;
		return Directory.GetCurrentDirectory();
	}
}
