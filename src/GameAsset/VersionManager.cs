/*
 * Keeps two catalogs that map asset names to asset bundles. The downloadable catalog comes from
 * the VersionPreloadVO passed to Init. Its URLs point at the CDN root, the server root, or a local
 * editor folder. The streaming catalog is read from a versionpreload.json under
 * streamingAssetsPath. Init must run before any lookup, and it always rebuilds the streaming
 * catalog first. Each lookup checks the downloadable maps first and then the streaming maps. It
 * returns an empty value when neither has the key. BackgroundLoad sends one asset per downloadable
 * bundle to LoadManager for caching.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;
using System.Net;

namespace GameAsset
{
	public class VersionManager : Singleton<VersionManager>
	{
		private VersionPreloadVO mVersionPreloadVO = null;

		/// <summary>
		/// Keyed by the full bundle URL, not the bundle name. GetLength, GetMD5 and IsLeafBundle
		/// need that exact string, such as a value returned by GetCdnURL.
		/// </summary>
		private Dictionary<string, AssetInfo> url2assetinfo = new Dictionary<string, AssetInfo>();
		private Dictionary<string, string> asset2urlcdn = new Dictionary<string, string>();
		/// <summary>
		/// Init adds to this map together with asset2urlcdn, so both have the same keys;
		/// GetServerURL relies on this when it tests the CDN map. In editor-local mode every value
		/// here is an empty string.
		/// </summary>
		private Dictionary<string, string> asset2urlserver = new Dictionary<string, string>();
		private Dictionary<string, string> asset2bundle = new Dictionary<string, string>();
		private Dictionary<string, string[]> asset2DepAssets = new Dictionary<string, string[]>();
		private Dictionary<string, AssetBundleVO.Asset> asset2Detail = new Dictionary<string, AssetBundleVO.Asset>();

		// Check type to type name
		public Dictionary<string, TypeExtension> typeExtension = new Dictionary<string, TypeExtension>();

		/// <summary>
		/// Holds the addresses resolved by InitIP, separated by spaces.
		/// </summary>
		private string assetServerIPs = string.Empty;

		/// <summary>
		/// The streaming maps mirror the downloadable ones, but each asset has only one URL under
		/// streamingAssetsPath/android.
		/// </summary>
		private Dictionary<string, AssetInfo> stream_url2assetinfo = new Dictionary<string, AssetInfo> ();
		private Dictionary<string, string> stream_asset2url = new Dictionary<string, string>();
		private Dictionary<string, string> stream_asset2bundle = new Dictionary<string, string>();
		private Dictionary<string, string[]> stream_asset2DepAssets = new Dictionary<string, string[]>();
		private Dictionary<string, AssetBundleVO.Asset> stream_asset2Detail = new Dictionary<string, AssetBundleVO.Asset>();

		public void Init (VersionPreloadVO versionPreloadVO)
		{
			// The streaming catalog is rebuilt even when the argument is null. In that case the
			// early return leaves the previous downloadable maps and typeExtension as they were.
			InitStreamingAssets ();
			if (versionPreloadVO == null)
				return;

			// clear all		
			url2assetinfo.Clear ();
			asset2urlcdn.Clear ();
			asset2urlserver.Clear ();
			asset2bundle.Clear ();
			asset2DepAssets.Clear ();
			asset2Detail.Clear ();

			mVersionPreloadVO = versionPreloadVO;

			// Maps a type name from the catalog to a runtime Type and a file extension. The map is
			// filled only here, so before the first non-null Init, GetType returns
			// UnityEngine.Object for every name.
			typeExtension.Clear ();
			typeExtension.Add ("GameObject", new TypeExtension (typeof(GameObject), ".prefab"));
			typeExtension.Add ("Texture2D", new TypeExtension (typeof(Texture2D), ".png"));
			typeExtension.Add ("AudioClip", new TypeExtension (typeof(AudioClip), ".wav"));
			typeExtension.Add ("SceneAsset", new TypeExtension (typeof(UnityEngine.Object), ".unity"));
			typeExtension.Add ("UnityEditorInternal.AnimatorController", new TypeExtension (typeof(RuntimeAnimatorController), ".controller"));
			typeExtension.Add ("TextAsset", new TypeExtension (typeof(TextAsset), ".csv"));

			foreach (AssetBundleVO.Bundle bundle in versionPreloadVO.bundles) {
				// bundle url
				AssetInfo assetInfo = new AssetInfo (bundle.length, bundle.md5, bundle.isLeaf);
				string urlCdn = string.Empty;
				string urlServer = string.Empty;
				if (IsUseEditorLocal ()) {
					urlCdn = "file://" + GameAssetConfig.LocalBundleDir + bundle.name + ".assetbundle";
				} else {
					urlCdn = GameAssetConfig.ASSET_BUNDLE_CDN_ROOT + bundle.name + ".assetbundle";
					urlServer = GameAssetConfig.ASSET_BUNDLE_SERVER_ROOT + bundle.name + ".assetbundle";;
				}
				
				// A bundle whose URL was already added is skipped together with its assets. An
				// asset name found in two different bundles makes Dictionary.Add throw, which
				// leaves the maps partly filled.
				if (!url2assetinfo.ContainsKey (urlCdn)) {
					url2assetinfo.Add (urlCdn, assetInfo);
					foreach (KeyValuePair <string, AssetBundleVO.Asset> asset in bundle.content) {
						asset2urlcdn.Add (asset.Key, urlCdn);
						asset2urlserver.Add (asset.Key, urlServer);
						asset2bundle.Add (asset.Key, bundle.name);
						asset2DepAssets.Add (asset.Key, asset.Value.dependencies);
						asset2Detail.Add (asset.Key, asset.Value);
					}
				}
			}
		}

		void InitStreamingAssets()
		{
			string path = Application.streamingAssetsPath + "/android/versionpreload.json" ;
			Debuger.LogWarning (path);
			// Reads the file through WWW and spins until the request is done, so the calling
			// thread blocks for the whole read.
			WWW xRequest = new WWW (path);
			while (!xRequest.isDone) {
			}
			byte[] data = xRequest.bytes;

			VersionPreloadVO versionPreloadVO = Utils.JsonDeserialize<VersionPreloadVO> (data);
			// If the JSON does not deserialize, the old streaming maps are kept.
			if (versionPreloadVO == null)
				return;
			
			// clear all		
			stream_url2assetinfo.Clear ();
			stream_asset2url.Clear ();
			stream_asset2bundle.Clear ();
			stream_asset2DepAssets.Clear ();
			stream_asset2Detail.Clear ();

			foreach (AssetBundleVO.Bundle bundle in versionPreloadVO.bundles) {
				// bundle url
				AssetInfo assetInfo = new AssetInfo (bundle.length, bundle.md5, bundle.isLeaf);
				string url = string.Empty;

				url = Application.streamingAssetsPath + "/android/" + bundle.name + ".assetbundle";
				
				if (!stream_url2assetinfo.ContainsKey (url)) {
					stream_url2assetinfo.Add (url, assetInfo);
					foreach (KeyValuePair <string, AssetBundleVO.Asset> asset in bundle.content) {
						stream_asset2url.Add (asset.Key, url);
						stream_asset2bundle.Add (asset.Key, bundle.name);
						stream_asset2DepAssets.Add (asset.Key, asset.Value.dependencies);
						stream_asset2Detail.Add (asset.Key, asset.Value);
					}
				}
			}
		}

		public void InitIP (string server)
		{
			try {
				// Reset first, so if URI parsing or DNS lookup throws, GetIP returns an empty
				// string. Two resolved addresses A and B give "A B".
				assetServerIPs = string.Empty;
				Uri uri = new Uri (server);
				// Dns.GetHostAddresses resolves the host synchronously.
				IPAddress[] iPAddressList = Dns.GetHostAddresses (uri.Host);
				for (int i = 0; i < iPAddressList.Length; i++) {
					if (i != 0) {
						assetServerIPs += " ";
					}
					
					assetServerIPs += iPAddressList [i].ToString ();
				}
			} catch (Exception e) {
				Debuger.LogError ("Failed to retrieve available IPs: [MSG] " + e.Message);
				Debuger.LogError ("Failed to retrieve: [STACK] " + e.StackTrace);
			}

		}

		public string GetIP ()
		{
			return assetServerIPs;
		}

		public string GetCdnURL (string assetName)
		{
			// An asset listed in both catalogs resolves to its downloadable URL.
			if (!string.IsNullOrEmpty (assetName) && asset2urlcdn.ContainsKey (assetName)) {
				return asset2urlcdn [assetName];
			} else if (!string.IsNullOrEmpty (assetName) && stream_asset2url.ContainsKey (assetName)) {
				return stream_asset2url [assetName];
			}
			return string.Empty;
		}

		public string GetServerURL (string assetName)
		{
			if (!string.IsNullOrEmpty (assetName) && asset2urlcdn.ContainsKey (assetName)) {
				return asset2urlserver [assetName];
			} else if (!string.IsNullOrEmpty (assetName) && stream_asset2url.ContainsKey (assetName)) {
				return stream_asset2url [assetName];
			}
			return string.Empty;
		}

		public long GetLength (string url)
		{
			if (!string.IsNullOrEmpty (url) && url2assetinfo.ContainsKey (url)) {
				// Returns 0 for an unknown or empty URL. GetMD5 returns an empty string and
				// IsLeafBundle returns false in the same case.
				return url2assetinfo [url].length;
			} else if (!string.IsNullOrEmpty (url) && stream_url2assetinfo.ContainsKey (url)) {
				return stream_url2assetinfo [url].length;
			}
			return 0;
		}

		public string GetMD5 (string url)
		{
			if (!string.IsNullOrEmpty (url) && url2assetinfo.ContainsKey (url)) {
				return url2assetinfo [url].md5;
			} else if (!string.IsNullOrEmpty (url) && stream_url2assetinfo.ContainsKey (url)) {
				return stream_url2assetinfo [url].md5;
			}
			return string.Empty;
		}

		public bool IsLeafBundle (string url)
		{
			if (!string.IsNullOrEmpty (url) && url2assetinfo.ContainsKey (url)) {
				return url2assetinfo [url].isLeaf;
			} else if (!string.IsNullOrEmpty (url) && stream_url2assetinfo.ContainsKey (url)) {
				return stream_url2assetinfo [url].isLeaf;
			}
			return false;
		}

		public AssetBundleVO.Asset GetAssetDetail (string assetName)
		{
			if (!string.IsNullOrEmpty (assetName) && asset2Detail.ContainsKey (assetName)) {
				return asset2Detail [assetName];
			} else if (!string.IsNullOrEmpty (assetName) && stream_asset2Detail.ContainsKey (assetName)) {
				return stream_asset2Detail [assetName];
			}
			return null;
		}

		public Type GetType (string strType)
		{
			Type res = typeof(UnityEngine.Object);
			if (typeExtension.ContainsKey (strType)) {
				res = typeExtension [strType].type;
			}
			return res;
		}

		public string[] GetDepAssets (string assetName)
		{
			if (!string.IsNullOrEmpty (assetName) && asset2DepAssets.ContainsKey (assetName)) {
				return asset2DepAssets [assetName];
			} else if (!string.IsNullOrEmpty (assetName) && stream_asset2DepAssets.ContainsKey (assetName)) {
				return stream_asset2DepAssets [assetName];
			}
			return null;
		}

		public bool IsInVersion (string assetName)
		{
			// IsInVersion is true for either catalog, while IsInStreamingAssets checks only the
			// streaming one.
			return !string.IsNullOrEmpty (assetName) && (asset2urlcdn.ContainsKey (assetName) || stream_asset2url.ContainsKey (assetName));
		}

		public bool IsInStreamingAssets(string assetName)
		{
			return !string.IsNullOrEmpty (assetName) && stream_asset2url.ContainsKey (assetName);
		}

		public bool IsUseEditorLocal ()
		{
			return Application.isEditor && GameAssetConfig.UseLocalBundle;
		}

		public void BackgroundLoad()
		{
			if (this.mVersionPreloadVO == null)
				return;
			
			// always load the first asset of each bundle into the cache
			foreach (AssetBundleVO.Bundle bundle in this.mVersionPreloadVO.bundles) {
				// Because of the break below, only the first entry the enumeration yields from
				// each bundle is loaded. A bundle with no content loads nothing.
				foreach (KeyValuePair <string, AssetBundleVO.Asset> item in bundle.content)
				{
					string asset = item.Key;
					
					Type T = typeof(UnityEngine.Object);
					// Uses the same fallback to UnityEngine.Object as GetType.
					if (this.typeExtension.ContainsKey (item.Value.type))
					{
						T = this.typeExtension[item.Value.type].type;
					}
					Singleton<LoadManager>.Instance.Load(asset, T, null, LoadManager.LoadType.Cache);
					break;
				}
			}
		}
		
		private class AssetInfo
		{
			public long length = 0;
			public string md5 = string.Empty;
			public bool isLeaf = false;

			public AssetInfo (long length, string md5, bool isLeaf)
			{
				this.length = length;
				this.md5 = md5;
				this.isLeaf = isLeaf;
			}
		}

		public class TypeExtension
		{
			public Type type;
			public string extension;
			
			public TypeExtension (Type type, string extension)
			{
				this.type = type;
				this.extension = extension;
			}
		}
	}
}
