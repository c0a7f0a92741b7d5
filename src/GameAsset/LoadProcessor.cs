/*
 * Wraps one WWW request for a LoadSet so that LoadManager can pool and poll downloads. Download
 * resolves the set's URLs, MD5 and length from its first asset, chooses a cache path,
 * StreamingAssets or the remote CDN, and picks the CDN or server address from loadFlag. OnUpdate
 * is then polled each frame until complete is set, with error holding any WWW error. Terminate
 * disposes the request and resets the fields so the processor can be reused from the idle list.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

namespace GameAsset
{
    public class LoadProcessor
    {
        public LoadSet set;
        public WWW www;
        public bool complete = false;
        public string error = string.Empty;
        public bool remote;
        /// <summary>
        /// Artificial delay in seconds before isDone is honored: 0.1 to 0.3 when VersionManager
        /// uses editor-local files, otherwise 0.
        /// </summary>
        private float editorLoadTime;
        public const int RESET_LOAD_CDN_TIME = 1800;
        public const int MAX_LOAD_CDN_THRESHOLD = 3;
        /// <summary>
        /// Static, so failures counted by LoadManager affect every processor's choice of address.
        /// </summary>
        public static int CurrentLoadCDNFailCount = 0;

        private void Init()
        {
            set = null;
            www = null;
            complete = false;
            error = string.Empty;
            remote = false;
        }

        // 终止
        public void Terminate()
        {
            if (www != null)
            {
                try
                {
                    www.Dispose();
                }
                catch (Exception e)
                {
                    throw e;
                }
                www = null;
            }

            Init();
        }

        // 下载
        public void Download(LoadSet loadSet, bool forceRemote = false)
        {
            // After more than 3 exhausted sets, every new download goes to server_url.
            if (CurrentLoadCDNFailCount > 3)
            {
                loadSet.loadFlag = 1;
            }

            Terminate();
            // All merged assets share the first asset's URL, so sets must not be empty; values are
            // refreshed here rather than taken from PushLoadAsset.
            loadSet.cdn_url = Singleton<VersionManager>.Instance.GetCdnURL(loadSet.sets[0].assetName);
            loadSet.server_url = Singleton<VersionManager>.Instance.GetServerURL(loadSet.sets[0].assetName);
            loadSet.md5 = Singleton<VersionManager>.Instance.GetMD5(loadSet.cdn_url);
            loadSet.length = Singleton<VersionManager>.Instance.GetLength(loadSet.cdn_url);
            string url = loadSet.cdn_url;
            string server_url = loadSet.server_url;
            string md5 = loadSet.md5;

            // forceRemote bypasses the cache, as after a failed check; a cache hit leaves remote
            // false, so LoadManager does not cache the data again.
            if (!forceRemote && Singleton<CacheManager>.Instance.IsCached(url, md5))
            {
                remote = false;
                url = Singleton<CacheManager>.Instance.GetCachePath(url, md5);
            }
            else
            {
                if (!Singleton<VersionManager>.Instance.IsInStreamingAssets(loadSet.sets[0].assetName))
                {
                    remote = true;
                }
                if (GameAssetConfig.USE_MD5_IN_URL && !Singleton<VersionManager>.Instance.IsUseEditorLocal() && !Singleton<VersionManager>.Instance.IsInStreamingAssets(loadSet.sets[0].assetName))
                {
                    // The MD5 query is added only to the CDN url, not to server_url.
                    url += "?md5=" + md5;
                }
            }
            if (loadSet.loadFlag == 0)
            {
                www = new WWW(url);
            }
            else
            {
                www = new WWW(server_url);
            }
            set = loadSet;

            // 下载耗时
            if (Singleton<VersionManager>.Instance.IsUseEditorLocal())
            {
                editorLoadTime = UnityEngine.Random.Range(0.1f, 0.3f);
            }
            else
            {
                editorLoadTime = 0;
            }
        }

        // 查询进度
        public float GetProgress()
        {
            if (www != null)
            {
                return www.progress;
            }

            return 0;
        }

        // 查询状态
        public void OnUpdate()
        {
            if (www == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                complete = true;
                error = www.error;
            }
            else
            {
                // While the editor delay is positive, completion is deferred even if the request
                // has finished; errors are reported at once.
                if (editorLoadTime <= 0)
                {
                    if (www.isDone)
                    {
                        complete = true;
                        error = string.Empty;
                    }
                }
                else
                {
                    editorLoadTime -= Time.deltaTime;
                }
            }
        }
    }
}
