/*
 * Builds a platform-specific offer request URL, sends it as a GET through the shared server
 * connection, and opens the offer URL from the response in the device browser. APIUrls chooses
 * develop or live endpoint values each time it is read, and OpenTrialPay picks the entry for the
 * running platform.
 */
using PureMVC.Patterns;
using System.Collections.Generic;
using System;
using UnityEngine;

public class TrialPayProxy : Proxy
{
	public const string NAME = "trialPay";
	private const string RETURN_TO_GAME_URL = "fbYOUR_FACEBOOK_APP_ID://DHD";

	private static Action<TrialPayResponse> onTrialPayResponse;
	private class TrialPayResponse
	{
		public string offerUrl;
	}

	public TrialPayProxy() : base(NAME)
	{
	}

	/// <summary>
	/// Rebuilt on every read, so the player, realm and device identifiers are read at request time.
	/// </summary>
	private Dictionary<RuntimePlatform, string> APIUrls
	{
		get
		{
			string baseURL, gameID, offerID;
			if (AltatixVersion.IsDevelopVersion)
			{
				gameID = "1058";
				baseURL = "https://payv2beta.payments.example/";
				offerID = "28";
			}
			else
			{
				gameID = "107";
				baseURL = "https://payv2.payments.example/";
				offerID = "41";
			}

			return new Dictionary<RuntimePlatform, string>()
				{
					{RuntimePlatform.IPhonePlayer, string.Format(baseURL + "api/offerurl?kabamuid={0}&fbuid={1}&offerid={2}&gameid={3}&platform={4}&serverid={5}&idfa={6}", ApplicationVO.naid, ApplicationVO.playerId, offerID, gameID, "itunes", ApplicationVO.realmId, NativeCaller.IFA())},
					{RuntimePlatform.Android, string.Format(baseURL + "api/offerurl?kabamuid={0}&fbuid={1}&offerid={2}&gameid={3}&platform={4}&serverid={5}&deviceID={6}", ApplicationVO.naid, ApplicationVO.playerId, offerID, gameID, "googleapp", ApplicationVO.realmId, NativeCaller.GetAndroidId())},
				};
		}
	}

	public void OpenTrialPay()
	{
		Action<TrialPayResponse> trialPayAction = delegate(TrialPayResponse response)
		{
			// Only iPhone appends the return URL; on platforms other than iPhone and Android this
			// callback opens nothing.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.OpenURL(response.offerUrl + "&tp_return_url=" + RETURN_TO_GAME_URL);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL(response.offerUrl);
			}
		};
		// Throws KeyNotFoundException on any platform other than iPhone or Android, before a
		// request is sent.
		string trialPayUrl = APIUrls[Application.platform];
		DServerConnection.instance.SendGeneralRequest<TrialPayResponse>(trialPayUrl, null, DRequestMethodType.GET, trialPayAction, onFailure: null, appendSessionID: true, appendAppVersion: true, isIgnoreStatus: false);
	}
}
