/*
 * Sends alliance base donations to the server. Instance looks up the proxy registered with the
 * facade on first use and caches it. RequestAllianceDonateResponse posts the alliance id, donated
 * thing and amount as form fields to "alliance_bases/donate" and passes the parsed
 * AllianceDonateVO to the caller's callback.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;

public class AllianceDonateProxy : Proxy
{
	public const string NAME = "allianceDonateProxy";
	
	private static AllianceDonateProxy _allianceDonateProxy;

	public AllianceDonateProxy() : base("allianceDonateProxy")
	{
	}

	public static AllianceDonateProxy Instance
	{
		get
		{
			// While the lookup returns null the field stays null, so the lookup is tried again on
			// the next access.
			if (AllianceDonateProxy._allianceDonateProxy == null)
			{
				AllianceDonateProxy._allianceDonateProxy = (ApplicationFacade.Instance.RetrieveProxy(AllianceDonateProxy.NAME) as AllianceDonateProxy);
			}
			return AllianceDonateProxy._allianceDonateProxy;
		}
	}

	public void RequestAllianceDonateResponse(string reamid, string itemname, string amount, Action<AllianceDonateVO> callAction)
	{
		string path = "alliance_bases/donate";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["alliance_id"] = reamid;
		dictionary["thing"] = itemname;
		dictionary["amount"] = amount;
		DServerConnection.instance.Post<AllianceDonateVO>(path, dictionary, callAction, null, true, true, false, true);
	}
}
