/*
 * Takes a finished WWW download plus its LoadSet and passes each requested asset to that entry's
 * callback. VersionManager decides from the set's cdn url whether the bundle is a leaf. Leaf
 * bundles are opened, read and released with Unload(false) within the same call. Other bundles are
 * kept in _bundleCache under set.md5, wrapped in a BundleStatus that counts loads, so UnloadBundle
 * drops one only when its count returns to zero. Entries of LoadType.Cache get no callback on
 * success, but a null download or bundle sends null to every entry's callback, Cache entries
 * included.
 */
using System;
using System.Collections.Generic;

namespace GameAsset
{
    public class PostProcessor : Singleton<PostProcessor>
    {
        /// <summary>
        /// Maps a bundle md5 to its kept bundle; ClearBundleCache unloads all of them regardless of
        /// reference counts.
        /// </summary>
        Dictionary<string, BundleStatus> _bundleCache = new Dictionary<string, BundleStatus>();

        public void Process(UnityEngine.WWW www, LoadSet set)
        {
            if (set == null)
            {
                return;
            }

            if (www == null)
            {
                ErrorCallback(set);
                return;
            }

            // Leaf bundles skip the cache entirely, so each Process call for one opens and
            // releases it again.
            if (Singleton<VersionManager>.Instance.IsLeafBundle(set.cdn_url))
            {
                ProcessLeaf(www, set);
            }
            else
            {
                PrecessNode(www, set);
            }
        }

        private void PrecessNode(UnityEngine.WWW www, LoadSet set)
        {
            // Entries are keyed by set.md5; UnloadBundleWithAssetName finds them through
            // VersionManager.GetMD5 of the asset's cdn url.
            BundleStatus status = GetCachedBundle(set.md5);
            if (status == null)
            {
                status = CacheBundle(set.md5, www.assetBundle);
            }

            if (status == null || !status.isValid)
            {
                ErrorCallback(set);
                return;
            }

            UnityEngine.Object asset = null;
            foreach (LoadAsset loadAsset in set.sets)
            {
                if (loadAsset.loadType == LoadManager.LoadType.Cache)
                {
                    continue;
                }

                // GameObject requests take the bundle's main asset instead of loading by name, so
                // assetName is ignored for them.
                if (loadAsset.type == typeof (UnityEngine.GameObject))
                {
                    // Each load here raises refCount by one, so a set with two non-Cache entries
                    // adds two references to release later.
                    asset = status.LoadMainAsset();
                }
                else
                {
                    asset = status.Load(loadAsset.assetName, loadAsset.type);
                }

                if (loadAsset.callback != null)
                {
                    loadAsset.callback(asset);
                }
            }
        }

        private void ProcessLeaf(UnityEngine.WWW www, LoadSet set)
        {
            UnityEngine.AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                ErrorCallback(set);
                return;
            }

            UnityEngine.Object asset = null;
            foreach (LoadAsset loadAsset in set.sets)
            {
                if (loadAsset.loadType == LoadManager.LoadType.Cache)
                {
                    continue;
                }

                if (loadAsset.type == typeof (UnityEngine.GameObject))
                {
                    asset = bundle.mainAsset;
                }
                else
                {
                    asset = bundle.Load(loadAsset.assetName, loadAsset.type);
                }

                if (loadAsset.callback != null)
                {
                    loadAsset.callback(asset);
                }
            }

            // Unload(false) frees the bundle but keeps objects already loaded, so assets handed to
            // the callbacks stay usable.
            bundle.Unload(false);
        }

        private void ErrorCallback(LoadSet set)
        {
            foreach (LoadAsset set2 in set.sets)
            {
                if (set2.callback != null)
                {
                    set2.callback(null);
                }
            }
        }

        public void ClearBundleCache()
        {
            foreach (var v in _bundleCache.Values)
            {
                v.UnloadBundle();
            }

            _bundleCache.Clear();
        }

        public BundleStatus GetCachedBundle(string bundleId)
        {
            BundleStatus ret = null;
            if (_bundleCache.TryGetValue(bundleId, out ret))
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// If the id is already present, the existing entry is returned and the passed bundle is
        /// not stored.
        /// </summary>
        private BundleStatus CacheBundle(string bundleId, UnityEngine.AssetBundle assetBundle)
        {
            if (assetBundle == null)
            {
                return null;
            }

            BundleStatus ret = null;
            if (!_bundleCache.TryGetValue(bundleId, out ret))
            {
                ret = BundleStatus.Create(assetBundle);
                _bundleCache.Add(bundleId, ret);
            }

            return ret;
        }

        /// <summary>
        /// Releases one reference. For example, after two loads refCount is 2: the first call
        /// leaves 1 and keeps the entry, the second reaches 0, unloads the bundle and removes the
        /// entry. An unknown id does nothing, and a null entry is removed at once.
        /// </summary>
        public void UnloadBundle(string bundleId)
        {
            BundleStatus ret = null;
            if (_bundleCache.TryGetValue(bundleId, out ret))
            {
                if (ret != null)
                {
                    if (!ret.UnloadAsset())
                    {
                        return;
                    }
                }

                _bundleCache.Remove(bundleId);
            }
        }

        public void UnloadBundleWithAssetName(string assetName)
        {
            string url = Singleton<VersionManager>.Instance.GetCdnURL(assetName);
            string md5 = Singleton<VersionManager>.Instance.GetMD5(url);
            UnloadBundle(md5);
        }

        /// <summary>
        /// Wraps a kept bundle with the number of assets loaded from it; isValid is fixed at
        /// creation from whether the bundle was non-null.
        /// </summary>
        public class BundleStatus
        {
            public UnityEngine.AssetBundle assetBundle;
            public int refCount;
            public bool isValid = true;

            public static BundleStatus Create(UnityEngine.AssetBundle assetBundle)
            {
                BundleStatus ret = new BundleStatus();
                ret.assetBundle = assetBundle;
                ret.refCount = 0;
                ret.isValid = assetBundle != null;
                return ret;
            }

            public UnityEngine.Object Load(string assetName, System.Type type)
            {
                if (assetBundle)
                {
                    ++refCount;
                    return assetBundle.Load(assetName, type);
                }

                return null;
            }

            public UnityEngine.Object LoadMainAsset()
            {
                if (assetBundle)
                {
                    ++refCount;
                    return assetBundle.mainAsset;
                }

                return null;
            }

            /// <summary>
            /// Returns true only when this call brings the count to exactly zero, after unloading
            /// the bundle.
            /// </summary>
            public bool UnloadAsset()
            {
                --refCount;
                if (refCount == 0)
                {
                    UnloadBundle();
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Ignores refCount, and setting the field to null makes later Load and LoadMainAsset
            /// calls return null.
            /// </summary>
            public void UnloadBundle()
            {
                if (assetBundle != null)
                {
                    assetBundle.Unload(false);
                    assetBundle = null;
                }
            }
        }
    }
}
