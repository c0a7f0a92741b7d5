/*
 * Holds alliance base data for the alliance store and fetches the base history log from the
 * server. GetAllianceBaseHistoryInfo stores the parsed log in historyInfo and only then opens the
 * store dialog, which can read it through BaseHistoryInfo. Access usually goes through Instance,
 * which looks up the proxy registered with the facade.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class AllianceStoreProxy : Proxy
{		
		public new const string NAME = "AllianceStoreProxy";
		private static AllianceStoreProxy _allianceStoreProxy;
		public AllianceBaseHistory historyInfo;
		public AllianceBaseInfo AllianceBaseVO;
		
		public AllianceStoreProxy() : base(NAME)	{}

		public static AllianceStoreProxy Instance {
			get {
				// The lookup result is cached; if the proxy is not yet registered, the lookup
				// gives null and is retried on the next access.
				if (_allianceStoreProxy == null)
				{
					_allianceStoreProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as AllianceStoreProxy;
				}
                return _allianceStoreProxy;
			}
		}

    public void GetAllianceBaseHistoryInfo()
    {
      // The log is stored before the dialog opens so the dialog sees it; no failure callback is
      // passed, so on error nothing is stored or opened.
      System.Action<AllianceBaseHistory> success = (AllianceBaseHistory obj) =>
        {
          DialogsProxy dProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
          historyInfo = obj;
          dProxy.OpenDialog("allianceStoreDialog", null, false);
        };
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      // Requires the player to be in an alliance, since alliance is dereferenced here.
      parameters["alliance_id"] = PlayerProxy.Instance.PlayerVO.alliance.id.ToString();
      string url = "alliance_bases/logs.json";
      DServerConnection.instance.Get<AllianceBaseHistory>(url, parameters, success, null, true, true, false);
    }

    public AllianceBaseInfo BaseInfo()
    {
      return AllianceBaseVO;
    }

    public AllianceBaseHistory BaseHistoryInfo()
    {
      return historyInfo;
    }

    public void GetCurrentExpBackValue()
    {
    }

    public class AllianceBaseHistory : BaseVO
    {
      public List<Result> result;
      public bool status;
      public class Result
      {
        public string log_type;
        public string player_name;
        public int value;
        public string robject;
        public string time;
      }
    }

    public class AllianceBaseInfo : BaseVO
    {
      public Result result;
      public bool status;
      public class Result
      {
        public Dictionary<string, int> resources;
        public Dictionary<string, int> items;
      }
    }
}
