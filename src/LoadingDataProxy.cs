/*
 * Runs the startup loading steps (core manifest, item manifest, asset bundle, general manifest)
 * and turns each completion into a preloadingProgress notification. Start launches all four at
 * once, so completions may arrive in any order. Each handler just bumps the shared
 * currentActionIndex and reports progress against the four entries of actionList, which is used
 * here only for its count. Pause stops the notifications but not the counting.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class LoadingDataProxy : Proxy 
{
	public new const string NAME = "DataLoadProxy";
	public static bool alreadyLoaded = false;
	
	public float count;
	public float sumCount;
	
	public CityProxy cityProxy;

	public List<Action> actionList;
	public int currentActionIndex;
	public bool pause = false;
	
	public LoadingDataProxy() : base(NAME)
	{
		cityProxy = this.Facade.RetrieveProxy("cityProxy") as CityProxy;
		// The list count is the progress denominator, so add an entry for every step whose
		// completion handler increments currentActionIndex.
		actionList = new List<Action>();
		actionList.Add(loadManifest);
		actionList.Add(loadItemsManifest);
		actionList.Add(loadAssetBundle);
		actionList.Add(loadGeneralManifest);
	}

	public void Start()
	{
		loadManifest();
		loadItemsManifest();
		loadAssetBundle();
		loadGeneralManifest();

		// Before the first-time experience is complete, the player and capital city are also
		// loaded here.
		if (!ApplicationVO.fte_complete)
		{
			PlayerProxy.Instance.load(null, false, false, true);
			CityProxy.instance.load(ApplicationVO.capitalId, null, false, false, true);
		}
	}

	void loadingGnrSklComplete()
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("percent" ,  GetProgress(++currentActionIndex / (float)actionList.Count) + string.Empty);
		param.Add("url","manifest");
		if (pause) return;
		SendNotification("preloadingProgress", param);
	}

	void loadingAllBaseComplete()
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("percent" ,  GetProgress(++currentActionIndex / (float)actionList.Count) + string.Empty);
		param.Add("url","manifest");
		if (pause) return;
		SendNotification("preloadingProgress", param);
	}

	void loadGeneralManifest()
	{
		GeneralManifestProxy.Instance.RequestGeneralManifest(loadingGnrSklComplete);
	}

	void loadManifest()
	{
		ManifestProxy.loadManifest(loadManifestCompleteHandler, false);
	}

	void loadManifestCompleteHandler()
	{
		// Quests come from the login payload once the first-time experience is complete, and
		// otherwise from the loaded player data.
		PlayerProxy.Instance.SeedPlayerQuests (ApplicationVO.fte_complete ? ApplicationVO.player_quests_on_login : PlayerProxy.Instance.PlayerVO.player_quests);
		
		var param = new Dictionary<string, string>();
		param.Add("percent" ,  GetProgress(++currentActionIndex / (float)actionList.Count) + string.Empty);
		param.Add("url","manifest");
		
		SaveLoadingStepLogs ("1");
		if (pause) return;
		SendNotification("preloadingProgress",param);
		// Opening the main scene is tied to the core manifest step and, like the progress message,
		// is skipped when paused.
		SendNotification("openScene", "Main");
	}

	void loadItemsManifest()
	{
		ItemsManifestProxy.loadItemsManifest(loadItemsManifestCompleteHandler);
	}
	
	void LoadItemsSalesEvent()
	{
		ItemsManifestProxy.LoadItemsSalesEvent(loadItemsManifestCompleteHandler);
	}

	void loadItemsManifestCompleteHandler()
	{
		var param = new Dictionary<string, string>();
		param.Add("percent" ,  GetProgress(++currentActionIndex / (float)actionList.Count) + string.Empty);
		param.Add("url","items_manifest");
		
		SaveLoadingStepLogs ("2");
		if (pause) return;
		SendNotification("preloadingProgress",param);
	}
	
	public void loadAssetBundle()
	{
		AssetBundleProxy assetBundleProxy = Facade.RetrieveProxy("AssetBundleProxy") as AssetBundleProxy;
		assetBundleProxy.LoadAssetBundle(this.loadAssetBundleComplete);
	}
	
	private void loadAssetBundleComplete()
	{
		var param = new Dictionary<string, string>();
		param.Add("percent" ,  GetProgress(++currentActionIndex / (float)actionList.Count) + string.Empty);
		param.Add("url","assetBundle");
		
		SaveLoadingStepLogs ("3");
		if (pause) return;
		SendNotification("preloadingProgress",param);
	}

	public void Pause()
	{
		pause = true;
	}

	public void SaveLoadingStepLogs(string step)
	{
		GATABI.SetEvent("loginstep"+step);
	}

	/// <summary>
	/// Maps the step fraction 0..1 onto 0.5..1, so loading always shows at least half done; for
	/// example, two of four steps gives 0.5 + 0.5/2 = 0.75.
	/// </summary>
	public float GetProgress(float percent)
	{
		return 1/2f + percent * 1/2f;
	}
}
