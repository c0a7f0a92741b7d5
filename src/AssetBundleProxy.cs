/*
 * Loads a version-preload description and uses it to set up the asset managers, then calls back.
 * InitData must run first because it sets the preload URL and bundle root paths. The description
 * comes from an editor-local file, an existing cache file, or the server, in that order. The
 * server path goes through a lambda, so the callback may run after LoadAssetBundle returns.
 */
using System;
using PrivetorUtilities;
using UnityEngine;
using System.IO;
using GameAsset;
using PureMVC.Patterns;

public class AssetBundleProxy : Proxy
{
	public new const string NAME = "AssetBundleProxy";
	private System.Action callBack;

	private string versionPreloadURL = string.Empty;

	public AssetBundleProxy () : base (NAME)
	{
	}

	private void InitData(){
		string rootURL = ApplicationVO.rootServer;
		string bundleDownloadLocation = ApplicationVO.assetServer;
		
		// In development builds with the proxy flag set, both the root and the download URLs point
		// at the proxy instead of the application servers.
		if(AltatixVersion.IsDevelopVersion && GameAssetConfig.USE_ASSET_BUNDLE_SERVER_PROXY)
		{
			rootURL = GameAssetConfig.ASSET_BUNDLE_SERVER_PROXY;
			bundleDownloadLocation = GameAssetConfig.ASSET_BUNDLE_SERVER_PROXY;
		}
		
		versionPreloadURL = rootURL + "bundles/ota/v8.3/android/version/versionpreload.json";
		GameAssetConfig.ASSET_BUNDLE_CDN_ROOT = bundleDownloadLocation + "bundles/ota/v8.3/android/bundle/";
		GameAssetConfig.ASSET_BUNDLE_SERVER_ROOT = rootURL + "bundles/ota/v8.3/android/bundle/";
	}

	public void LoadAssetBundle (System.Action callBack)
	{
		// CompleteHandler invokes this later; a second call before completion replaces it.
		this.callBack = callBack;

		InitData ();
		
		if (VersionManager.Instance.IsUseEditorLocal())
		{
			byte [] asset = File.ReadAllBytes(GameAssetConfig.LocalBundleVersion);
			VersionPreloadVO vo = Utils.JsonDeserialize<VersionPreloadVO>(asset);
			
			CompleteHandler(vo);
		}
		else
		{
            //if the cache file exists, use it
            var cacheFilePath = FileSystem.CacheFilePath("asset_version", ApplicationVO.AssetBundleCacheId);
            // An existing cache file is used without contacting the server.
            if (FileSystem.CacheFileExists(cacheFilePath))
            {
                // use the cache
                byte[] assetVersion = File.ReadAllBytes(cacheFilePath);
                VersionPreloadVO vo = Utils.JsonDeserialize<VersionPreloadVO>(assetVersion);
                CompleteHandler(vo);
            }
            else
            {
                // get it from the server
                DServerConnection.instance.Get<VersionPreloadVO>(versionPreloadURL, vo =>
                {
                    CompleteHandler(vo);
                });
            }
		}
		
		// Runs once the load has been started, so on the server path it may run before
		// CompleteHandler.
		if(AltatixVersion.IsDevelopVersion)
		{
			VersionManager.Instance.InitIP(GameAssetConfig.ASSET_BUNDLE_CDN_ROOT);
		}
		
	}

	void CompleteHandler (VersionPreloadVO vo)
	{
		// The managers get the description before the tables are read and before loading is marked
		// initialized.
		VersionManager.Instance.Init (vo);
        PreloadManager.Instance.InitConfig(vo);
		CacheManager.Instance.Init (vo);

		CSVReader.ReadGameDataTables2 (ApplicationVO.gds_group);
        
		LoadManager.Instance.initialized = true;

		if (callBack != null) {
			callBack ();
		}
	}
}
