using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JsonFx.Json;

public enum DRequestMethodType
{
	GET,
	POST,
	PUT,
	DELETE,
}

/// <summary>
/// The HTTP side of the game: JSON requests to the game server through WWW. A relative url is sent
/// to ApplicationVO.apiServer (the "server" of get_server plus "api/"), parameters go in the query
/// of a GET and in the form of the other methods (PUT and DELETE as a POST with "_method"). The reply
/// is read as T (raw bytes when T is byte[]) and handed to the complete callback. A failed request
/// goes to the error callback when there is one; otherwise, when retryFlag is set, a refusal the
/// server answered is shown, and a request that got no answer is retried (automatically a few
/// times, then from a retry dialog).
/// </summary>
public class DefaultServerConnection : MonoBehaviour
{
	/// <summary>
	/// Environment setting that points the client at its server, e.g. "http://127.0.0.1:8080/":
	/// requests addressed to the placeholder host of the code go to it instead.
	/// </summary>
	public const string SERVER_SETTING = "GAME_SERVER";
	/// <summary>
	/// The confirmationType of the dialogs that tell of a network error; closing one stops the
	/// current guidance task (HandleNetErrorConfirmationCloseButtonClickCommand).
	/// </summary>
	public const string NETWORK_ERROR = "networkError";
	private const string PLACEHOLDER_HOST = "www.gameserver.example";

	private const float REQUEST_TIMEOUT = 30f;
	private const int MAX_AUTO_RETRY = 3;
	private const float AUTO_RETRY_DELAY = 1f;

	private class Request
	{
		public string url;
		public IDictionary<string, string> dic;
		public DRequestMethodType method;
		public bool appendSessionID;
		public bool appendAppVersion;
		public bool isIgnoreStatus;
		public bool screenLoadingFlag;
		public bool retryFlag;
		public bool autoRetry;
		public bool retryPopupHasCloseButton;
		public int retries;
		public float startedAt;
		public bool timedOut;
		public Action send;
	}

	private List<Request> pendingRequests = new List<Request>();
	private int screenLoadingCount;

	protected void Awake()
	{
		pendingRequests.Clear();
		screenLoadingCount = 0;
	}

	public void Get<T>(string url, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, null, DRequestMethodType.GET, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public void Get<T>(string url, IDictionary<string, string> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, dic, DRequestMethodType.GET, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public void Post<T>(string url, IDictionary<string, string> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true, bool retryPopupHasCloseButton = true)
	{
		SendRequest<T>(url, dic, DRequestMethodType.POST, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry, retryPopupHasCloseButton);
	}

	/// <summary>
	/// A post that shows no loading screen when dontShowCover is set. Replies are never cached, so
	/// dontCache changes nothing.
	/// </summary>
	public void Post<T>(string url, IDictionary<string, string> dic, Action<T> completeCallBack, bool dontCache, bool dontShowCover)
	{
		SendRequest<T>(url, dic, DRequestMethodType.POST, completeCallBack, null, !dontShowCover);
	}

	public void Put<T>(string url, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, null, DRequestMethodType.PUT, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public void Put<T>(string url, IDictionary<string, string> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, dic, DRequestMethodType.PUT, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public void Delete<T>(string url, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, null, DRequestMethodType.DELETE, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public void Delete<T>(string url, IDictionary<string, string> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		SendRequest<T>(url, dic, DRequestMethodType.DELETE, completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	/// <summary>
	/// A url without scheme is a path of the game's API (ApplicationVO.apiServer).
	/// </summary>
	public virtual void SendRequest<T>(string url, IDictionary<string, string> dic = null, DRequestMethodType method = DRequestMethodType.GET, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool screenLoadingFlag = true, bool retryFlag = true, bool autoRetry = true, bool retryPopupHasCloseButton = true)
	{
		if (url.IndexOf("://", StringComparison.Ordinal) < 0)
		{
			url = ApplicationVO.apiServer + url;
		}
		SendGeneralRequest<T>(url, dic, method, completeCallBack, errorCallBack, true, true, false, screenLoadingFlag, retryFlag, autoRetry, retryPopupHasCloseButton);
	}

	/// <summary>
	/// Sends to the url as given. appendSessionID and appendAppVersion add "_session_id" and
	/// "game_version" to the parameters; with isIgnoreStatus a reply with an HTTP error status is read
	/// like a good one.
	/// </summary>
	public void SendGeneralRequest<T>(string url, IDictionary<string, string> dic, DRequestMethodType method, Action<T> onSuccess, ErrorCallBack onFailure = null, bool appendSessionID = true, bool appendAppVersion = true, bool isIgnoreStatus = false, bool screenLoadingFlag = true, bool retryFlag = true, bool autoRetry = true, bool retryPopupHasCloseButton = true)
	{
		Request request = new Request();
		request.url = url;
		request.dic = dic;
		request.method = method;
		request.appendSessionID = appendSessionID;
		request.appendAppVersion = appendAppVersion;
		request.isIgnoreStatus = isIgnoreStatus;
		request.screenLoadingFlag = screenLoadingFlag;
		request.retryFlag = retryFlag;
		request.autoRetry = autoRetry;
		request.retryPopupHasCloseButton = retryPopupHasCloseButton;
		request.send = () => StartCoroutine(Send<T>(request, onSuccess, onFailure));
		request.send();
	}

	private IEnumerator Send<T>(Request request, Action<T> completeCallBack, ErrorCallBack errorCallBack)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if (request.dic != null)
		{
			foreach (KeyValuePair<string, string> pair in request.dic)
			{
				parameters[pair.Key] = pair.Value;
			}
		}
		if (request.appendSessionID && !string.IsNullOrEmpty(ApplicationVO.sessionId) && !parameters.ContainsKey("_session_id"))
		{
			parameters["_session_id"] = ApplicationVO.sessionId;
		}
		if (request.appendAppVersion && !parameters.ContainsKey("game_version"))
		{
			parameters["game_version"] = "8.3.0";
		}
		if (request.method == DRequestMethodType.PUT || request.method == DRequestMethodType.DELETE)
		{
			parameters["_method"] = request.method.ToString().ToLower();
		}

		string url = ServerURL(request.url);
		string form = EncodeParameters(parameters);
		WWW www;
		if (request.method == DRequestMethodType.GET)
		{
			if (form.Length > 0)
			{
				url += (url.IndexOf('?') < 0 ? "?" : "&") + form;
			}
			www = new WWW(url);
		}
		else
		{
			www = new WWW(url, Encoding.UTF8.GetBytes(form));
		}

		if (request.screenLoadingFlag)
		{
			showScreenLoading(true, false);
		}
		request.timedOut = false;
		request.startedAt = Time.realtimeSinceStartup;
		pendingRequests.Add(request);
		while (!www.isDone && !request.timedOut)
		{
			yield return null;
		}
		pendingRequests.Remove(request);

		bool failed = request.timedOut || (www.error != null && !(request.isIgnoreStatus && www.bytes.Length > 0));
		if (failed)
		{
			if (request.screenLoadingFlag)
			{
				showScreenLoading(false, false);
			}
			ErrorVO answer = request.timedOut ? null : ReadError(Encoding.UTF8.GetString(www.bytes));
			ErrorVO error = answer ?? new ErrorVO(request.timedOut ? "timeout" : www.error);
			Debuger.LogWarning("request failed : " + url + " : " + error.result.title);
			// A refusal: the server answered a client error (4xx) with its error reply.
			OnRequestFailed(request, error, errorCallBack, answer != null && www.error.StartsWith("4", StringComparison.Ordinal));
			yield break;
		}

		if (typeof(T) == typeof(byte[]))
		{
			if (request.screenLoadingFlag)
			{
				showScreenLoading(false, false);
			}
			if (completeCallBack != null)
			{
				(completeCallBack as Action<byte[]>)(www.bytes);
			}
			yield break;
		}
		ProcessReceivedBody<T>(Encoding.UTF8.GetString(www.bytes), request.screenLoadingFlag, completeCallBack, errorCallBack);
	}

	/// <summary>
	/// Reads a reply body as T and hands it on; screenLoadingFlag hides the loading screen the
	/// request showed. A body that does not read as T goes to the error callback. The timestamp of
	/// a reply sets the server clock (ApplicationVO.CurrentServerTime), and its player_rubies, when
	/// it has them, the player's ruby balance.
	/// </summary>
	protected void ProcessReceivedBody<T>(string body, bool screenLoadingFlag, Action<T> completeCallBack, ErrorCallBack errorCallBack)
	{
		if (screenLoadingFlag)
		{
			showScreenLoading(false, false);
		}
		T vo;
		try
		{
			vo = JsonReader.Deserialize<T>(body);
		}
		catch (Exception e)
		{
			Debuger.LogError("cannot read reply as " + typeof(T).Name + " : " + e.Message + "\n" + body);
			if (errorCallBack != null)
			{
				errorCallBack(new ErrorVO(e.Message));
			}
			return;
		}
		// Replies carry the server's clock; some the player's ruby balance.
		BaseVO baseVO = vo as BaseVO;
		if (baseVO != null && baseVO.timestamp > 0)
		{
			ApplicationVO.CurrentServerTime = baseVO.timestamp;
		}
		if (baseVO != null && baseVO.player_rubies >= 0 && PlayerProxy.Instance.PlayerVO != null)
		{
			PlayerProxy.Instance.PlayerVO.rubies = baseVO.player_rubies;
			ApplicationFacade.Instance.SendNotification("updateRuby");
		}
		if (completeCallBack != null)
		{
			completeCallBack(vo);
		}
	}

	/// <summary>
	/// refused: the server's refusal is its answer, never sent again on its own; the main scene
	/// shows it as the game shows errors (a request sent without retries too), the loading scene
	/// in its retry dialog.
	/// </summary>
	private void OnRequestFailed(Request request, ErrorVO error, ErrorCallBack errorCallBack, bool refused)
	{
		if (errorCallBack != null)
		{
			errorCallBack(error);
			return;
		}
		if (refused && MainContainer.Instance != null)
		{
			ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(error.result.title));
			return;
		}
		if (!request.retryFlag)
		{
			return;
		}
		if (request.autoRetry && !refused)
		{
			if (request.retries < MAX_AUTO_RETRY)
			{
				request.retries++;
				StartCoroutine(RetryLater(request));
				return;
			}
			ApplicationFacade.Instance.SendNotification("autoRetryEnd");
		}

		ConfirmationVO confirmationVO = new ConfirmationVO(error.result.title, string.Empty, request.retryPopupHasCloseButton,
			ConfirmationVO.CONFIRM_BIT, string.Empty,
			delegate {
				request.retries = 0;
				request.send();
			},
			delegate {
				ApplicationFacade.Instance.SendNotification("SERVER_RETRY_DIALOG_CLOSED");
			});
		confirmationVO.confirmationType = NETWORK_ERROR;
		// The loading scene has its own retry dialog, with no close (nothing there hears
		// SERVER_RETRY_DIALOG_CLOSED): its OK is the way on. The main scene uses the confirmation dialog.
		if (MainContainer.Instance == null)
		{
			confirmationVO.hasCloseButton = false;
			ApplicationFacade.Instance.SendNotification(Constants.OpenRetryDialog, confirmationVO);
		}
		else
		{
			ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
		}
	}

	private IEnumerator RetryLater(Request request)
	{
		yield return new WaitForSeconds(AUTO_RETRY_DELAY);
		request.send();
	}

	/// <summary>
	/// Invoked every second: requests that have waited longer than REQUEST_TIMEOUT fail.
	/// </summary>
	protected void CheckRequest()
	{
		float now = Time.realtimeSinceStartup;
		foreach (Request request in pendingRequests)
		{
			if (now - request.startedAt > REQUEST_TIMEOUT)
			{
				request.timedOut = true;
			}
		}
	}

	/// <summary>
	/// Shows or hides the loading screen of the main scene. Requests count their loading screens,
	/// so it stays up while any of them waits; force sets it as asked.
	/// </summary>
	public void showScreenLoading(bool show, bool force)
	{
		if (force)
		{
			screenLoadingCount = show ? 1 : 0;
		}
		else
		{
			screenLoadingCount = Math.Max(0, screenLoadingCount + (show ? 1 : -1));
		}
		MainContainer mainContainer = MainContainer.Instance;
		if (mainContainer != null && mainContainer.screenLoading != null)
		{
			mainContainer.screenLoading.Visible = screenLoadingCount > 0;
		}
	}

	/// <summary>
	/// The server's error reply; null when the body is none.
	/// </summary>
	private static ErrorVO ReadError(string body)
	{
		if (!string.IsNullOrEmpty(body))
		{
			try
			{
				ErrorVO vo = JsonReader.Deserialize<ErrorVO>(body);
				if (vo != null && vo.result != null && vo.result.title != null)
				{
					return vo;
				}
			}
			catch (Exception)
			{
			}
		}
		return null;
	}

	/// <summary>
	/// The url with the placeholder host replaced by the server of the GAME_SERVER setting, when set.
	/// </summary>
	public static string ServerURL(string url)
	{
		string server = Environment.GetEnvironmentVariable(SERVER_SETTING);
		if (string.IsNullOrEmpty(server))
		{
			return url;
		}
		foreach (string scheme in new string[] { "http://", "https://" })
		{
			string prefix = scheme + PLACEHOLDER_HOST + "/";
			if (url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				return server.TrimEnd('/') + "/" + url.Substring(prefix.Length);
			}
		}
		return url;
	}

	private static string EncodeParameters(Dictionary<string, string> parameters)
	{
		StringBuilder builder = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in parameters)
		{
			if (builder.Length > 0)
			{
				builder.Append('&');
			}
			builder.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
		}
		return builder.ToString();
	}
}

/// <summary>
/// Posts of nested parameters (a record of fields under a name), sent as "name[field]" form
/// fields. Extensions, so a request with null parameters still picks the plain form.
/// </summary>
public static class DefaultServerConnectionNestedPost
{
	public static void Post<T>(this DefaultServerConnection connection, string url, IDictionary<string, IDictionary<string, string>> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true, bool retryPopupHasCloseButton = true)
	{
		connection.Post<T>(url, Flat(dic), completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry, retryPopupHasCloseButton);
	}

	public static void Get<T>(this DefaultServerConnection connection, string url, IDictionary<string, IDictionary<string, string>> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		connection.Get<T>(url, Flat(dic), completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public static void Put<T>(this DefaultServerConnection connection, string url, IDictionary<string, IDictionary<string, string>> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		connection.Put<T>(url, Flat(dic), completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	public static void Delete<T>(this DefaultServerConnection connection, string url, IDictionary<string, IDictionary<string, string>> dic, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool showLoading = true, bool retryFlag = true, bool autoRetry = true)
	{
		connection.Delete<T>(url, Flat(dic), completeCallBack, errorCallBack, showLoading, retryFlag, autoRetry);
	}

	private static IDictionary<string, string> Flat(IDictionary<string, IDictionary<string, string>> dic)
	{
		Dictionary<string, string> flat = new Dictionary<string, string>();
		foreach (KeyValuePair<string, IDictionary<string, string>> record in dic)
		{
			foreach (KeyValuePair<string, string> field in record.Value)
			{
				flat[record.Key + "[" + field.Key + "]"] = field.Value;
			}
		}
		return flat;
	}
}
