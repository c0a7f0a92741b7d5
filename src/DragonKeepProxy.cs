/*
 * Acts as a PureMVC proxy for the dragon keep screen. It opens the keep dialog, forwards seeding,
 * upgrading and current-dragon queries to the DragonFeedProxy, and reads two feature flags. It
 * also holds the dragon formation, which RequestFormation fills from the server, ReplaceFormation
 * edits in memory, and SaveFormation posts back as a comma-joined string.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class DragonKeepProxy : Proxy
{
	public new const string NAME = "DragonKeepProxy";
	
	private DragonFeedProxy _dragonFeedProxy;

	public DragonKeepProxy() : base(NAME)
	{
	
	}

	public void OpenDragonKeepDialog(string dragonType, int pageIndex = 0)
	{
		// The notification goes out before the dialog is opened, so its listeners run before the
		// page VO reaches the dialog.
		SendNotification("OPEN_DRAGON_KEEP_DIALOG");
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		DragonKeepPageVO vo = new DragonKeepPageVO(dragonType, pageIndex);
		dialogsProxy.OpenDialog("dragon_keep_dialogx", vo, false);
	}

	/// <summary>
	/// Looks the proxy up in the facade on every access, so it yields null unless a proxy is
	/// registered under NAME.
	/// </summary>
	public static DragonKeepProxy Instance{
		get{
			return ApplicationFacade.Instance.RetrieveProxy(DragonKeepProxy.NAME) as DragonKeepProxy;
		}
	}

	public void SeedDragon(string dragonType)
	{
		dragonFeedProxy.SeedDragon (dragonType);
	}

	public void UpgradeDragon(int id)
	{
		dragonFeedProxy.UpgradeDragon (id);
	}

	public DragonDetailsVO CurrentDragon {
		get {
			return dragonFeedProxy.CurrentDragon;
		}
	}

	/// <summary>
	/// Looked up lazily and cached once found. While the feed proxy is unregistered, each access
	/// retries the lookup and returns null.
	/// </summary>
	public DragonFeedProxy dragonFeedProxy{
		get{
			if(_dragonFeedProxy == null){
				_dragonFeedProxy = this.Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
			}
			return _dragonFeedProxy;
		}
	}

	public bool IsNewReam {
		get {
			return ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DRAGON_SKILL);
		}
	}

	/// <summary>
	/// True only while the REDUCE_DRAGON_RECOVER_TIME feature flag is off.
	/// </summary>
	public bool HaveArmor {
		get {
			return !ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.REDUCE_DRAGON_RECOVER_TIME);
		}
	}

	#region dragon formation

	public class DragonKeepPageVO
	{
		public string dragonType;
		public int pageIndex;
		public DragonKeepPageVO(string type, int index){
			dragonType = type;
			pageIndex = index;
		}
	}

	public class DragonFormationResponse
	{
		public Result result;
		public class Result
		{
			public bool success;
			public DragonFormationVO vo;
		}
	}

	public class DragonFormationVO
	{
		public List<string> formation;
	}

	private DragonFormationVO formationVO;

	public DragonFormationVO FormationVO {
		get {
			return this.formationVO;
		}
		set {
			formationVO = value;
		}
	}

	/// <summary>
	/// Swaps two formation slots in memory only; SaveFormation must be called to persist the
	/// change. FormationVO has to be set first. An index at or beyond the slot count leaves the
	/// formation unchanged.
	/// </summary>
	public void ReplaceFormation(int item1, int item2)
	{
		if (item1 < formationVO.formation.Count && item2 < formationVO.formation.Count) {
			string temp = formationVO.formation[item1];
			formationVO.formation[item1] = formationVO.formation[item2];
			formationVO.formation[item2] = temp;
		}
	}
	
	/// <summary>
	/// The stored formation is replaced, and the callback runs, only when both the response and its
	/// result are non-null. Otherwise nothing happens and the callback is never invoked.
	/// </summary>
	public void RequestFormation(System.Action callback) {
		string url = "dragon_formation.json";
		DServerConnection.instance.Get<DragonFormationResponse>(url, (response)=>{
			if (response != null && response.result != null) {
				this.FormationVO = response.result.vo;
				if (callback != null) {
					callback.Invoke();
				}
			}
		}, null, true, true, false);
	}
	
	/// <summary>
	/// Slots are joined with commas and no trailing separator, so ["a","b","c"] is sent as "a,b,c".
	/// The callback runs on any response without checking its success flag.
	/// </summary>
	public void SaveFormation(System.Action callback = null) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		string str = string.Empty;
		for (int i = 0; i < FormationVO.formation.Count; i++) {
			if (i > 0) {
				str += ",";
			}
			str += FormationVO.formation[i];
		}
		param.Add ("formation", str);
		
		string url = "dragon_formation.json";
		DServerConnection.instance.Post<DragonFormationResponse>(url, param, (response)=>{
			if (callback != null) {
				callback.Invoke();
			}
		}, null, true, true, false, true);
	}
	#endregion
}
