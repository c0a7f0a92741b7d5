using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A socket that logs in with login.Login2Req once open and then carries the protobuf requests of
/// the features, whose replies SocketMessageDispacher routes, as well as JSON messages. Connected is
/// raised once the login is answered. A heart beat goes out every HEART_BEAT_INTERVAL seconds;
/// pending requests are timed out once a second.
/// </summary>
public class SocketConnection : DefaultSocketConnection
{
	private const float HEART_BEAT_INTERVAL = 30f;

	/// <summary>
	/// While set (the first-time experience runs offline) the socket does not connect.
	/// </summary>
	public static bool OfflineMode = false;

	private bool logined;
	// Message ids rise for the life of the program, like the maxima SocketMessageDispacher.Filter
	// keeps, so a new socket's replies are not taken for old ones.
	private static long lastMessageId;
	// Requests sent before the login was answered, waiting for it.
	private List<Action> waitingForLogin = new List<Action>();

	public bool Logined
	{
		get { return logined; }
	}

	protected void Awake()
	{
		SocketMessageDispacher.Instance.onHasRequestTimeOut = HideScreenLoading;
		OnSocketMessage += SocketMessageDispacher.Instance.Dispatch;
		InvokeRepeating("CheckTimeOut", 1f, 1f);
		InvokeRepeating("HeartBeat", HEART_BEAT_INTERVAL, HEART_BEAT_INTERVAL);
	}

	public override void Connect()
	{
		if (OfflineMode)
		{
			return;
		}
		base.Connect();
	}

	protected override void OnOpened()
	{
		login.Login2Req req = new login.Login2Req();
		req.realm_id = Convert.ToInt64(ApplicationVO.realmId);
		req.player_id = ApplicationVO.playerId;
		req.login_token = ApplicationVO.loginToken ?? string.Empty;
		req.mobile_id = ApplicationVO.mobileID ?? string.Empty;
		req.client_version = "8.3.0";
		Send((int)fc.LOGIN, (int)login_fun_code.LOGIN2, req, Serialize(req), OnLogin, null, false);
	}

	private void OnLogin(object res)
	{
		logined = true;
		RustProxy.Instance.Seed(res as login.Login2Res);
		List<Action> waiting = waitingForLogin;
		waitingForLogin = new List<Action>();
		foreach (Action send in waiting)
		{
			send();
		}
		RaiseConnected();
	}

	protected override void OnClosed()
	{
		logined = false;
		// Pending requests die with the connection; their loading screens go with them.
		if (SocketMessageDispacher.Instance.Clear())
		{
			HideScreenLoading();
		}
		base.OnClosed();
	}

	/// <summary>
	/// A message the dispatcher has seen already is dropped. An empty message is a valid reply only
	/// for the pairs registered with the dispatcher; otherwise its request has failed.
	/// </summary>
	protected override void OnMessage(NetMessage message)
	{
		SocketMessageDispacher dispatcher = SocketMessageDispacher.Instance;
		if (dispatcher.Filter(message))
		{
			return;
		}
		if (message.Payload.Length == 0 && !dispatcher.IsEmptyMessageOk(message.featureCode, message.featureFunCode))
		{
			dispatcher.OnExecuteRequestFail(message.messageId);
			dispatcher.UnRegisterRequest(message.messageId);
			HideScreenLoading();
			return;
		}
		base.OnMessage(message);
	}

	public void SendProtobufRequest<T>(int fp, int fpc, T req, SocketRequestVO.OnSucCallBack onSucCallBack = null, SocketRequestVO.OnFailCallBack onFailCallBack = null, bool popuDisconnected = true, bool showLoading = true, bool waitInQueueIfNotLogin = false)
	{
		SendWhenLogined(fp, fpc, req, Serialize(req), onSucCallBack, onFailCallBack, popuDisconnected, showLoading, waitInQueueIfNotLogin);
	}

	/// <summary>
	/// A request without a message body.
	/// </summary>
	public void SendProtobufNotCommonRequest(int fp, int fpc, SocketRequestVO.OnSucCallBack onSucCallBack = null, SocketRequestVO.OnFailCallBack onFailCallBack = null, bool popuDisconnected = true, bool showLoading = true, bool waitInQueueIfNotLogin = false)
	{
		SendWhenLogined(fp, fpc, null, new byte[0], onSucCallBack, onFailCallBack, popuDisconnected, showLoading, waitInQueueIfNotLogin);
	}

	private void SendWhenLogined(int fp, int fpc, object req, byte[] payload, SocketRequestVO.OnSucCallBack onSucCallBack, SocketRequestVO.OnFailCallBack onFailCallBack, bool popuDisconnected, bool showLoading, bool waitInQueueIfNotLogin)
	{
		if (logined)
		{
			Send(fp, fpc, req, payload, onSucCallBack, onFailCallBack, showLoading);
			return;
		}
		if (waitInQueueIfNotLogin)
		{
			waitingForLogin.Add(() => Send(fp, fpc, req, payload, onSucCallBack, onFailCallBack, showLoading));
			return;
		}
		Debuger.LogWarning("socket not logined, request dropped : " + fp + " : " + fpc);
		if (popuDisconnected)
		{
			ConfirmationVO notConnected = new ConfirmationVO("Not connected to the server. Please try again later.");
			notConnected.confirmationType = DefaultServerConnection.NETWORK_ERROR;
			ApplicationFacade.Instance.PopupConfirmDialog(notConnected);
		}
		if (onFailCallBack != null)
		{
			onFailCallBack();
		}
	}

	private void Send(int fp, int fpc, object req, byte[] payload, SocketRequestVO.OnSucCallBack onSucCallBack, SocketRequestVO.OnFailCallBack onFailCallBack, bool showLoading)
	{
		long messageId = ++lastMessageId;
		SocketRequestVO vo = new SocketRequestVO();
		vo.fp = fp;
		vo.fpc = fpc;
		vo.param = req;
		vo.onSucCallBack = onSucCallBack;
		vo.onFailCallBack = onFailCallBack;
		vo.showLoading = showLoading;
		SocketMessageDispacher.Instance.RegisterRequest(messageId, vo);
		if (showLoading && MainContainer.Instance != null)
		{
			MainContainer.Instance.screenLoading.Visible = true;
		}
		if (!SendProtobufFrame(fp, fpc, messageId, payload))
		{
			SocketMessageDispacher.Instance.OnExecuteRequestFail(messageId);
			SocketMessageDispacher.Instance.UnRegisterRequest(messageId);
			HideScreenLoading();
		}
	}

	private static byte[] Serialize<T>(T req)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			ProtoBuf.Serializer.Serialize<T>(ms, req);
			return ms.ToArray();
		}
	}

	protected void CheckTimeOut()
	{
		SocketMessageDispacher.Instance.CheckTimeOut();
	}

	/// <summary>
	/// The heart beat is answered with an empty message and waits for no reply, so it carries no
	/// message id.
	/// </summary>
	protected void HeartBeat()
	{
		if (logined)
		{
			SendProtobufFrame((int)fc.LOGIN, (int)login_fun_code.HEART_BEAT, 0, new byte[0]);
		}
	}

	/// <summary>
	/// A request that got no answer in time has failed; its loading screen goes.
	/// </summary>
	private void HideScreenLoading()
	{
		if (MainContainer.Instance != null)
		{
			MainContainer.Instance.screenLoading.Visible = false;
		}
	}

	protected override void OnDestroy()
	{
		OnSocketMessage -= SocketMessageDispacher.Instance.Dispatch;
		base.OnDestroy();
	}
}
