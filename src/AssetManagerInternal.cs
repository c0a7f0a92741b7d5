/*
 * Keeps one AssetRef per asset name and Type in a static two-level dictionary, so one name can
 * hold, say, a GameObject and a Texture2D separately. LoadAsset creates the entry on first request
 * and has it Retrieve for the calling handler. Load fills an entry through GameAsset.LoadManager
 * when VersionManager lists the name, and from Resources otherwise. UnloadAsset passes a release
 * on to the entry. HeartBeat marks queued entries UnLoaded once their unload time passes, and
 * UnLoad removes an entry and schedules Resources.UnloadUnusedAssets, which OnUpdate runs after a
 * short delay.
 */
using System;
using System.Collections.Generic;
using GameAsset;
using UnityEngine;

public class AssetManagerInternal
{
    /// <summary>
    /// Seconds OnUpdate waits after the last UnLoad before calling Resources.UnloadUnusedAssets.
    /// </summary>
    const float unloadUnusedTimeMax = 0.1f;
    private static AssetManagerInternal _instance;

    private AssetManagerInternal() { }

    public static AssetManagerInternal Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetManagerInternal();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Static and therefore shared by every caller; the outer key is the asset name or Resources
    /// path, the inner key the requested type.
    /// </summary>
    static Dictionary<string, Dictionary<Type, AssetRef>> assetCache = new Dictionary<string, Dictionary<Type, AssetRef>>();

    /// <summary>
    /// Entries with an unloadTime; UpdateUnLoadQueue compares it with Time.time.
    /// </summary>
    static List<AssetRef> unLoadQueue = new List<AssetRef>();

    static List<AssetRef> retryQueue = new List<AssetRef>();
    /// <summary>
    /// Set by UnLoad; UpdateUnloadUnused counts seconds in unloadUnusedTime while it is set.
    /// </summary>
    static bool unloadUnused = false;
    static float unloadUnusedTime = 0;

    public AssetRef LoadAsset(UnityEngine.Object obj, string assetName, string proxyName, Type type, Action<UnityEngine.Object> callBack = null, bool isProxy = false)
    {
        // A proxy equal to the name carries nothing, so it is stored as empty.
        if (proxyName == assetName)
        {
            proxyName = string.Empty;
        }

        // An empty or null name returns null and never calls the callback.
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }

        if (!assetCache.ContainsKey(assetName))
        {
            Dictionary<Type, AssetRef> cache = new Dictionary<Type, AssetRef>();
            assetCache.Add(assetName, cache);
        }

        if (!assetCache[assetName].ContainsKey(type))
        {
            // Proxy name and owner object come from the first request only; later calls with
            // another proxy reuse this entry unchanged.
            AssetRef asset = new AssetRef(assetName, proxyName, type, obj);
            assetCache[assetName].Add(type, asset);
        }

        // With isProxy the entry is created or returned without a Retrieve, so no handler is
        // attached and no callback runs.
        if(!isProxy)
        {
            Action<UnityEngine.Object> cBack = (realasset) =>
            {
                if(callBack != null)
                {
                    callBack(realasset);
                }
            };
            assetCache[assetName][type].Retrieve(obj, cBack);
        }
        
        return assetCache[assetName][type];
    }

    /// <summary>
    /// The Resources path becomes the cache key, so releases must use that path or its last
    /// segment.
    /// </summary>
    public AssetRef LoadAssetFromLocal(UnityEngine.Object obj, string assetPath, Type type, Action<UnityEngine.Object> callBack = null)
    {
        return this.LoadAsset(obj, assetPath, string.Empty, type, callBack);
    }

    public void UnloadAsset(AssetRef asset, UnityEngine.Object handler, bool immediate = false)
    {
        if (asset != null)
        {
            this.UnloadAsset(asset.name, asset.type, handler, immediate);
        }
    }

    public void UnloadAsset(string assetName, Type type, UnityEngine.Object handler, bool immediate = false)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }
        bool isTarget = assetCache.ContainsKey(assetName);
        string realAssetName = assetName;
        try
        {
            if (!isTarget)
            {
                // When the exact name is missing, the first key ending in "/"+name is used, so
                // "gold" finds "UITextures/icons/gold". With several such keys, the dictionary's
                // enumeration order decides which one.
                string endSlash = "/" + assetName;
                var ee = assetCache.Keys.GetEnumerator();
                while (ee.MoveNext())
                {
                    string cacheAssetName = ee.Current;
                    if (cacheAssetName.EndsWith(endSlash))
                    {
                        isTarget = true;
                        realAssetName = cacheAssetName;
                        break;
                    }
                }
            }
            if (isTarget && assetCache[realAssetName].ContainsKey(type))
            {
                AssetRef asset = assetCache[realAssetName][type];
                if (immediate)
                {
                    // A survival time of 0 lets Release drop the asset without the usual delay.
                    asset.survivalTime = 0;
                }
                asset.Release(handler);
            }
        }
        catch (Exception e)
        {
            // Errors during lookup or release are logged and swallowed, so the caller never sees
            // them.
            Debuger.LogError("-----UnloadAsset: " + e.ToString());
        }
    }

    public void Clear()
    {
        // Drops every entry without calling Release on it, then lets Unity free whatever no longer
        // has references.
        assetCache.Clear();
        unLoadQueue.Clear();

        unloadUnused = false;
        retryQueue.Clear();
        Resources.UnloadUnusedAssets();
    }

    public AssetRef[] LoadDeps(AssetRef asset, Action<UnityEngine.Object> callback)
    {
        // An empty or missing dependency list returns null. Otherwise each slot holds the loaded
        // entry, or stays null when VersionManager has no detail for that dependency.
        string[] depAssets = GameAsset.VersionManager.Instance.GetDepAssets(asset.name);
        if (depAssets == null || depAssets.Length == 0)
        {
            return null;
        }
        else
        {
            AssetRef[] ret = new AssetRef[depAssets.Length];
            for (int i = 0; i < depAssets.Length; ++i)
            {
                AssetBundleVO.Asset assetDetail = GameAsset.VersionManager.Instance.GetAssetDetail(depAssets[i]);
                // Dependencies use the parent's DummyObj as their handler and no proxy name.
                if (assetDetail != null)
                    ret[i] = this.LoadAsset(asset.DummyObj, assetDetail.name, null, GameAsset.VersionManager.Instance.GetType(assetDetail.type), callback);
            }
            return ret;
        }
    }

    public void Load(AssetRef asset)
    {
        if (GameAsset.VersionManager.Instance.IsInVersion(asset.name))
        {
            asset.location = AssetRef.Location.Remote;
            // Remote loads are asynchronous: status stays as it was until this callback sets
            // Loaded or Error.
            GameAsset.LoadManager.Instance.Load(asset.name, asset.type, (obj) =>
            {
                if (obj)
                {
                    asset.asset = obj;
                    asset.status = AssetRef.Status.Loaded;
                }
                else
                {
                    asset.status = AssetRef.Status.Error;
                }
            }, GameAsset.LoadManager.LoadType.Load);
        }
        else
        {
            asset.location = AssetRef.Location.Local;
            // Local loads finish before Load returns, with Error when Resources finds nothing of
            // that type.
            asset.asset = Resources.Load(asset.name, asset.type);
            asset.status = asset.asset != null ? AssetRef.Status.Loaded : AssetRef.Status.Error;
        }
    }

    public void CancelLoad(AssetRef asset)
    {
    }

    public void UnLoad(AssetRef asset)
    {
        // Does nothing when the entry was never cached or was already removed.
        if (assetCache.ContainsKey(asset.name) && assetCache[asset.name].ContainsKey(asset.type))
        {
            assetCache[asset.name].Remove(asset.type);
            if (assetCache[asset.name].Count == 0)
            {
                // Removes the name key once its last type is gone, so later name lookups do not
                // see an empty shell.
                assetCache.Remove(asset.name);
            }
            asset.asset = null;

            asset.Hanlders.Clear();

            // Asks UpdateUnloadUnused to free the native asset on a later frame instead of at
            // once.
            unloadUnused = true;

        }
    }

    public void AddToUnLoadQueue(AssetRef asset)
    {
        unLoadQueue.Add(asset);
    }

    public void RemoveFromUnLoadQueue(AssetRef asset)
    {
        unLoadQueue.Remove(asset);
    }

    public void UpdateUnLoadQueue()
    {
        float now = Time.time;
        // Entries whose time has passed are only marked UnLoaded; this loop does not remove them
        // from the queue or call UnLoad.
        for (int i = unLoadQueue.Count - 1; i >= 0; --i)
        {
            if (unLoadQueue[i].unloadTime <= now)
            {
                AssetRef tmp = unLoadQueue[i];
                tmp.status = AssetRef.Status.UnLoaded;                
            }
        }
    }
    
    public void UpdateUnloadUnused()
    {
        if(!unloadUnused)
        {
            return;
        }

        // The check comes before the add, so after the flag is set the call runs on the first
        // frame where at least 0.1 s has built up. Further UnLoad calls in that window are covered
        // by the same pass.
        if (unloadUnusedTime >= unloadUnusedTimeMax)
        {
            unloadUnused = false;
            unloadUnusedTime = 0;
            Resources.UnloadUnusedAssets();
        }
        unloadUnusedTime += Time.deltaTime;
        
    }

    public void HeartBeat()
    {
        // Must be called regularly from outside; nothing in this class schedules it.
        this.UpdateUnLoadQueue();
    }

    public void OnUpdate()
    {
        // Must be called every frame so the deltaTime count advances.
        UpdateUnloadUnused();
    }
}
