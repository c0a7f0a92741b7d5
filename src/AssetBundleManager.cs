using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 资源管理类
/// </summary>
public class AssetBundleManager : MonoBehaviour {
    
    public const int MaxWWWCount = 5;

    public class AssetBundleRef {
        public int version;
        public string name;
        public string url;
        public bool allocMemory;
        public bool versionChanged;
        public string type;
        public List<string> childAssets;

        public AssetBundleRef(string name, string strUrlIn, int intVersionIn, List<string> childAssets, string type = "texture", bool allocMemory = false) {
            this.name = name;
            url = strUrlIn;
            version = intVersionIn;
            this.childAssets = childAssets;
            this.type = type;
            this.allocMemory = allocMemory;
        }
    };

    private int currWWWCount = 0;
    

    #region bundle memory
    private int currentLoaded = 0;
    private int totalLoaded = 0;
    private int listIndex = 0;//队列索引

    private System.Action callBack;

    private AssetBundleDelegate _assetDelegate;
    private List<AssetBundleRef> _assetList;

	private Dictionary<string, AssetBundleRef> bundleDic = new Dictionary<string,AssetBundleRef>();

    /// <summary>
    /// 重名资源名称映射.
    /// </summary>
    private Dictionary<string, Object> needLoadMemoryCaches = new Dictionary<string, Object>();
   

    /// <summary>
    /// 判断资源是否存在
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public bool ContainsAssetName(string fileName) {
        return bundleDic.ContainsKey(fileName);
    }

    public void FindAssetByName(string fileName, System.Type type, System.Action<Object> callBack) {
        Object asset = null;
        needLoadMemoryCaches.TryGetValue(fileName, out asset);
		if(asset){
			callBack(asset);
			needLoadMemoryCaches.Remove(fileName);
		}//刚加载过
        else{
            AssetBundleRef refAsset = bundleDic[fileName];
            StartCoroutine(DownLoadAssetByName(new string[] { fileName }, type, refAsset, (assetDic, state, info) =>
            {
                switch (state) {
                    case BundleState.Loaded:
                        assetDic.TryGetValue(fileName, out asset);
                        break;
                    case BundleState.Error:
                        asset = null;
                        break;
                }
                callBack(asset);
            }));
        }     
	}

    public void UpdateBundleList(List<AssetBundleRef> assetList) {
        _assetList = assetList;
        UpdateBundleDic(_assetList);
    }

    /// <summary>
    /// 重载
    /// </summary>
    /// <param name="assetList"></param>
    /// <param name="loadComplete"></param>
    /// <param name="isQueue"></param>
    public void LoadToCache(List<AssetBundleRef> assetList, System.Action loadComplete, bool isQueue = true) {
        callBack = loadComplete;
        LoadToCache(assetList, new InnerAssetDelegate(), isQueue);
    }

    /// <summary>
    /// 加载资源到内存
    /// </summary>
    /// <param name="assetList"></param>
    /// <param name="isQueue"></param>
    public void LoadToCache(List<AssetBundleRef> assetList, AssetBundleDelegate assetDelegate, bool isQueue = true) {
        currentLoaded = 0;
        totalLoaded = assetList.Count;

        listIndex = 0;

        _assetDelegate = assetDelegate;
        if (null == _assetDelegate) {
            _assetDelegate = new InnerAssetDelegate();
        }
       

        _assetList = assetList;
        UpdateBundleDic(_assetList);
 
        if (isQueue) {
            if (listIndex < totalLoaded) {
                LoadAssetWithQueue(assetList[listIndex++]);
            } else {
                ThreadAssetCallBack(BundleState.LoadComplete, null, string.Empty);
            }
        } else {
            LoadAssetWithThread(assetList);
        }
    }

    private void UpdateBundleDic(List<AssetBundleRef> assetList) {
        bundleDic.Clear();
        foreach (AssetBundleRef asset in assetList) {
            foreach (string name in asset.childAssets) {
                bundleDic[name] = asset;
            }
        }
    }


    private void CacheAssetByType(AssetBundleRef asset, Object[] bundleAssets) {
        foreach (Object obj in bundleAssets) {
            needLoadMemoryCaches[obj.name] = obj;//放入资源映射名
        }
    }

    /// <summary>
    /// 加入memory-map//加载进来
    /// </summary>
    /// <param name="asset"></param>
    /// <param name="bundle"></param>
    private void CacheAssetAndUnloadBundleMemory(AssetBundleRef asset, UnityEngine.AssetBundle bundle) {
        Object[] bundleAssets = bundle.LoadAll();
        CacheAssetByType(asset, bundleAssets);
        bundle.Unload(false);
    }

    private void QueueAssetCallBack(BundleState state, AssetBundleRef asset, string info) {
        if (BundleState.Error == state) {
            _assetDelegate.OnError(asset.url + ":" + asset.version+":"+info);
        } else {
            currentLoaded++;
            _assetDelegate.OnProgress(currentLoaded, totalLoaded, asset.url, asset.version);
        }
        
        if (listIndex < totalLoaded) {
            LoadAssetWithQueue(_assetList[listIndex++]);
        } else {
            _assetDelegate.OnComplete();
            if (null != callBack) {
                callBack();
            }
        }
    }


    private void LoadAssetWithQueue(AssetBundleRef asset) {
        if (Caching.IsVersionCached(asset.url, asset.version)) {
            Debuger.Log("caching...." + asset.url);
            if (asset.allocMemory) {
                StartCoroutine(DownLoadAssetBundle(asset, (state, resultAsset, info) =>
                {
                    QueueAssetCallBack(state, resultAsset, info);
                }));
               
            } else {
                QueueAssetCallBack(BundleState.Loaded, asset, string.Empty);
            }
            
        } else {
            StartCoroutine(DownLoadAssetBundle(asset, (state,resultAsset,info)=>
            {
                QueueAssetCallBack(state, resultAsset, info);
            }));
        }
    }

    private void ThreadAssetCallBack(BundleState state, AssetBundleRef asset, string info) {
        switch (state) {
            case BundleState.Loaded:{
                currentLoaded++;
                _assetDelegate.OnProgress(currentLoaded, totalLoaded, asset.url, asset.version);
                break;
            }
            case BundleState.Error: {
                _assetDelegate.OnError(asset.url + ":" + asset.version + ":" + info);
                break;
            }
            case BundleState.LoadComplete: {
                _assetDelegate.OnComplete();
                if (null != callBack) {
                    callBack();
                }
                break;
            }
          
        }
    }

    private void LoadAssetWithThread(List<AssetBundleRef> assets) {
        currWWWCount = 0;//初始化一下
        
        //取出全部缓存对象
        List<AssetBundleRef> cacheList = assets.FindAll((obj) =>
        {
            return Caching.IsVersionCached(obj.url, obj.version) && !obj.allocMemory;
        });
        //找出需要下载的对象
        List<AssetBundleRef> unCacheList = assets.FindAll((obj) =>
        {
            return !Caching.IsVersionCached(obj.url, obj.version) || Caching.IsVersionCached(obj.url, obj.version) && obj.allocMemory;
        });
        //加载缓存中的资源
        foreach (AssetBundleRef assetBundle in cacheList) {
            ThreadAssetCallBack(BundleState.Loaded, assetBundle, string.Empty);
        }
        if (unCacheList.Count > 0) {
            StartCoroutine(DownLoadAssetBundle(unCacheList, (state, resultAsset, info) =>
            {
                ThreadAssetCallBack(state, resultAsset, info);
            }));
        } else {
            ThreadAssetCallBack(BundleState.LoadComplete, null, string.Empty);
        }
       
    }

    private enum BundleState { Error, Loaded, LoadComplete }
    private enum AssetType { texture }

    private HashSet<string> assetHash = new HashSet<string>();

    private IEnumerator DownLoadAssetByName(string[] assetNames, System.Type type, AssetBundleRef asset, System.Action<Dictionary<string, Object>, BundleState, string> callBack) {

        Object assetObj=null;
        while (!Caching.ready) {
            yield return null;
        }

        while (currWWWCount >= MaxWWWCount) {
            yield return null;
        }
        currWWWCount++;

        while (assetHash.Contains(asset.url)) {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(asset.url, asset.version)) {
            assetHash.Add(asset.url);

            yield return www;
            if (null != www.error) {
                currWWWCount--;
                assetHash.Remove(asset.url);
                callBack(null, BundleState.Error, www.error);
                yield break;
            }
            currWWWCount--;
            AssetBundle assetBundle = www.assetBundle;
            Dictionary<string,Object> bundleAssets = new Dictionary<string, Object>();
            if (type != typeof(GameObject)) {
                for (int i = 0; i < assetNames.Length; ++i) {
                    assetObj = assetBundle.Load(assetNames[i], type);
                    bundleAssets.Add(assetNames[i], assetObj);
                }                
            }
            else
            {
                for (int i = 0; i < assetNames.Length; ++i)
                {
                    assetObj = assetBundle.mainAsset;
                    bundleAssets.Add(assetNames[i], assetObj);
                }
            }


            assetBundle.Unload(false);
            assetHash.Remove(asset.url);
            callBack(bundleAssets, BundleState.Loaded, string.Empty);
        }
    }

    private IEnumerator DownLoadAssetBundle(AssetBundleRef asset, System.Action<BundleState,AssetBundleRef,string> callBack) {

        while (!Caching.ready) {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(asset.url, asset.version)) {
            yield return www;
            if (null != www.error) {
                callBack(BundleState.Error, asset, www.error);
            } else {

                if (asset.allocMemory) {
                    CacheAssetAndUnloadBundleMemory(asset, www.assetBundle);
                }

                callBack(BundleState.Loaded, asset, string.Empty);
            }
        }
    }
   
    private IEnumerator DownLoadAssetBundle(List<AssetBundleRef> assetList, System.Action<BundleState, AssetBundleRef, string> callBack) {
        //先判断版本文件是否准备好，在缓存系统初始化时开启一个协同等待，ready改为true时做初始化操作
        while (!Caching.ready) {
            yield return null;
        }

        foreach (AssetBundleRef asset in assetList) {
            //计数器控制WWW一次加载的数量
            while (currWWWCount >= MaxWWWCount) {
                yield return null;
            }
            currWWWCount++;
            using (WWW www = WWW.LoadFromCacheOrDownload(asset.url, asset.version)) {
                yield return www;
                if (null != www.error) {
                    currWWWCount--;
                    callBack(BundleState.Error, asset, www.error);
                    continue;
                }
                
                if (asset.allocMemory) {
                    CacheAssetAndUnloadBundleMemory(asset, www.assetBundle);
                }
                currWWWCount--;
                callBack(BundleState.Loaded, asset, string.Empty);
            }
        }
        
        callBack(BundleState.LoadComplete, null, string.Empty);
           
    }

    private static AssetBundleManager _instance;
    public static AssetBundleManager instance {
        get {
            if (_instance == null) {
                
                GameObject obj = GameObject.Find("/_AssetBundleManager");
                
                if (obj == null) {                    
                    obj = new GameObject("_AssetBundleManager");
                }
                
                //验证组件完整性.
                #if UNITY_EDITOR
                obj.hideFlags = HideFlags.DontSave;
                #else
                obj.hideFlags = HideFlags.HideAndDontSave;
                #endif
                
                AssetBundleManager bundleComponent = obj.GetComponent<AssetBundleManager>();
                
                if (bundleComponent == null) {                    
                    bundleComponent = obj.AddComponent<AssetBundleManager>();
                }
                
                _instance = bundleComponent;
            }
            return _instance;
        }
    }


    private class InnerAssetDelegate : AssetBundleDelegate {
        public void OnProgress(int currentLoaded, int totalLoaded, string bundleUrl = "", int version = -1) {

        }

        public void OnError(string error) {

        }

        public void OnComplete() {

        }
    }
    #endregion
}
