using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using StandInServer;
using UnityEngine;
using Xunit;

// The transport's rules against the stand-in game server on a free loopback port (the sign-in and
// the retries are CoreTests' jobs): an HTTP error, a socket frame that arrives in two reads, an
// empty reply after the socket login, a JSON push handed on to its proxy.
[Collection("Game")]
public class NetworkTests : GameTest
{
	public NetworkTests() : base(Start.Server)
	{
	}

	protected override void Reset()
	{
		RustProxy.Clear();
	}

	[Fact]
	public void HttpErrorReachesTheCallersErrorCallBack()
	{
		ApplicationVO.apiServer = server.Url + "api/";
		ErrorVO error = null;
		bool completed = false;
		DServerConnection.instance.Get<Dictionary<string, object>>("no_such_route", vo => completed = true, vo => error = vo, false, true, true);
		// The wait ends on either callback, so a call that wrongly succeeds fails the next assert
		// instead of hanging the test.
		RunUntil(() => error != null || completed);
		Assert.False(completed);
		Assert.Equal("no route for api/no_such_route", error.result.title);
	}

	[Fact]
	public void SocketFrameSplitAcrossReadsIsReassembled()
	{
		// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint for the
		// socket.
		TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
		peer.Start();
		DefaultSocketConnection socket = new GameObject("socket").AddComponent<DefaultSocketConnection>();
		socket.host = "127.0.0.1";
		socket.port = ((IPEndPoint)peer.LocalEndpoint).Port;
		List<string> received = new List<string>();
		socket.OnSocketData += (sender, e) => received.Add(e.Data);
		socket.Connect();
		string message = "{\"type\":\"chat_message\",\"data\":{\"message\":\"hello\"}}";
		using (TcpClient client = peer.AcceptTcpClient()) {
			NetworkStream stream = client.GetStream();
			// 4-byte length, kind 0 (JSON), the text.
			byte[] text = Encoding.UTF8.GetBytes(message);
			byte[] frame = new byte[5 + text.Length];
			// Bytes 0-3 hold the length high-order first, counting the kind byte plus the text (51
			// here), so byte 3 alone suffices while that stays under 256. Byte 4 stays 0, the JSON
			// kind.
			frame[3] = (byte)(1 + text.Length);
			Buffer.BlockCopy(text, 0, frame, 5, text.Length);
			// Only the header and five text bytes are sent, so the reader must hold a partial
			// frame; nothing may be raised until the rest arrives.
			stream.Write(frame, 0, 10);
			stream.Flush();
			Host.Run(5);
			Assert.Empty(received);
			stream.Write(frame, 10, frame.Length - 10);
			RunUntil(() => received.Count > 0);
		}
		peer.Stop();
		Assert.Equal(new[] { message }, received);
	}

	GameSocket LoggedInSocket()
	{
		ApplicationFacade.Instance.RegisterProxy(new RustProxy());
		SocketSignIn();
		GameSocket socket = new GameObject("socket").AddComponent<GameSocket>();
		bool connected = false;
		socket.Connected += (sender, e) => connected = true;
		// Connected is raised once the socket login is answered.
		RunUntil(() => connected);
		// Session 0 is the socket's login, so its player id proves the login carried the signed-in
		// player.
		Assert.Equal(GameServer.PLAYER_ID, server.Sessions[0].PlayerId);
		return socket;
	}

	[Fact]
	public void EmptyReplyWhereABodyIsExpectedRunsTheFailCallBack()
	{
		// The reply echoes the request's feature, function and message id, so the client matches
		// it to the request, but with an empty body.
		server.ProtobufRoutes[GameServer.Key((int)fc.ALTAR, 2)] = (session, frame) => session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, new byte[0]);
		GameSocket socket = LoggedInSocket();
		bool failed = false, succeeded = false;
		socket.SendProtobufNotCommonRequest((int)fc.ALTAR, 2, reply => succeeded = true, () => failed = true, false, false);
		RunUntil(() => failed || succeeded);
		Assert.True(failed);
	}

	[Fact]
	public void JsonPushOnTheGameSocketReachesItsProxy()
	{
		TroopUpgradeProxy proxy = new TroopUpgradeProxy();
		ApplicationFacade.Instance.RegisterProxy(proxy);
		LoggedInSocket();
		server.Sessions[0].SendJson(TroopUpgradeProxy.TroopUpgradeEventBegin, new { id = 1, troops_config = new Dictionary<string, double> { { "Infantry1", 0.5 } } });
		// The discount is polled until it leaves 1, which is taken to mean the push has been
		// applied; the pushed troops_config then gives 0.5.
		RunUntil(() => proxy.GetTroopUpgradeEventDisCount("Infantry1") != 1);
		Assert.Equal(0.5, proxy.GetTroopUpgradeEventDisCount("Infantry1"));
	}
}
