using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// A TCP connection to a game socket server. Every frame is a 4-byte big-endian length followed by
/// that many bytes: a kind byte, then for a JSON message (kind 0) its UTF-8 text
/// ({"type": ..., "id": ..., "data": {...}}, read as SocketData), for a protobuf message (kind 1) the
/// feature code and function code (2 bytes each, big-endian), the message id (8 bytes, big-endian)
/// and the serialized message. Frames are read on a background thread and handed on from Update, on
/// the game's thread: JSON messages through OnSocketData, protobuf messages through OnSocketMessage.
/// A connection that drops is tried again after a few seconds while autoTryConnect is set.
/// </summary>
public class DefaultSocketConnection : MonoBehaviour
{
	public class SocketEventArgs : EventArgs
	{
		public string Data;

		public SocketEventArgs(string data)
		{
			Data = data;
		}
	}

	public class SocketMessageEventArgs : EventArgs
	{
		public NetMessage Message;

		public SocketMessageEventArgs(NetMessage message)
		{
			Message = message;
		}
	}

	protected const byte KIND_JSON = 0;
	protected const byte KIND_PROTOBUF = 1;
	private const int MAX_FRAME_LENGTH = 16 * 1024 * 1024;
	private const float RECONNECT_DELAY = 3f;

	public static bool autoTryConnect = true;

	public event EventHandler Connected;
	public event EventHandler Disconnected;
	public event EventHandler<SocketEventArgs> OnSocketData;
	public event EventHandler<SocketMessageEventArgs> OnSocketMessage;

	public string host;
	public int port;

	private TcpClient client;
	private NetworkStream stream;
	private readonly object writeLock = new object();
	// What the reading thread hands to the game's thread: byte[] frames, or a Connection event.
	private readonly ConcurrentQueue<object> inbox = new ConcurrentQueue<object>();
	private int generation;
	private bool connecting;

	private class ConnectionEvent
	{
		public int generation;
		public bool opened;
		public string error;
	}

	public bool IsConnected
	{
		get { return client != null && !connecting; }
	}

	public virtual void Connect()
	{
		if (client != null || connecting || string.IsNullOrEmpty(host))
		{
			return;
		}
		connecting = true;
		int current = ++generation;
		string toHost = host;
		int toPort = port;
		Thread thread = new Thread(() => Run(current, toHost, toPort));
		thread.IsBackground = true;
		thread.Start();
	}

	/// <summary>
	/// Drops the connection. With notify, the loss is handled like one from the server: Disconnected
	/// is raised and, while autoTryConnect is set, the connection is tried again.
	/// </summary>
	public void Close(bool notify)
	{
		bool wasOpen = client != null || connecting;
		generation++;
		connecting = false;
		Shut();
		object ignored;
		while (inbox.TryDequeue(out ignored))
		{
		}
		if (notify && wasOpen)
		{
			OnClosed();
		}
	}

	/// <summary>
	/// Sends a JSON message; content is the JSON object of its data.
	/// </summary>
	public void SendMessage(string type, string content)
	{
		string text = "{\"type\":" + JsonWriter.Serialize(type) + ",\"data\":" + (string.IsNullOrEmpty(content) ? "{}" : content) + "}";
		byte[] body = Encoding.UTF8.GetBytes(text);
		byte[] frame = new byte[1 + body.Length];
		frame[0] = KIND_JSON;
		Buffer.BlockCopy(body, 0, frame, 1, body.Length);
		SendFrame(frame);
	}

	protected bool SendProtobufFrame(int featureCode, int featureFunCode, long messageId, byte[] payload)
	{
		byte[] frame = new byte[13 + payload.Length];
		frame[0] = KIND_PROTOBUF;
		frame[1] = (byte)(featureCode >> 8);
		frame[2] = (byte)featureCode;
		frame[3] = (byte)(featureFunCode >> 8);
		frame[4] = (byte)featureFunCode;
		for (int i = 0; i < 8; i++)
		{
			frame[5 + i] = (byte)(messageId >> (56 - 8 * i));
		}
		Buffer.BlockCopy(payload, 0, frame, 13, payload.Length);
		return SendFrame(frame);
	}

	private bool SendFrame(byte[] frame)
	{
		NetworkStream current = stream;
		if (current == null || connecting)
		{
			Debuger.LogWarning("socket is not connected, frame dropped");
			return false;
		}
		byte[] data = new byte[4 + frame.Length];
		data[0] = (byte)(frame.Length >> 24);
		data[1] = (byte)(frame.Length >> 16);
		data[2] = (byte)(frame.Length >> 8);
		data[3] = (byte)frame.Length;
		Buffer.BlockCopy(frame, 0, data, 4, frame.Length);
		try
		{
			lock (writeLock)
			{
				current.Write(data, 0, data.Length);
			}
			return true;
		}
		catch (Exception e)
		{
			Debuger.LogWarning("socket write failed : " + e.Message);
			return false;
		}
	}

	private void Run(int current, string toHost, int toPort)
	{
		TcpClient tcp = new TcpClient();
		NetworkStream net;
		try
		{
			tcp.Connect(toHost, toPort);
			tcp.NoDelay = true;
			net = tcp.GetStream();
		}
		catch (Exception e)
		{
			tcp.Close();
			inbox.Enqueue(new ConnectionEvent { generation = current, opened = false, error = e.Message });
			return;
		}
		lock (writeLock)
		{
			if (current != generation)
			{
				tcp.Close();
				return;
			}
			client = tcp;
			stream = net;
		}
		inbox.Enqueue(new ConnectionEvent { generation = current, opened = true });

		string error = "closed by the server";
		byte[] buffer = new byte[8192];
		MemoryStream pending = new MemoryStream();
		try
		{
			int n;
			while ((n = net.Read(buffer, 0, buffer.Length)) > 0)
			{
				pending.Write(buffer, 0, n);
				foreach (byte[] frame in TakeFrames(pending))
				{
					inbox.Enqueue(frame);
				}
			}
		}
		catch (Exception e)
		{
			error = e.Message;
		}
		inbox.Enqueue(new ConnectionEvent { generation = current, opened = false, error = error });
	}

	/// <summary>
	/// Takes the complete frames out of the bytes read so far; an incomplete frame stays for the next
	/// read.
	/// </summary>
	private static List<byte[]> TakeFrames(MemoryStream pending)
	{
		List<byte[]> frames = new List<byte[]>();
		byte[] data = pending.GetBuffer();
		int length = (int)pending.Length;
		int offset = 0;
		while (length - offset >= 4)
		{
			int size = (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
			if (size < 1 || size > MAX_FRAME_LENGTH)
			{
				throw new IOException("bad frame length " + size);
			}
			if (length - offset - 4 < size)
			{
				break;
			}
			byte[] frame = new byte[size];
			Buffer.BlockCopy(data, offset + 4, frame, 0, size);
			frames.Add(frame);
			offset += 4 + size;
		}
		if (offset > 0)
		{
			byte[] rest = new byte[length - offset];
			Buffer.BlockCopy(data, offset, rest, 0, rest.Length);
			pending.SetLength(0);
			pending.Write(rest, 0, rest.Length);
		}
		return frames;
	}

	protected virtual void Update()
	{
		object item;
		while (inbox.TryDequeue(out item))
		{
			ConnectionEvent connection = item as ConnectionEvent;
			if (connection != null)
			{
				if (connection.generation != generation)
				{
					continue;
				}
				if (connection.opened)
				{
					connecting = false;
					OnOpened();
				}
				else
				{
					Debuger.LogWarning("socket " + host + ":" + port + " lost : " + connection.error);
					connecting = false;
					Shut();
					OnClosed();
				}
				continue;
			}
			byte[] frame = (byte[])item;
			if (frame[0] == KIND_JSON)
			{
				if (OnSocketData != null)
				{
					OnSocketData(this, new SocketEventArgs(Encoding.UTF8.GetString(frame, 1, frame.Length - 1)));
				}
			}
			else if (frame[0] == KIND_PROTOBUF && frame.Length >= 13)
			{
				long messageId = 0;
				for (int i = 0; i < 8; i++)
				{
					messageId = (messageId << 8) | frame[5 + i];
				}
				byte[] payload = new byte[frame.Length - 13];
				Buffer.BlockCopy(frame, 13, payload, 0, payload.Length);
				OnMessage(new NetMessage((frame[1] << 8) | frame[2], (frame[3] << 8) | frame[4], messageId, payload));
			}
		}
	}

	/// <summary>
	/// The connection is open: by default it is ready at once.
	/// </summary>
	protected virtual void OnOpened()
	{
		RaiseConnected();
	}

	protected virtual void OnClosed()
	{
		RaiseDisconnected();
		if (autoTryConnect)
		{
			Invoke("Connect", RECONNECT_DELAY);
		}
	}

	protected virtual void OnMessage(NetMessage message)
	{
		if (OnSocketMessage != null)
		{
			OnSocketMessage(this, new SocketMessageEventArgs(message));
		}
	}

	protected void RaiseConnected()
	{
		if (Connected != null)
		{
			Connected(this, EventArgs.Empty);
		}
	}

	protected void RaiseDisconnected()
	{
		if (Disconnected != null)
		{
			Disconnected(this, EventArgs.Empty);
		}
	}

	private void Shut()
	{
		lock (writeLock)
		{
			if (client != null)
			{
				client.Close();
			}
			client = null;
			stream = null;
		}
	}

	protected virtual void OnDestroy()
	{
		Close(false);
	}
}
