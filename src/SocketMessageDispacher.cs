/*
 * Routes incoming socket replies to per-feature handlers and keeps track of the requests still
 * waiting for them. A request is stored by message id through RegisterRequest. Dispatch reads the
 * reply's feature code, hides the loading screen if that request asked for it, and calls the
 * handler registered in Init for that code. Most handlers take the request out of the pending
 * table and pass it, with the payload stream, to a feature proxy. COMM OK/ERR replies carry the
 * original request's codes and id and go through a second table of common handlers. CheckTimeOut
 * ages pending requests, and Filter drops replies that are not newer than the last one seen.
 */
using System;
using System.IO;
using System.Collections.Generic;
using city;
using PrivetorUtilities;
using soul;
using login;
using world_boss;

public class SocketMessageDispacher
{
	/// <summary>
	/// Counted in CheckTimeOut calls, not in clock time: a request expires on the call that raises
	/// its counter to 21.
	/// </summary>
	private const int MAX_TIMEOUT_DURATION = 20;

	/// <summary>
	/// Raised once for each expired request, before that request's own fail callback runs.
	/// </summary>
	public Action onHasRequestTimeOut;

	public Action<long> onRequestFailed;

	public delegate void HandleMessageResponse(NetMessage message);

	public delegate void HandleSocketCommonData(bool bSuc, global::SocketRequestVO quest);

	private static SocketMessageDispacher _instance;

	/// <summary>
	/// Created lazily on first access, and Init fills the handler tables at that point, so every
	/// caller sees them already registered.
	/// </summary>
	public static SocketMessageDispacher Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocketMessageDispacher();
				_instance.Init();
			}
			return _instance;
		}
	}

	/// <summary>
	/// featureCode + featureFunCode -> maxMessageId
	/// </summary>
	private Dictionary<int, long> featureFunCodeMaxMessageId = new Dictionary<int, long>();

	/// <summary>
	/// Maps a reply's feature code to the method that decodes it; Dispatch drops, with an error
	/// log, any code that is missing here.
	/// </summary>
	private Dictionary<int, HandleMessageResponse> messageResponseHandler = new Dictionary<int, HandleMessageResponse>();

	/// <summary>
	/// Pending requests keyed by message id. RegisterRequest adds them; feature handlers,
	/// CheckTimeOut, UnRegisterRequest and Clear remove them.
	/// </summary>
	private Dictionary<long, SocketRequestVO> requestList = new Dictionary<long, SocketRequestVO>();

	/// <summary>
	/// Indexed first by feature code, then by function code, and used only for COMM OK/ERR replies,
	/// which name the request they answer.
	/// </summary>
	private Dictionary<int, Dictionary<int, HandleSocketCommonData>> commonHandleSocketEventList = new Dictionary<int, Dictionary<int, HandleSocketCommonData>>();

	/// <summary>
	/// Only the presence of a key matters; the stored value 1 is never read.
	/// </summary>
	private Dictionary<int, int> emptyIsOkMessageList = new Dictionary<int, int>();

	private void Init()
	{
		messageResponseHandler[(int)fc.COMM] = HandleCommonResponse;
		messageResponseHandler[(int)fc.LOGIN] = HandleLoginResponse;
		messageResponseHandler[(int)fc.SOUL] = HandleSoulResponse;
        messageResponseHandler[(int)fc.SEVEN_LOGIN] = HandleSevenLoginInResponse;
        messageResponseHandler[(int)fc.ALLIANCE_SIGN] = HandleAllianceSignInResponse;
		messageResponseHandler[(int)fc.ALLIANCE_BASE_GROTTO] = HandleAlliancebaseGrottoResponse;
		messageResponseHandler [(int)fc.DAILY_SALE] = HandleDailySaleResponse;
		messageResponseHandler [(int)fc.ALTAR] = HandleAltarResponse;
		messageResponseHandler [(int)fc.RUST] = HandleRustJobResponse;
		messageResponseHandler [(int)fc.WORLD_BOSS] = HandleWorldBossResponse;
		messageResponseHandler [(int)fc.TROOP_ADV] = HandleTroopAdvResponse;

        commonHandleSocketEventList[(int)fc.CITY] = new Dictionary<int, HandleSocketCommonData>();
        commonHandleSocketEventList[(int)fc.CITY].Add((int)city_fun_code.CHANGE_WALL_MODE, HandleCityDefenseChange);

		// A function code of 0 registers just the key fp << 10, so IsEmptyMessageOk for the same
		// feature with any other function code does not match it.
		RegisterEmptyMessage ((int)fc.ALLIANCE_SIGN, 0);
		RegisterEmptyMessage ((int)fc.SEVEN_LOGIN, (int)ServiceDefine.FModSevenDay.INFO_FEATURE);
		RegisterEmptyMessage ((int)fc.SOUL, (int)proto_df.GAME_SOUL_FUNC_DF.SOUL_INFO_REQ);
        RegisterEmptyMessage((int)fc.ALLIANCE_BASE_GROTTO, (int)alliance_base_grotto_fun_code.CLAIM_REWARD);
		RegisterEmptyMessage ((int)fc.ALTAR, 0);
		RegisterEmptyMessage ((int)fc.LOGIN, (int)login_fun_code.HEART_BEAT);
		RegisterEmptyMessage ((int)fc.WORLD_BOSS,(int)world_boss_fun_code.OPEN);
		RegisterEmptyMessage ((int)fc.WORLD_BOSS,(int)world_boss_fun_code.JOIN_TASK);
		RegisterEmptyMessage ((int)fc.WORLD_BOSS,(int)world_boss_fun_code.QUIT_TASK);
		RegisterEmptyMessage ((int)fc.WORLD_BOSS,(int)world_boss_fun_code.INSPIRE);
		RegisterEmptyMessage ((int)fc.TROOP_ADV,0);
	}

	private void RegisterEmptyMessage(int fp, int fpc)
	{
		// Packs both codes into one int, for example fp 3 and fpc 5 give 3072 | 5 = 3077. Keys
		// stay distinct only while fpc is below 1024.
		int key = fp << 10 | fpc;
		emptyIsOkMessageList[key] = 1;
	}

	public bool IsEmptyMessageOk(int fp, int fpc)
	{
		// Logs a warning on every query, whether or not the pair is registered.
		Debuger.LogWarning ("emptymessage , fp : " + fp + ", fpc : " + fpc);
		int key = fp << 10 | fpc;
		return emptyIsOkMessageList.ContainsKey (key);
	}

	public void CheckTimeOut()
	{
		// The expired id is only remembered during the loop, because removing a dictionary entry
		// while enumerating its keys would throw.
		long removeKey = -1;
		foreach (long messageId in requestList.Keys)
		{
			// Each call adds one to every request it visits. Requests enumerated after the first
			// expired one are not advanced on that call.
			requestList[messageId].seconds = requestList[messageId].seconds + 1;
			if (!requestList[messageId].hasTimeOut && requestList[messageId].seconds > MAX_TIMEOUT_DURATION)
			{
				removeKey = messageId;
				break;
			}
		}
		// Only one request expires per call. An id of 0 or below is never expired here.
		if (removeKey > 0)
		{
			SocketRequestVO vo = requestList[removeKey];
			// A code of -1 marks a request without feature codes, so no analytics event is sent
			// for it.
			if (vo != null && vo.fpc != -1 && vo.fp != -1)
			{
				GATA.SetEvent ("socket_timeout", vo.fp.ToString () + "_" + vo.fpc.ToString ());
			}
			if (onHasRequestTimeOut != null)
			{
				onHasRequestTimeOut ();
			}
			// This must run before Remove, since OnExecuteRequestFail finds the request by its id
			// in requestList.
			OnExecuteRequestFail(removeKey);
			requestList[removeKey].hasTimeOut = true;
			requestList.Remove(removeKey);
		}
	}

	/// <summary>
	/// Runs the fail callback of the pending request without removing it.
	/// </summary>
	/// <param name="messageId">Message identifier.</param>
	public void OnExecuteRequestFail(long messageId)
	{
		// Passes false so the entry survives; CheckTimeOut removes it itself afterwards.
		SocketRequestVO vo = GetRequestVO(messageId, false);
		if (vo != null && vo.onFailCallBack != null)
		{
			vo.onFailCallBack();
		}
	}

	private HandleSocketCommonData GetCommonHandler(int fc, int fpc)
	{
		// Returns null with an error log when either level is missing, and HandleCommonMessage
		// then skips the handler but still shows any message text.
		if (!commonHandleSocketEventList.ContainsKey(fc))
		{
			Debuger.LogError("not register socket message handle func for fc : " + fc);
			return null;
		}
		if (!commonHandleSocketEventList[fc].ContainsKey(fpc))
		{
			Debuger.LogError("not register socket message handle func for fpc : " + fpc);
			return null;
		}
		return commonHandleSocketEventList[fc][fpc];
	}

	public void RegisterRequest(long messageId, SocketRequestVO vo)
	{
		requestList[messageId] = vo;
	}

	public void UnRegisterRequest(long messageId)
	{
		requestList.Remove(messageId);
	}

	/// <summary>
	/// delete vo for default
	/// </summary>
	/// <returns>The request VO.</returns>
	private SocketRequestVO GetRequestVO(long messageId, bool delete = true)
	{
		SocketRequestVO vo = null;
		requestList.TryGetValue(messageId, out vo);
                
		// Feature handlers use the default and consume the request. Dispatch and
		// OnExecuteRequestFail only peek.
		if(delete) requestList.Remove(messageId);

		if (vo == null) Debuger.LogWarning("cannot get socket request for messageId : " + messageId);

		return vo;
	}

	/// <summary>
	/// Filter the specified message.
	/// 
	/// if true, means this message need to be filtered.
	/// else, do normal
	/// </summary>
	/// <param name="message">Message.</param>
	public bool Filter(NetMessage message)
	{
		if (message.messageId == 0) // no messageId, do normal
		{
			return false;
		}
		
		long lastMaxMessageId = 0;
		// Uses the same packing as the empty-message keys, so ids are compared per feature and
		// function pair.
		int key = (message.featureCode << 10) | message.featureFunCode;
		featureFunCodeMaxMessageId.TryGetValue (key, out lastMaxMessageId);
		// For example, after id 5 for a pair, a later id 3 or 5 for that pair is dropped, while id
		// 6 passes and becomes the new maximum. Clear resets these maxima.
		if (message.messageId <= lastMaxMessageId) 
		{
			//filter
			Debuger.LogError ("filter message : " + message.featureCode + " : " + message.featureFunCode);
			return true;
		}
		featureFunCodeMaxMessageId [key] = message.messageId;
		return false;
	}

	public void Dispatch(object sender, DefaultSocketConnection.SocketMessageEventArgs args)
	{
		NetMessage message = args.Message;
		long messageId = message.messageId;

		Debuger.LogWarning ("fc : " + message.featureCode + ", fpc : " + message.featureFunCode + ", messageId : " + messageId);

		// Peeks without removing, so the feature handler called below can still consume the
		// request.
		SocketRequestVO vo = GetRequestVO (messageId, false);
		if (vo == null)
		{
			Debuger.LogWarning (message.featureCode + " : " + message.featureFunCode);
		}
		if (vo != null && vo.showLoading)
		{
			MainContainer.Instance.screenLoading.Visible = false;
		}

		int fc = message.featureCode;

		HandleMessageResponse responeHander = null;
		messageResponseHandler.TryGetValue (fc, out responeHander);
		if (responeHander == null)
		{
			// Hidden here as well, because no handler will run to finish the request.
			MainContainer.Instance.screenLoading.Visible = false;
			Debuger.LogError ("message is not dispatch : " + message.ToString ());
			return;
		}

		responeHander (message);
	}

	private void HandleCommonMessage(bool bSuc, int featureCode, int featureFunCode, long messageId, string message = "")
	{
		// Consumes the pending request. If it is gone, for example after a timeout, neither the
		// handler nor the message text is shown.
		global::SocketRequestVO vo = GetRequestVO(messageId);
		if (vo == null)
		{
			return;
		}
		HandleSocketCommonData socketCommonData = GetCommonHandler(featureCode, featureFunCode);
		if (socketCommonData != null)
		{
			socketCommonData(bSuc, vo);
		}
		if (!String.IsNullOrEmpty (message)) 
		{
			ConfirmationVO confirmationVO = new ConfirmationVO (message, String.Empty, true, ConfirmationVO.CONFIRM_BIT, String.Empty, null, null);
			ApplicationFacade.Instance.SendNotification ("showConfirmation", confirmationVO);
		}
	}
    /// <summary>
    /// handle Callback With Request Param,when the Socket call back success
    /// </summary>
    /// <param name="bSuc"></param>
    /// <param name="request"></param>
	private void HandlerCallbackWithRequestParam(bool bSuc, SocketRequestVO request)
	{
		// Passes the original request's param, not reply data, to the success callback.
		if (bSuc && request != null && request.onSucCallBack != null)
		{
			request.onSucCallBack (request.param);
		}
	}
	/// <summary>
	/// handle City Defense Change, when are change the  city Defense 
	/// </summary>
	/// <param name="bSuc"></param>
	/// <param name="request"></param>
	private void HandleCityDefenseChange(bool bSuc, SocketRequestVO request)
	{
		if (bSuc && request != null)
		{

			// Assumes the request was sent with a ChangeWallModeReq as its param. The city's
			// defense mode is taken from the request, since the reply is a plain OK.
			city.ChangeWallModeReq forceWall = request.param as city.ChangeWallModeReq;
			CityProxy.instance.City.defense_mode = (int)forceWall.wall_mode;
			if (request.onSucCallBack!=null)
				request.onSucCallBack(Convert.ToInt32(forceWall.wall_mode));
		}
	}
	/// <summary>
	/// Handles the message response
	/// </summary>
	/// <param name="message">Message.</param>
	private void HandleMsg(comm.Msg message)
	{
		string content = String.Empty;
		if (message.msg_type == comm.MsgType.STR)
		{
			content = message.msg;
		}
		else if (message.msg_type == comm.MsgType.I18N)
		{
			//build params
			List<comm.I18nArg> args = message.i18n_args;
			Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
			// Dictionary.Add throws if two arguments share a key.
			for (int i = 0; i < args.Count; i++)
			{
				param.Add(args[i].key, args[i].value);
			}
			// I18N messages treat msg as a translation key, filled in with the collected
			// arguments.
			content = DI18n.T(message.msg, param);
		}
		if (!String.IsNullOrEmpty(content) )  
		{
			ConfirmationVO confirmationVO =
				new ConfirmationVO(content, String.Empty, true, ConfirmationVO.CONFIRM_BIT, String.Empty, null, null);
			ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
		}
	}
	private void HandleLoginResponse(NetMessage message)
	{
		// Only LOGIN2 is decoded; for any other login function code the pending request stays in
		// requestList until it times out or Clear runs.
		if (message.featureFunCode == (int)login_fun_code.LOGIN2)
		{
			using (MemoryStream ms = new MemoryStream (message.Payload))
			{
				login.Login2Res res = ProtoBuf.Serializer.Deserialize<login.Login2Res>(ms);
				global::SocketRequestVO vo = GetRequestVO(message.messageId);
				if (vo == null)
				{
					return;
				}

				if (vo.onSucCallBack != null)
				{
					vo.onSucCallBack(res);
				}
			}
		}
	}
	private void HandleCommonResponse(NetMessage message)
	{
		if (message.featureCode == (int)fc.COMM)
		{
			using (MemoryStream ms = new MemoryStream (message.Payload))
			{
				// The reply's own message id is not used here; req_mid inside the payload
				// identifies the request being answered.
				if (message.featureFunCode == (int)comm_fun_code.OK)
				{
					comm.OkRes res = ProtoBuf.Serializer.Deserialize<comm.OkRes>(ms);
					string content = string.Empty;
					// Text is resolved only when msg is non-empty, and an empty result shows no
					// confirmation.
					if (!string.IsNullOrEmpty (res.msg))
					{
						if (res.msg_type == comm.MsgType.STR)
						{
							content = res.msg;
						}
						else if (res.msg_type == comm.MsgType.I18N)
						{
							//build params
							List<comm.I18nArg> args = res.i18n_args;
							Dictionary<string, System.Object> param = new Dictionary<string, System.Object> ();
							for (int i = 0; i < args.Count; i++)
							{
								param.Add (args [i].key, args [i].value);
							}
							content = DI18n.T (res.msg, param);
						}
					}
					HandleCommonMessage (true, (int)res.req_fc, (int)res.req_fpc, (long)res.req_mid, content);
				}
				else if (message.featureFunCode == (int)comm_fun_code.ERR)
				{
					// Same text resolution as for OK, but the common handler receives false.
					comm.ErrRes res = ProtoBuf.Serializer.Deserialize<comm.ErrRes>(ms);
					string content = string.Empty;
					if (!string.IsNullOrEmpty(res.msg))
					{
						if (res.msg_type == comm.MsgType.STR)
						{
							content = res.msg;
						}
						else if (res.msg_type == comm.MsgType.I18N)
						{
							//build params
							List<comm.I18nArg> args = res.i18n_args;
							Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
							for (int i = 0; i < args.Count; i++)
							{
								param.Add(args[i].key, args[i].value);
							}
							content = DI18n.T(res.msg, param);
						}
					}
					HandleCommonMessage(false, (int)res.req_fc, (int)res.req_fpc, (long)res.req_mid, content);
				}
			}
		}
	}
	private void HandleSevenLoginInResponse(NetMessage message)
	{
		// The stream is disposed when this block ends, so the proxy must read it before returning.
		using (MemoryStream ms = new MemoryStream(message.Payload))
		{
			SocketRequestVO vo = GetRequestVO(message.messageId);
			if (vo == null)
			{
				return;
			}
			SevenLoginRewardProxy.Instance.HandleSevenLoginResponse(message, vo, ms);
		}
	}
	private void HandleAllianceSignInResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream(message.Payload))
		{
			// The request may be null here and is passed to the proxy as is, unlike the handlers
			// that return early.
			SocketRequestVO vo = GetRequestVO(message.messageId);
			AllianceSignInProxy.Instance.HandleAllianceSignInResponse (message, vo, ms);
		}
	}
	private void HandleSoulResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream(message.Payload))
		{
			SocketRequestVO vo = GetRequestVO(message.messageId);

			if (vo == null)
			{
				return;
			}
            
			SoulProxy.Instance.HandleSocketMessageResponse (message, vo, ms);
		}
	}

	private void HandleAlliancebaseGrottoResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream(message.Payload))
		{
			SocketRequestVO vo = GetRequestVO(message.messageId);
			if (vo == null)
			{
				return;
			}

			GrottoProxy.Instance.HandleAlliancebaseGrottoResponse (message, vo, ms);
		}
	}

	private void HandleDailySaleResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream(message.Payload))
		{
			SocketRequestVO vo = GetRequestVO(message.messageId);
			if (vo == null)
			{
				return;
			}
			
			DailySaleProxy.Instance.HandleDailySaleRespone(message, vo, ms);
		}
	}

	private void HandleAltarResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream (message.Payload)) 
		{
			SocketRequestVO vo = GetRequestVO (message.messageId);
			// No null check, so the proxy receives whatever GetRequestVO returned, including null.
			SanctuaryProxy.Instance.HandleSocketRespone (message, vo, ms);
		}
	}

	private void HandleRustJobResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream (message.Payload)) 
		{
			SocketRequestVO vo = GetRequestVO (message.messageId);
			RustProxy.Instance.HandleSocketRespone (message, vo, ms);
		}
	}
	
	private void HandleWorldBossResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream (message.Payload)) 
		{
			SocketRequestVO vo = GetRequestVO (message.messageId);
			WorldBossProxy.Instance.HandleWorldBossResponse (message, vo, ms);
		}
	}

	private void HandleTroopAdvResponse(NetMessage message)
	{
		using (MemoryStream ms = new MemoryStream (message.Payload)) 
		{
			SocketRequestVO vo = GetRequestVO (message.messageId);
			// Looked up by name on each reply; the as cast yields null if that name holds no
			// TroopUpgradeProxy.
			TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
			proxy.HandleAdvSocketMessage (message, vo, ms);
		}
	}

	public bool Clear()
	{
		// Resets the duplicate filter so earlier ids are accepted again; handler tables and the
		// empty-message list are kept.
		featureFunCodeMaxMessageId.Clear ();
		if (requestList.Count > 0)
        {
            requestList.Clear();
            // Returns true only when some requests were still pending.
            return true;
        }
        return false;
    }
}
