/*
 * Routes HTTP requests either to canned local answers or to the base connection, and runs a Tick
 * event that delivers those local answers later. SendRequest first checks offline mode against the
 * regex keys registered with RegisterOfflineURL. It then checks whether the onboarding flag is
 * unset and the URL is a manifest request. Either local answer is queued as a one-shot Tick
 * handler, so the caller's callback runs on a later OnTick and not inside SendRequest. Any other
 * request goes to the base class unchanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class DServerConnection : DefaultServerConnection {
    /// <summary>
    /// Set in Awake, or by the instance getter, which creates a new GameObject on first access.
    /// </summary>
    private static DServerConnection _instance;
	
	public delegate string OfflineRequestResponseCallback(string url, IDictionary<string, string> requestParams = null);
	
	
	private bool offlineMode = false;
	
	/// <summary>
	/// Keys are regex patterns matched against request URLs; each value builds the response body
	/// from the URL and parameters.
	/// </summary>
	private Dictionary<string, OfflineRequestResponseCallback> offlineURLMapping = new Dictionary<string, OfflineRequestResponseCallback>();
	
	public event EventHandler Tick;
	
	new void Awake() {
		base.Awake();
		// CheckRequest is only named here, so its meaning comes from the base class; OnTick fires
		// the Tick event that delivers queued local responses.
		InvokeRepeating("CheckRequest", 0f, 1f);
		InvokeRepeating("OnTick", 0.001f, 0.001f);
		DServerConnection._instance = this;
		DontDestroyOnLoad(this);
	}

    public static DServerConnection instance {
        get {
            if (DServerConnection._instance == null) {
                DServerConnection._instance = new GameObject("DServerConnection").AddComponent<DServerConnection>();
            }
            return DServerConnection._instance;
        }
    }
	
	public static void ClearInstance() {
		Destroy(DServerConnection._instance.gameObject);
		DServerConnection._instance = null;
	}
	
	public bool OfflineMode {
		get {
			return offlineMode;
		}
		set {
			offlineMode = value;
		}
	}
	
	/// <summary>
	/// Offline answers are checked before the bundled-manifest answer, so a registered pattern wins
	/// even for manifest URLs.
	/// </summary>
	override public void SendRequest<T>(string url, IDictionary<string, string> dic = null, DRequestMethodType method = DRequestMethodType.GET, Action<T> completeCallBack = null, ErrorCallBack errorCallBack = null, bool screenLoadingFlag = true, bool retryFlag = true, bool autoRetry = true, bool retryPopupHasCloseButton = true) {
		string finalURL = url;
		IDictionary<string, string> finalDic = dic;
		if (offlineMode) {
			string urlOfflineMatch = SearchFinalURLOfflineMatch(finalURL);
			if (urlOfflineMatch != null) {
				EventHandler handler = null;
				// The handler removes itself after one call, so each queued response is delivered
				// once; a delegate list being invoked is not changed by the removal.
				handler = (sender, e) => {
					ProcessReceivedBody<T>(offlineURLMapping[urlOfflineMatch](finalURL, finalDic), false, completeCallBack, errorCallBack);
					Tick -= handler;
				};
				Tick += handler;
				return;
			}
		}
		// Example: "x/manifest/units" matches, while "x/manifest/items_manifest" is excluded and
		// goes to the server.
		if (!ApplicationVO.fte_complete && (url.IndexOf("manifest/") >= 0 && url.IndexOf("general_manifest") < 0 && url.IndexOf("set_armors") < 0 && url.IndexOf("items_manifest") < 0 && url.IndexOf("alliance_base_manifest") < 0)) {
			TextAsset manifestAsset = Resources.Load("manifest") as TextAsset;
			EventHandler handler = null;
			handler = (object sender, EventArgs e) => {
				// For byte[] requests the raw asset bytes skip ProcessReceivedBody and go straight
				// to the callback.
				if (typeof (T) == typeof (byte[])) {
					(completeCallBack as Action<byte[]>)(manifestAsset.bytes);
				} else {
					ProcessReceivedBody<T>(manifestAsset.text, false, completeCallBack, errorCallBack);
				}
				Tick -= handler;
			};
			Tick += handler;
			return;
		}
		
		base.SendRequest<T>(url, dic, method, completeCallBack, errorCallBack, screenLoadingFlag, retryFlag, autoRetry, retryPopupHasCloseButton);
		
	}
	
	/// <summary>
	/// Returns the first key that matches in the dictionary's enumeration order, or null if none
	/// matches.
	/// </summary>
	protected string SearchFinalURLOfflineMatch(string finalURL) {
		foreach (var urlOfflineMatch in offlineURLMapping.Keys) {
			if (new Regex(urlOfflineMatch).IsMatch(finalURL)) {
				return urlOfflineMatch;
			}
		}
		return null;
	}
	
	public void RegisterOfflineURL(string url, OfflineRequestResponseCallback requestResponseCallback) {
		offlineURLMapping[url] = requestResponseCallback;
	}
	
	public void UnregisterOfflineURL(string url) {
		// Lookup is by exact pattern string, not by regex match.
		if (!IsURLRegistredAsOffline(url)) {
			throw new ArgumentException("Not registred", "url");
		}
		offlineURLMapping.Remove(url);
	}
	
	public bool IsURLRegistredAsOffline(string url) {
		return offlineURLMapping.ContainsKey(url);
	}
	
	void OnTick() {
		if (Tick != null) {
			Tick(this, EventArgs.Empty);
		}
	}

    public void RateCallBack(string s) {
        // The status is stored with a "8.3.0_" prefix; only "2" also records the rater pop time.
        GameSettings.SetRateStatus("8.3.0_" + s);
        if (s == "1") {
        } else if (s == "2") {
            GameSettings.SetPopRaterTime();
        } else if (s == "3") {
        }
        PlayerProxy.Instance.SaveLogs(ApplicationVO.enter_app_rater, s);
    }
}
