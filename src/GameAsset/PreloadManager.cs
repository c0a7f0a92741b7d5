/*
 * Loads named groups of assets listed in a VersionPreloadVO and shows a loading mask while the
 * most recently requested group downloads. Load starts the group's downloads through LoadManager
 * with LoadType.LoadCache, records it as currConfig and queues one Executor per group name. Each
 * OnUpdate call closes the mask once the current group's assets all reach progress 1, and runs and
 * removes only the executors that UILoadComplete has marked done. InitConfig must run first, since
 * Load, IsInPreload, OnUpdate and GetProgress read versionPreloadVO without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GameAsset
{
    public class PreloadManager : Singleton<PreloadManager>
    {
        /// <summary>
        /// Holds at most one executor per group name, because Load reuses an existing one instead
        /// of adding another.
        /// </summary>
        private List<Executor> preloadQueue = new List<Executor>();
        private VersionPreloadVO versionPreloadVO;
        /// <summary>
        /// Lets OpenMask and CloseMask act only when the mask state actually changes.
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// 当前正在加载的预加载内容
        /// </summary>
        private string currConfig = string.Empty;

        private class Executor
        {
            public string config;
            public Action callback;
            /// <summary>
            /// Set only by UILoadComplete; until then OnUpdate keeps the executor queued and does
            /// not run its callback.
            /// </summary>
            public bool isDone;

            public Executor(string config, Action callback)
            {
                this.config = config;
                this.callback = callback;
                this.isDone = false;
            }
        }


        public void InitConfig(VersionPreloadVO versionPreloadVO)
        {
            // A null argument keeps whatever config was set before.
            if (versionPreloadVO == null)
            {
                return;
            }
            this.versionPreloadVO = versionPreloadVO;
        }

		public void Load(string config, Action callback = null) 
        {
            if (this.preloadQueue == null)
            {
                this.preloadQueue = new List<Executor>();
            }

            // Names missing from the config are ignored, and their callback is never called.
            if (!IsInPreload(config))
            {
                return;
            }

            Dictionary<string, string> findContent = null;
            foreach (var item in this.versionPreloadVO.config)
            {
                if (item.name == config)
                {
                    findContent = item.content;
                    break;
                }
            }
            if (findContent != null)
            {
                // If every asset in the group already reports progress 1, the callback runs at
                // once and nothing is loaded or queued; an empty group also passes. Without a
                // callback, loading and queueing still happen.
                bool res = true;
                foreach (var item in findContent)
                {
                    string assetcdnUrl = item.Key;
                    float progress = Singleton<LoadManager>.Instance.GetProgress(assetcdnUrl, LoadManager.LoadType.LoadCache);
                    if (progress != 1)
                    {
                        res = false;
                        break;
                    }
                }
                if (res && callback != null)
                {
                    callback();
                    return;
                }
            }

            if (!this.isOpen)
            {
                OpenMask();
            }
            
            // currConfig moves to this group even when an executor for it already exists, so the
            // mask follows the latest request.
            LoadConfig(config);
            foreach (var item in this.preloadQueue)
            {
                if (item.config == config)
                {
                    if (callback != null)
                    {
                        // A new non-null callback replaces the earlier one, so only the latest is
                        // called.
                        item.callback = callback;
                    }
                    return;
                }
            }
            Executor newExecutor = new Executor(config, callback);
            this.preloadQueue.Add(newExecutor);
        }

        /// <summary>
        /// 界面加载流程完成
        /// </summary>
        public void UILoadComplete() 
        {
            // Only executors of currConfig are marked, so a group requested before a later Load
            // stays undone.
            foreach (var item in this.preloadQueue)
            {
                if (item.config == currConfig)
                {
                    item.isDone = true;
                }
            }
        }

        /// <summary>
        /// 后台加载
        /// </summary>
        public void BackgroundLoad() {
			if (this.versionPreloadVO == null || this.versionPreloadVO.config == null)
			{
				return;
			}

        	foreach (var item in this.versionPreloadVO.config)
            {
                // Uses LoadType.Cache, not LoadCache, and queues no executor, so these loads
                // neither open the mask nor run callbacks.
                LoadConfigContent(item.content, LoadManager.LoadType.Cache);
            }
        }

        public void ClearCallback()
        {
            foreach (var item in this.preloadQueue)
            {
                // Executors stay queued with no callback; OnUpdate later removes them once done
                // without calling anything.
                item.callback = null;
            }
            CloseMask();
            ApplicationFacade.Instance.SendNotification("OTA_PRELOAD_CANCEL");
        }

        public bool IsInPreload(string config)
        {
            bool res = false;
            // Linear search by name.
            foreach (var item in this.versionPreloadVO.config)
            {
                if (item.name == config) 
                {
                    res = true;
                    break;
                }
            }
            return res;
        }

        public void OnUpdate()
        {
            // i advances only when nothing is removed, because RemoveAt shifts the next executor
            // into slot i.
            for (int i = 0; i < preloadQueue.Count;) 
            {
                Executor executor = preloadQueue[i];
                Dictionary<string, string> findContent = null;
                for (int j = 0, count = this.versionPreloadVO.config.Count; j < count; ++j)
                {
                    var item = this.versionPreloadVO.config[j];
                    if (item.name == executor.config)
                    {
                        findContent = item.content;
                        break;
                    }
                }
                // An executor whose group is not in the config is never removed here.
                if (findContent == null)
                {
                    ++i;
                    continue;
                }
                bool res = true;
                foreach (var item in findContent)
                {
                    string assetcdnUrl = item.Key;
                    float progress = Singleton<LoadManager>.Instance.GetProgress(assetcdnUrl, LoadManager.LoadType.LoadCache);
                    if (progress != 1)
                    {
                        res = false;
                        break;
                    }
                }
                // The mask can close before UILoadComplete, as soon as the downloads finish.
                if (res && executor.config == currConfig)
                {
                    CloseMask();
                }

                if (executor.isDone)
                {
                    if (executor.callback != null)
                    {
                        executor.callback();
                    }
                    preloadQueue.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }

            // The mask closes once no executor for the current group is left in the queue.
            bool found = false;
            for (int i = 0, count = preloadQueue.Count; i < count; ++i)
            {
                Executor executor = preloadQueue[i];
                if (executor != null && executor.config == currConfig)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                CloseMask();
            }
        }

        private void LoadConfig(string configCategory) 
        {
			currConfig = configCategory;
			
            Dictionary<string, string> findContent = null;
            foreach (var item in this.versionPreloadVO.config)
            {
                if (item.name == configCategory)
                {
                    findContent = item.content;
                    break;
                }
            }
            
            // An unknown name leaves findContent null, which LoadConfigContent returns on.
            LoadConfigContent(findContent, LoadManager.LoadType.LoadCache);
        }

        /// <summary>
        /// 加载预加载配置中的资源
        /// </summary>
        private void LoadConfigContent(Dictionary<string, string> assets, LoadManager.LoadType loadType)
        {
            if (assets == null)
            {
                return;
            }
            
			foreach (var item in assets)
			{
			    string assetcdnUrl = item.Key;

                // Assets already in streaming assets are not requested.
                bool isIn = Singleton<VersionManager>.Instance.IsInStreamingAssets(assetcdnUrl);
			    if (isIn)
			    {
			        continue;
			    }

			    // The type falls back to UnityEngine.Object when the value has no typeExtension
			    // entry.
			    Type type = typeof(UnityEngine.Object);
			    if (Singleton<VersionManager>.Instance.typeExtension.ContainsKey(item.Value))
			    {
			        type = Singleton<VersionManager>.Instance.typeExtension[item.Value].type;
			    }
				Singleton<LoadManager>.Instance.Load(assetcdnUrl, type, null, loadType);
			}
		}

        private void OpenMask()
        {
            if (!isOpen)
            {
                MainContainer.Instance.otaScreenLoading.gameObject.SetActive(true);
            }
            isOpen = true;
        }

        private void CloseMask()
        {
            if (isOpen)
            {
                // Finish is called only when the mask is open, so repeated CloseMask calls do not
                // repeat it.
                MainContainer.Instance.otaScreenLoading.Finish();
            }

            isOpen = false;
        }

        public float GetProgress()
        {
            // Averages per asset across all queued groups, each asset weighted equally: group A
            // with progresses 1.0 and 0.5 plus group B with 0 gives 1.5 / 3 = 0.5. An empty queue
            // returns 0.
            float sum = 0;
            int count = 0;
            // 注意 默认读取的进度和预加载内容一致 如果有新功能需要修改这块代码
            foreach (var exe in preloadQueue)
            {
                Dictionary<string, string> findContent = null;
                foreach (var item in this.versionPreloadVO.config)
                {
                    if (item.name == exe.config)
                    {
                        findContent = item.content;
                        break;
                    }
                }

                if (findContent == null)
                {
                    continue;
                }

                foreach (var item in findContent)
                {
                    string assetcdnUrl = item.Key;
                    float progress = Singleton<LoadManager>.Instance.GetProgress(assetcdnUrl, LoadManager.LoadType.LoadCache);
                    sum += progress;
                    ++count;
                }
            }
            return count != 0 ? sum / count : 0;
        }
	}
}
