/*
 * Holds the static settings of the asset loading code: bundle extension, download thread and retry
 * limits, MD5 switches, server and CDN roots, bundle paths and editor options. Editor settings
 * come from a text resource named editorConfig, parsed as JSON on the first read of any of the
 * three editor properties and kept for the rest of the run.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

namespace GameAsset
{
	public class GameAssetConfig
	{
        
            

		/// <summary>
		/// Picks remote or local loading in the editor; EDITOR_LOAD_TYPE starts as REMOTE.
		/// </summary>
		public enum EditorLoadType
		{
			REMOTE =  0,
			LOCAL = 1,
		}


        public const string ASSET_BUNDLE_EXTENSION = ".assetbundle";
        public static int MAX_DOWNLOAD_THREAD = 1;
        /// <summary>
        /// LoadSet copies this into each new set's retryCount.
        /// </summary>
        public const int RETRY_COUNT = 1;

		public static bool USE_MD5_VERIFY = false;
        //mostly, we use the cdn_url whic contains md5 info, same with unity.
        public static bool USE_MD5_IN_URL = true;
        //to support the same Asset Bundle Path strcuture with iOS
        public const string BUNDLE_PATH = "bundles/ota/v8.3/android/bundle/";
        public const string VERSIONPRELOAD_PATH = "bundles/ota/v8.3/android/version/versionpreload.json";

        //! attention: this path hardcoded, must be changed if you want modify the path structure in data directory.
        public const string STREAMING_ASSETS_BUNDLE_PATH = "/android/";
        public const string STREAMING_ASSETS_VERSIONPRELOAD_PATH = "/android/versionpreload.json";
        
        public const string MD5EXTENSION = ".md5";

		/// <summary>
		/// Lower and upper bounds of a delay range used for editor loads.
		/// </summary>
		public const float EDITOR_LOAD_DELAY_MIN = 0.1f;
		public const float EDITOR_LOAD_DELAY_MAX = 0.3f;
        public static string ASSET_BUNDLE_CDN_ROOT = "https://assets-cdn.example/beta/bundles/iOS-v1/";
        public static string ASSET_BUNDLE_SERVER_ROOT = "http://game-server.example/";
        public static bool USE_ASSET_BUNDLE_SERVER_PROXY = false;
        public static string STEAMING_ASSETS_ROOT = "/bundle/";

        public static string ASSET_BUNDLE_SERVER_PROXY = "http://10.80.30.82/";


		/// <summary>
		/// Null until LoadEditorConfig runs; once set, it is never replaced.
		/// </summary>
		static  EditorConfig editorConfig ;
		

		public static void LoadEditorConfig ()
		{
			if (editorConfig == null) {
				// Without the resource, the field initialisers of EditorConfig supply the
				// defaults.
				TextAsset dataAsset = Resources.Load ("editorConfig") as TextAsset;
				if (dataAsset != null) {
					string strConfig = dataAsset.text;
					// Json.NET leaves any field absent from the JSON at its initialiser value.
					editorConfig = JsonConvert.DeserializeObject<EditorConfig> (strConfig);
				}
				else{
					editorConfig = new EditorConfig();
				}
			}
		}
		
		/// <summary>
		/// Each getter loads the config first, so the three can be read in any order with no setup
		/// call.
		/// </summary>
		public static bool UseLocalBundle {
			get {
				LoadEditorConfig();
				return editorConfig.useLocalBundle;
			}
		}
		
		public static string LocalBundleDir {
			get {
                LoadEditorConfig ();
				return editorConfig.localBundleDir;
			}
		}
		
		public static string LocalBundleVersion {
			get {
                LoadEditorConfig ();
				return editorConfig.localVersionPath;
			}
		}
		
		public static EditorLoadType EDITOR_LOAD_TYPE = EditorLoadType.REMOTE;
		
        public class EditorConfig
        {
            public bool useLocalBundle = false;
            public string localBundleDir = "~/works/dhd_art/altatix_bundle/Bundles/mac/v8.1/";
            public string localVersionPath = "~/works/dhd_art/altatix_bundle/Version/mac/v8.1/versionpreload.json";
        }

	}
}
