/*
 * Queues asset requests, merges requests for the same CDN URL into one LoadSet, and runs those
 * sets on a bounded pool of LoadProcessor downloads ordered by LoadType priority. Load only
 * appends to waitingList. Once initialized is true, OnUpdate merges that queue into mergeLoadList,
 * starts or preempts a processor for the head set, then polls every running processor. A finished
 * download is checked for network error, MD5 and length, and is handed to PostProcessor, written
 * to the cache, or both. It is then retried, switched to the server URL, reported through null
 * callbacks, or recycled into processorIdleList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameAsset
{
    public class LoadManager : Singleton<LoadManager>
    {
        // 下载标志
        public enum LoadError
        {
            /// <summary>
            /// OnUpdate records one of these per finished download; a later check overwrites an
            /// earlier one, so a wrong MD5 together with a wrong length ends as Length.
            /// </summary>
            None = 0,
            Net,
            Md5,
            Crc,
            Length
        }

        // 下载类型
        public enum LoadType
        {
            /// <summary>
            /// Declaration order is the priority: a smaller value sorts earlier in mergeLoadList
            /// and can preempt a running Cache set, so reordering members changes scheduling.
            /// </summary>
            StreamingAssets = 0, // 从StreamingAssets加载
            Load,                // 只下载
            LoadCache,           // 优先从缓存中加载，如果没有，下载并缓存
            /// <summary>
            /// A Cache set is only stored in the cache and not passed to PostProcessor, and Load
            /// skips it entirely when it is already cached.
            /// </summary>
            Cache
        }

        // 初始化标志
        public bool initialized;

        // 下载线程运行列表
        public List<LoadProcessor> processorRunningList = new List<LoadProcessor>();
        // 下载线程空闲列表
        public List<LoadProcessor> processorIdleList = new List<LoadProcessor>();

        // 待处理下载请求
        public List<LoadAsset> waitingList = new List<LoadAsset>();
        // 合并下载列表
        public List<LoadSet> mergeLoadList = new List<LoadSet>();

        // 加载资源
        public void Load(string assetName, Type type, System.Action<UnityEngine.Object> callback = null, LoadType loadType = LoadType.Cache)
        {
            // 获取远程路径
            string url = Singleton<VersionManager>.Instance.GetCdnURL(assetName);
            // 获取MD5
            string md5 = Singleton<VersionManager>.Instance.GetMD5(url);
            // 获取资源长度
            long length = Singleton<VersionManager>.Instance.GetLength(url);
            // 已缓存，不用下载
            if (loadType == LoadType.Cache && Singleton<CacheManager>.Instance.IsCached(url, md5))
            {
                // A cached Cache request returns without being queued and without invoking its
                // callback.
                return;
            }

            // Only the Load type is redirected to StreamingAssets; LoadCache and Cache requests
            // for a streaming asset keep their type.
            if (loadType == LoadType.Load && Singleton<VersionManager>.Instance.IsInStreamingAssets(assetName))
            {
                loadType = LoadType.StreamingAssets;
            }

            // 放入待处理下载请求队列
            LoadAsset asset = new LoadAsset(assetName, type, url, md5, length, loadType, callback);
            // Requests wait here until the next OnUpdate that runs with initialized set, so
            // calling Load before initialization only accumulates them.
            waitingList.Add(asset);
        }

        // 获取下载进度
        public float GetProgress(string assetName, LoadType loadType)
        {
            string url = Singleton<VersionManager>.Instance.GetCdnURL(assetName);
            string md5 = Singleton<VersionManager>.Instance.GetMD5(url);
            float progress = 0.0f;
            // An asset counts as done if its type uses the cache and the cache holds the current
            // MD5, or if it ships in StreamingAssets whatever its type.
            bool isCached = (loadType == LoadType.Cache || loadType == LoadType.LoadCache) && Singleton<CacheManager>.Instance.IsCached(url, md5);
            bool inStream = Singleton<VersionManager>.Instance.IsInStreamingAssets(assetName);
            if (isCached || inStream)
            {
                progress = 1.0f;
            }
            else
            {
                // 查找合并列表
                for (int i = 0, imax = mergeLoadList.Count; i < imax; i++)
                {
                    LoadSet set = mergeLoadList[i];
                    LoadAsset asset = set.sets.Find((LoadAsset o) => { return o.assetName == assetName; });
                    if (asset != null)
                    {
                        // A set still waiting in mergeLoadList has not started, so it reports 0.
                        progress = 0.0f;
                        break;
                    }
                }

                // 查找下载线程
                for (int i = 0, imax = processorRunningList.Count; i < imax; i++)
                {
                    LoadProcessor processor = processorRunningList[i];
                    LoadAsset asset = processor.set.sets.Find((LoadAsset o) => { return o.assetName == assetName; });
                    if (asset != null)
                    {
                        // Merged assets share their processor's WWW progress, and a processor
                        // whose WWW is null reports 0.
                        progress = processor.GetProgress();
                        break;
                    }
                }
            }

            // An asset found nowhere, for example one still in waitingList, also reports 0.
            return progress;
        }

        // 初始化
        public void Clear(bool clearFlag = true)
        {
            // Terminating disposes each running WWW request; waitingList is not cleared, so
            // requests queued by Load are pushed on the next initialized OnUpdate.
            foreach (LoadProcessor processor in processorRunningList)
            {
                processor.Terminate();
            }
            mergeLoadList.Clear();
            processorRunningList.Clear();
            processorIdleList.Clear();

            // Passing false empties the pool but keeps OnUpdate processing.
            if (clearFlag)
            {
                initialized = false;
            }
        }

        // 更新
        public void OnUpdate()
        {
            if (!initialized)
            {
                return;
            }
            // 处理等待中的请求
            for (int i = 0, imax = waitingList.Count; i < imax; i++)
            {
                LoadAsset asset = waitingList[i];
                // Draining waitingList before scheduling lets requests made this frame join
                // existing sets or raise their priority.
                PushLoadAsset(asset);
            }
            waitingList.Clear();
            
            // 高优先级占线程
            if (mergeLoadList.Count > 0)
            {
                // At most one set starts per call, so with five sets queued and free slots the
                // pool fills over five frames.
                if (processorRunningList.Count < GameAssetConfig.MAX_DOWNLOAD_THREAD)
                {
                    LoadProcessor processor = null;
                    // 从空闲线程列表查找
                    if (processorIdleList.Count > 0)
                    {
                        // Idle processors are reused first; Terminate already reset them when they
                        // were recycled.
                        processor = processorIdleList[0];
                        processorIdleList.RemoveAt(0);
                    }
                    // 新建线程
                    if (processor == null)
                    {
                        processor = new LoadProcessor();
                    }

                    processorRunningList.Add(processor);
                    processor.Download(mergeLoadList[0]);
                    mergeLoadList.RemoveAt(0);
                }
                else if (mergeLoadList[0].loadType < LoadType.Cache)
                {
                    // 有Cache类资源正在下载，遣返Cache类最低优先级任务
                    for (int i = 0, imax = processorRunningList.Count; i < imax; i++)
                    {
                        LoadProcessor processor = processorRunningList[i];
                        if (processor.set.loadType == LoadType.Cache)
                        {
                            // 换回优先级最低任务
                            LoadSet set = processor.set;
                            // Only the first running Cache set found is displaced; PushLoadAsset
                            // sorts it behind the higher-priority head, so mergeLoadList[0] still
                            // names the set that caused the preemption.
                            PushLoadAsset(set, true);

                            // Download terminates the processor first, disposing the unfinished
                            // Cache request before the new set starts.
                            processor.Download(mergeLoadList[0]);
                            mergeLoadList.RemoveAt(0);
                            break;
                        }
                    }
                }
            }

            // 更新下载线程
            int index = 0;
            // The index advances only when the processor stays in the list, because RemoveAt
            // shifts the next processor into the current slot.
            while (index < processorRunningList.Count)
            {
                LoadProcessor processor = processorRunningList[index];
                processor.OnUpdate();

                bool recycle = false;
                if (processor.complete)
                {
                    bool succeed = false;
                    LoadError loadFlag = LoadError.None;
                    // MD5校验
                    string strSupportedMD5 = null;
                    if (!string.IsNullOrEmpty(processor.error))
                    {
                        // Any WWW error counts as a network failure and skips every content check.
                        loadFlag = LoadError.Net;
                        if (AltatixVersion.IsDevelopVersion)
                        {
                            AltatixLogger.Error(MiteTo.ErrorType.DataInterpretCommunicationError, 1, "Error log: AssetServerIP: \"" + Singleton<VersionManager>.Instance.GetIP() + "\" loadmanager load failure: " + processor.error + " ---- set url: ---" + processor.set.cdn_url + " assets: " + processor.set.GetSets());
                        }
                        Debuger.LogWarning(processor.error + " url: " + processor.www.url + " ---- set url: ---" + processor.set.cdn_url + "--- md5: ---" + processor.set.md5);
                    }
                    else
                    {
                        string md5 = string.Empty;
                        bool is_file_protocol = processor.www.url.StartsWith("file://");
                        if (!is_file_protocol)
                        {
                            PrivetorUtilities.Utils.TotalReceiveBytes(processor.www.bytesDownloaded);
                        }
                        if (GameAssetConfig.USE_MD5_VERIFY && !is_file_protocol)
                        {
                            MD5 md5Hash = MD5.Create();
                            StringBuilder sBuilder = new StringBuilder();
                            byte[] bytes = processor.www.bytes;
                            byte[] data = md5Hash.ComputeHash(bytes);
                            for (int i = 0; i < data.Length; i++)
                            {
                                // Each of the 16 hash bytes becomes two lowercase hex digits,
                                // giving a 32-character string to compare with set.md5.
                                sBuilder.Append(data[i].ToString("x2").ToLower());
                            }
                            md5 = sBuilder.ToString();
                        }

                        if (GameAssetConfig.USE_MD5_VERIFY && !is_file_protocol && md5 != processor.set.md5)
                        {
                            loadFlag = LoadError.Md5;
                            strSupportedMD5 = "Loadmanager load failure: md5 not match. Supported: " + processor.set.md5 + " loading: " + md5 + 
                                "\nURL:" + processor.www.url + "\nAssetServerIP: \"" + Singleton<VersionManager>.Instance.GetIP() + "\"";
                            if (!string.IsNullOrEmpty(strSupportedMD5))
                            {
                                Debuger.LogWarning(strSupportedMD5);
                            }
                        }

                        // 需要缓存
                        bool needCache = processor.remote && !Singleton<CacheManager>.Instance.IsCached(processor.set.cdn_url, processor.set.md5);
                        // 长度校验
                        if (processor.www.bytes.LongLength != processor.set.length)
                        {
                            loadFlag = LoadError.Length;
                        }

                        if (loadFlag == LoadError.None)
                        {
                            succeed = true;
                            // 独立加载
                            switch (processor.set.loadType)
                            {
                                case LoadType.StreamingAssets:
                                case LoadType.Load:
                                case LoadType.LoadCache:
                                    Singleton<PostProcessor>.Instance.Process(processor.www, processor.set);
                                    break;
                            }

                            // 写入缓存
                            if (needCache)
                            {
                                Singleton<CacheManager>.Instance.WriteToCache(processor.set.cdn_url, processor.set.md5, processor.www.bytes);
                                // If this write made the Cache set now at the head of
                                // mergeLoadList cached, that set is dropped.
                                RemoveCached();
                            }
                        }
                    }

                    // A failed set with retries left is downloaded again on the same processor;
                    // failure implies loadFlag is not None, so forceRemote is true and the cached
                    // copy is not reused.
                    if (!succeed && processor.set.retryCount > 0)
                    {
                        processor.set.retryCount--;
                        // More than 3 exhausted sets so far switches this retry to server_url and
                        // schedules the timer.
                        if (LoadProcessor.CurrentLoadCDNFailCount > 3)
                        {
                            processor.set.loadFlag = 1;
                            StartTimer();
                        }
                        
                        processor.Download(processor.set, loadFlag != LoadError.None);
                    }
                    else
                    {
                        bool shouldFinish = true;
                        // Once retries are exhausted, a set still on the CDN switches to
                        // server_url and keeps its processor, while a set already on the server
                        // goes to LoadFail.
                        if (!succeed && processor.set.retryCount == 0)
                        {
                            Debuger.LogWarning("#Load Error " + loadFlag + " " + processor.set.cdn_url);
                            
                            if (processor.set.loadFlag == 0)
                            {
                                processor.set.loadFlag = 1;
                                shouldFinish = false;
                                processor.Download(processor.set, loadFlag != LoadError.None);
                            }
                            else
                            {
                                LoadFail(processor.set);
                            }

                            // The shared count rises once per exhausted set. Up to 3, the flag
                            // goes back to 0 for later downloads, although the download just
                            // started above has already chosen server_url. From 4 onward the timer
                            // is scheduled.
                            LoadProcessor.CurrentLoadCDNFailCount += 1;
                            if (LoadProcessor.CurrentLoadCDNFailCount <= 3)
                            {
                                processor.set.loadFlag = 0;
                            }
                            else
                            {
                                StartTimer();
                            }
                            
                        }

                        // A succeeded set, or one reported through LoadFail, frees its processor:
                        // it is removed, terminated and parked in processorIdleList.
                        if (shouldFinish)
                        {
                            // 从运行列表中移除
                            recycle = true;
                            processorRunningList.RemoveAt(index);
                            processor.Terminate();
                            // 放回空闲列表
                            processorIdleList.Add(processor);
                        }
                    }

                    if (GameAssetConfig.USE_MD5_VERIFY && !string.IsNullOrEmpty(strSupportedMD5))
                    {
                        // The exception is thrown after the retry or recycling above, so this
                        // processor's state is settled, but processors later in the list are not
                        // updated in this call.
                        throw new Exception(strSupportedMD5);
                    }
                }

                if (!recycle)
                {
                    index++;
                }
            }
        }
        private void StartTimer()
        {
            // Schedules UpdateTime on MainContainer.Instance five seconds later, unless one is
            // already pending, so repeated failures do not stack calls.
            if (!MainContainer.Instance.IsInvoking("UpdateTime"))
            {
                MainContainer.Instance.Invoke("UpdateTime", 5 );
            }

        }

        // 合并加载
        private void PushLoadAsset(LoadAsset loadAsset, bool front = false)
        {
            if (loadAsset == null)
            {
                return;
            }

            // Resorting is needed only when a set in mergeLoadList gains a new position, either
            // because it is new or because its type was raised.
            bool resort = false;
            // 查找合并列表
            LoadSet loadSet = mergeLoadList.Find((LoadSet set) => { return set.cdn_url == loadAsset.url; });
            if (loadSet != null)
            {
                loadSet.AddSet(loadAsset);
                // 优先级提升
                if (loadAsset.loadType < loadSet.loadType)
                {
                    loadSet.loadType = loadAsset.loadType;
                    resort = true;
                }
            }
            else
            {
                // 查找下载线程
                LoadProcessor processor = processorRunningList.Find((LoadProcessor proc) => { return proc.set.cdn_url == loadAsset.url; });
                // A set that is already downloading gains the request and possibly a raised type,
                // but it is not in mergeLoadList, so nothing is resorted; once raised above Cache,
                // preemption no longer picks it.
                if (processor != null)
                {
                    loadSet = processor.set;
                    loadSet.AddSet(loadAsset);
                    // 优先级提升
                    if (loadAsset.loadType < loadSet.loadType)
                    {
                        loadSet.loadType = loadAsset.loadType;
                    }
                }
                else
                {
                    // The new set copies URL, MD5 and length from this request;
                    // LoadProcessor.Download refreshes them from VersionManager before starting.
                    loadSet = new LoadSet();
                    loadSet.cdn_url = loadAsset.url;
                    loadSet.md5 = loadAsset.md5;
                    loadSet.length = loadAsset.length;
                    loadSet.loadType = loadAsset.loadType;
                    loadSet.AddSet(loadAsset);
                    mergeLoadList.Add(loadSet);
                    resort = true;
                }
            }

            // 重排
            if (resort)
            {
                mergeLoadList.Sort(CompareLoadSet);
            }

            // Only the head is checked, so each call drops at most one cached Cache set.
            RemoveCached();
        }

        // 合并加载
        private void PushLoadAsset(LoadSet set, bool front = false)
        {
            // Appends a preempted set as it is, without merging by URL, then resorts.
            mergeLoadList.Add(set);
            mergeLoadList.Sort(CompareLoadSet);
            RemoveCached();
        }

        // 排序
        int CompareLoadSet(LoadSet a, LoadSet b)
        {
            // Orders by LoadType alone, and List.Sort is not stable, so sets of equal type can
            // change order.
            if (a.loadType < b.loadType)
            {
                return -1;
            }
            else if (a.loadType > b.loadType)
            {
                return 1;
            }

            return 0;
        }

        // 是否已缓存
        private bool IsCached(LoadType loadType, string url, string md5)
        {
            bool isCached = false;
            // StreamingAssets and Load types never count as cached here.
            if (loadType == LoadType.Cache || loadType == LoadType.LoadCache)
            {
                isCached = Singleton<CacheManager>.Instance.IsCached(url, md5);
            }

            return isCached;
        }
        // 去掉已缓存的
        private void RemoveCached()
        {
            // A cached Cache-type head is dropped without invoking any of its callbacks.
            if (mergeLoadList.Count > 0 && mergeLoadList[0].loadType == LoadType.Cache && IsCached(mergeLoadList[0].loadType, mergeLoadList[0].cdn_url, mergeLoadList[0].md5))
            {
                mergeLoadList.RemoveAt(0);
            }
        }

        // 加载失败通知
        private void LoadFail(LoadSet set)
        {
            foreach(LoadAsset asset in set.sets)
            {
                if (asset.callback != null)
                {
                    // Each merged request that has a callback receives null to signal the failure.
                    asset.callback(null);
                }
            }
        }
    }
}
