// Stand-in for the game server (not the real server, and no rebuild of it): a small HTTP and socket
// server on 127.0.0.1 that answers the client's requests with the little data the client's own code
// reads, so the game runs against this machine. The routes live in plain tables, one handler per
// route: Routes (HTTP, by path), ProtobufRoutes (socket, by feature and function code) and
// JsonRoutes (socket, by message type). StartPath.cs fills them for the start of the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
	// One HTTP request: the method (PUT and DELETE also when sent as a POST with "_method"), the path
	// without its leading '/', the query and form parameters together, and the body.
	public class Request
	{
		public string Method;
		public string Path;
		public Dictionary<string, string> Params = new Dictionary<string, string>();
		public byte[] Body = new byte[0];

		public string Param(string name)
		{
			string value;
			return Params.TryGetValue(name, out value) ? value : null;
		}
	}

	public class Reply
	{
		public int Status = 200;
		public string ContentType = "application/json";
		public byte[] Body = new byte[0];

		public static Reply Json(object value)
		{
			return new Reply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
		}

		public static Reply Bytes(byte[] body)
		{
			return new Reply { ContentType = "application/octet-stream", Body = body };
		}

		// An error the way the client reads it: {"result": {"title": ...}}.
		public static Reply Error(int status, string title)
		{
			Reply reply = Json(new { status = false, result = new { title = title } });
			reply.Status = status;
			return reply;
		}
	}

	public delegate Reply HttpHandler(Request request);
	public delegate void ProtobufHandler(SocketSession session, ProtobufFrame frame);
	public delegate void JsonHandler(SocketSession session, JObject message);

	public class ProtobufFrame
	{
		public int FeatureCode;
		public int FunctionCode;
		public long MessageId;
		public byte[] Payload;
	}

	public partial class GameServer
	{
		// HTTP routes by path without the leading '/'; a key ending in '*' takes every path that
		// starts with the rest.
		public readonly Dictionary<string, HttpHandler> Routes = new Dictionary<string, HttpHandler>();
		// Socket routes for protobuf frames, by Key(featureCode, functionCode).
		public readonly Dictionary<string, ProtobufHandler> ProtobufRoutes = new Dictionary<string, ProtobufHandler>();
		// Socket routes for JSON messages, by their "type".
		public readonly Dictionary<string, JsonHandler> JsonRoutes = new Dictionary<string, JsonHandler>();

		// What each part's routes add to the start's answers, filled by its AddXRoutes: the game
		// manifest, the items manifest, the post-login result, the login's player and the activities.
		readonly List<Action<ManifestReply>> ManifestParts = new List<Action<ManifestReply>>();
		readonly List<Action<ItemsManifestDiff>> ItemsParts = new List<Action<ItemsManifestDiff>>();
		readonly List<Action<Dictionary<string, object>>> PostLoginParts = new List<Action<Dictionary<string, object>>>();
		readonly List<Action<Dictionary<string, object>>> PlayerParts = new List<Action<Dictionary<string, object>>>();
		readonly List<Action<Dictionary<string, object>>> ActivitiesParts = new List<Action<Dictionary<string, object>>>();

		HttpListener m_Http;
		TcpListener m_Socket;
		readonly List<SocketSession> m_Sessions = new List<SocketSession>();
		volatile bool m_Running;

		// When set, each request served is written to it ("GET api/login 200"), as an access log.
		public Action<string> Log;

		public int Port { get; private set; }
		public int SocketPort { get; private set; }

		// The address the client is pointed at (its GAME_SERVER setting).
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		public GameServer()
		{
			AddStartPathRoutes();
			// The answers of each part's jobs, one file a part (CityRoutes.cs, DragonRoutes.cs, ...).
			AddCoreRoutes();
			AddCityRoutes();
			AddDragonRoutes();
			AddAllianceRoutes();
			AddWorldRoutes();
			AddCommerceRoutes();
			AddPlayerRoutes();
			AddDataRoutes();
		}

		partial void AddCoreRoutes();
		partial void AddCityRoutes();
		partial void AddDragonRoutes();
		partial void AddAllianceRoutes();
		partial void AddWorldRoutes();
		partial void AddCommerceRoutes();
		partial void AddPlayerRoutes();
		partial void AddDataRoutes();

		public static string Key(int featureCode, int functionCode)
		{
			return featureCode + "/" + functionCode;
		}

		// The server's clock, in Unix seconds.
		static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		// Starts listening on 127.0.0.1: HTTP on port (0 takes a free one), the socket on a free port.
		// Returns the HTTP port.
		public int Start(int port)
		{
			for (int attempt = 0; ; attempt++) {
				int tryPort = port != 0 ? port : FreePort();
				HttpListener http = new HttpListener();
				http.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
				try {
					http.Start();
				} catch (HttpListenerException) {
					http.Close();
					if (port != 0 || attempt >= 5) throw;
					continue;
				}
				m_Http = http;
				Port = tryPort;
				break;
			}
			m_Socket = new TcpListener(IPAddress.Loopback, 0);
			m_Socket.Start();
			SocketPort = ((IPEndPoint)m_Socket.LocalEndpoint).Port;
			m_Running = true;
			new Thread(HttpLoop) { IsBackground = true, Name = "GameServer HTTP" }.Start();
			new Thread(SocketLoop) { IsBackground = true, Name = "GameServer socket" }.Start();
			return Port;
		}

		public void Stop()
		{
			m_Running = false;
			if (m_Http != null) { m_Http.Close(); m_Http = null; }
			if (m_Socket != null) { m_Socket.Stop(); m_Socket = null; }
			lock (m_Sessions) {
				foreach (SocketSession session in m_Sessions) session.Close();
				m_Sessions.Clear();
			}
		}

		// The sessions of the clients connected now.
		public List<SocketSession> Sessions {
			get { lock (m_Sessions) return new List<SocketSession>(m_Sessions); }
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		// ---- HTTP ----

		void HttpLoop()
		{
			HttpListener http = m_Http;
			while (m_Running) {
				HttpListenerContext context;
				try {
					context = http.GetContext();
				} catch (Exception) {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			Reply reply;
			string line = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath.TrimStart('/');
			try {
				Request request = ReadRequest(context.Request);
				HttpHandler handler = Find(request.Path);
				reply = handler != null ? handler(request) : Reply.Error(404, "no route for " + request.Path);
			} catch (Exception e) {
				reply = Reply.Error(500, e.Message);
			}
			Action<string> log = Log;
			if (log != null) log(line + " " + reply.Status);
			try {
				context.Response.StatusCode = reply.Status;
				context.Response.ContentType = reply.ContentType;
				context.Response.ContentLength64 = reply.Body.Length;
				context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				context.Response.Close();
			} catch (Exception) {
			}
		}

		static Request ReadRequest(HttpListenerRequest http)
		{
			Request request = new Request();
			request.Method = http.HttpMethod.ToUpperInvariant();
			request.Path = Uri.UnescapeDataString(http.Url.AbsolutePath.TrimStart('/'));
			AddParams(request.Params, http.Url.Query.TrimStart('?'));
			using (MemoryStream body = new MemoryStream()) {
				http.InputStream.CopyTo(body);
				request.Body = body.ToArray();
			}
			if (http.ContentType != null && http.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				AddParams(request.Params, Encoding.UTF8.GetString(request.Body));
			string method = request.Param("_method");
			if (request.Method == "POST" && method != null) request.Method = method.ToUpperInvariant();
			return request;
		}

		static void AddParams(Dictionary<string, string> into, string encoded)
		{
			foreach (string pair in encoded.Split('&')) {
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				into[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
		}

		HttpHandler Find(string path)
		{
			HttpHandler handler;
			if (Routes.TryGetValue(path, out handler)) return handler;
			string best = null;
			foreach (string key in Routes.Keys)
				if (key.EndsWith("*") && path.StartsWith(key.Substring(0, key.Length - 1), StringComparison.Ordinal)
					&& (best == null || key.Length > best.Length))
					best = key;
			return best != null ? Routes[best] : null;
		}

		// ---- socket ----

		void SocketLoop()
		{
			TcpListener listener = m_Socket;
			while (m_Running) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				SocketSession session = new SocketSession(this, client);
				lock (m_Sessions) m_Sessions.Add(session);
				new Thread(session.Run) { IsBackground = true, Name = "GameServer session" }.Start();
			}
		}

		internal void Receive(SocketSession session, byte[] frame)
		{
			if (frame[0] == SocketSession.KIND_JSON) {
				JObject message = JObject.Parse(Encoding.UTF8.GetString(frame, 1, frame.Length - 1));
				JsonHandler handler;
				if (JsonRoutes.TryGetValue((string)message["type"] ?? string.Empty, out handler)) handler(session, message);
				return;
			}
			ProtobufFrame pb = new ProtobufFrame();
			pb.FeatureCode = (frame[1] << 8) | frame[2];
			pb.FunctionCode = (frame[3] << 8) | frame[4];
			for (int i = 0; i < 8; i++) pb.MessageId = (pb.MessageId << 8) | frame[5 + i];
			pb.Payload = new byte[frame.Length - 13];
			Buffer.BlockCopy(frame, 13, pb.Payload, 0, pb.Payload.Length);
			ProtobufHandler route;
			if (ProtobufRoutes.TryGetValue(Key(pb.FeatureCode, pb.FunctionCode), out route)) route(session, pb);
		}

		internal void Closed(SocketSession session)
		{
			lock (m_Sessions) m_Sessions.Remove(session);
		}
	}

	// One client on the socket. Frames: a 4-byte big-endian length, then a kind byte (0 JSON text,
	// 1 protobuf), and for protobuf the feature and function codes (2 bytes each), the message id
	// (8 bytes) and the message; all numbers big-endian.
	public class SocketSession
	{
		internal const byte KIND_JSON = 0;
		internal const byte KIND_PROTOBUF = 1;

		readonly GameServer m_Server;
		readonly TcpClient m_Client;
		readonly NetworkStream m_Stream;
		readonly object m_WriteLock = new object();

		// Set by the login route.
		public bool Logined;
		public long PlayerId;

		internal SocketSession(GameServer server, TcpClient client)
		{
			m_Server = server;
			m_Client = client;
			m_Client.NoDelay = true;
			m_Stream = client.GetStream();
		}

		internal void Run()
		{
			try {
				byte[] header = new byte[4];
				while (ReadFully(header)) {
					int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
					byte[] frame = new byte[length];
					if (length < 1 || !ReadFully(frame)) break;
					m_Server.Receive(this, frame);
				}
			} catch (Exception) {
			}
			Close();
			m_Server.Closed(this);
		}

		bool ReadFully(byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length) {
				int n = m_Stream.Read(buffer, read, buffer.Length - read);
				if (n <= 0) return false;
				read += n;
			}
			return true;
		}

		public void SendProtobuf(int featureCode, int functionCode, long messageId, byte[] payload)
		{
			byte[] frame = new byte[13 + payload.Length];
			frame[0] = KIND_PROTOBUF;
			frame[1] = (byte)(featureCode >> 8);
			frame[2] = (byte)featureCode;
			frame[3] = (byte)(functionCode >> 8);
			frame[4] = (byte)functionCode;
			for (int i = 0; i < 8; i++) frame[5 + i] = (byte)(messageId >> (56 - 8 * i));
			Buffer.BlockCopy(payload, 0, frame, 13, payload.Length);
			Write(frame);
		}

		// Sends a JSON message: {"type": type, "data": data}.
		public void SendJson(string type, object data)
		{
			string text = JsonConvert.SerializeObject(new { type = type, data = data });
			byte[] body = Encoding.UTF8.GetBytes(text);
			byte[] frame = new byte[1 + body.Length];
			frame[0] = KIND_JSON;
			Buffer.BlockCopy(body, 0, frame, 1, body.Length);
			Write(frame);
		}

		// Writes one framed message.
		public void Write(byte[] frame)
		{
			byte[] data = new byte[4 + frame.Length];
			data[0] = (byte)(frame.Length >> 24);
			data[1] = (byte)(frame.Length >> 16);
			data[2] = (byte)(frame.Length >> 8);
			data[3] = (byte)frame.Length;
			Buffer.BlockCopy(frame, 0, data, 4, frame.Length);
			lock (m_WriteLock) m_Stream.Write(data, 0, data.Length);
		}

		public void Close()
		{
			try { m_Client.Close(); } catch (Exception) { }
		}
	}
}
