/*
 * A reference-counted handle for one asset, with loading and unloading run as a state machine:
 * assigning status exits the current state object and enters the one for the new value. Retrieve
 * registers a requester's callback, raises the count and starts LoadingDeps unless a load is under
 * way or done. LoadingDeps waits for pending dependencies, then Loading asks AssetManagerInternal
 * for the asset. Loaded and Error fire the registered callbacks once. Release lowers the count,
 * and at zero or below UnLoading queues the asset with a deadline and gives back its dependencies.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetRef
{
	public enum Status
	{
		LoadingDeps,
		Loading,
		Loaded,
		UnLoading,
		UnLoaded,
		Error
	}
	
	public enum Location
	{
		Local,
		Remote
	}
	
	private abstract class FSMState<T>
	{
		public abstract void Enter(T entity);
		
		public abstract void Exit(T entity);
	}
	
	private class FSM<T>
	{
		private T owner;
		
		private FSMState<T> current;
		
		public FSM(T owner)
		{
			this.owner = owner;
		}
		
		/// <summary>
		/// Changing to the same state still runs its Exit and Enter, so assigning status its
		/// current value restarts that state.
		/// </summary>
		public void Change(FSMState<T> newState)
		{
			if (current != null)
			{
				current.Exit(owner);
			}
			// current is set before Enter, so when an Enter itself assigns status, the nested
			// Change exits the right state and leaves the newer one current.
			current = newState;
			if (current != null)
			{
				current.Enter(owner);
			}
		}
	}
	
	private class LoadingDeps : FSMState<AssetRef>
	{
		private static readonly LoadingDeps instance = new LoadingDeps();
		
		public static LoadingDeps Instance
		{
			get
			{
				return instance;	
			}
		}
		
		public override void Enter(AssetRef asset)
		{
			AssetRef[] assetRefs = null;
			HashSet<string> waitDeps = null;
			// The callback can fire before waitDeps is built; with waitDeps still null the
			// status check after LoadDeps decides when to move to Loading.
			var depRefs = AssetManagerInternal.Instance.LoadDeps(asset, delegate (UnityEngine.Object o) 
				{
					// A failed dependency puts this asset into Error, which releases its
					// dependencies and fires its callbacks.
					if (o == null)
					{
						asset.status = Status.Error;
						return;
					}
					if (waitDeps != null)
					{
						waitDeps.Remove(o.name);
						if (waitDeps.Count == 0)
						{
							asset.status = Status.Loading;
						}
					}
					else
					{
						// Left to the status check after LoadDeps returns.
					}
				});
			asset.DepAssets = depRefs;
			assetRefs = depRefs;
			
			if (assetRefs == null || assetRefs.Length == 0)
			{
				asset.status = Status.Loading;
			}
			else
			{
				waitDeps = new HashSet<string>();
				
				// Only dependencies still in LoadingDeps or Loading are waited for. Example: one
				// Loaded and two Loading dependencies give waitDeps a count of 2, and the second
				// callback moves this asset to Loading.
				foreach (AssetRef depAsset in assetRefs)
				{
					if (depAsset != null)
					{
						if (depAsset.status == Status.Loading || depAsset.status == Status.LoadingDeps)
						{
							waitDeps.Add(depAsset.name);
						}
					}
				}
				
				if (waitDeps.Count == 0)
				{
					asset.status = Status.Loading;
				}
			}
		}
		
		public override void Exit(AssetRef asset)
		{}
		
	}
	
	private class Loading : FSMState<AssetRef>
	{
		private static readonly Loading instance = new Loading();
		
		public static Loading Instance
		{
			get
			{
				return instance;	
			}
		}
		
		public override void Enter(AssetRef asset)
		{	
			// UnLoading does not clear _asset, so a retrieve before the unload finishes skips
			// loading and goes straight to Loaded.
			if (asset.asset == null)
			{
				AssetManagerInternal.Instance.Load(asset);
			}
			else
			{
				asset.status = Status.Loaded;
			}
		}
		
		public override void Exit(AssetRef asset)
		{
			// Runs on every exit from Loading, including the normal move to Loaded.
			AssetManagerInternal.Instance.CancelLoad(asset);
		}
		
	}
	
	private class Loaded : FSMState<AssetRef>
	{
		private static readonly Loaded instance = new Loaded();
		
		public static Loaded Instance 
		{ 
			get { return instance; } 
		}
		
		public override void Enter(AssetRef asset)
		{
			// The proxy's reference is given back before the callbacks receive the real asset.
			if (asset._proxy != null)
			{
				asset._proxy.Release();
				asset._proxy = null;
			}
			asset.CallBack();
		}
		
		public override void Exit(AssetRef asset)
		{}
	}
	
	private class UnLoading : FSMState<AssetRef>
	{
		private static readonly UnLoading instance = new UnLoading();

		public static UnLoading Instance 
		{
			get { return instance; }  
		}

		public override void Enter(AssetRef asset)
		{
			// Deadline in Time.time seconds: with the default survivalTime of 10, entering at time
			// 5 gives 15, and re-entering pushes it out again.
			asset._unloadTime = Time.time + asset.survivalTime;
			AssetManagerInternal.Instance.AddToUnLoadQueue(asset);
			asset.UnloadDeps();
		}

		public override void Exit(AssetRef asset)
		{
			AssetManagerInternal.Instance.RemoveFromUnLoadQueue(asset);
		}
		
	}
	
	private class UnLoaded : FSMState<AssetRef>
	{
		private static readonly UnLoaded instance = new UnLoaded();
		
		public static UnLoaded Instance 
		{
			get { return instance; } 
		}
		
		public override void Enter(AssetRef asset)
		{
			AssetManagerInternal.Instance.UnLoad(asset);
			GameAsset.PostProcessor.Instance.UnloadBundleWithAssetName(asset.name);
		}
		
		public override void Exit(AssetRef asset)
		{}
	}
	
	private class Error : FSMState<AssetRef>
	{
		private static readonly Error instance = new Error();
		
		public static Error Instance 
		{
			get { return instance; } 
		}
		
		public override void Enter(AssetRef asset)
		{
			asset.UnloadDeps();
			asset.CallBack();
		}
		
		public override void Exit(AssetRef asset)
		{}
	}
	
	private const float timeout = 3;
	
	private string _fileName;
	
	private string _path;
	
	private Object _asset;
	
	/// <summary>
	/// Retrieve calls minus Release calls; it can go below zero, and each Release at or below zero
	/// re-enters UnLoading.
	/// </summary>
	private int _count;
	
	private float _unloadTime;
	
	private float _survivalTime = 10.0f;
	
	private AssetRef _proxy;

	private Location _type;
	
	private Status _status;
	
	private FSM<AssetRef> _fsm;
	
	/// <summary>
	/// One callback per requester object; a repeated Retrieve from the same object replaces the
	/// earlier callback.
	/// </summary>
	private Dictionary<Object, System.Action<Object>> _handlers;
	
	private List<UnityEngine.Object> _removeHandlers;
	
	private AssetRef[] _depAssets;
	
	private UnityEngine.Object _dummyObj;

	public System.Type type;
	
	public AssetRef(string fileName, string proxyName, System.Type type, Object obj)
	{
		_fileName = fileName;
		this.type = type;
		_count = 0;
		_handlers = new Dictionary<UnityEngine.Object, System.Action<UnityEngine.Object>>();
		_removeHandlers = new List<UnityEngine.Object>();
		_fsm = new FSM<AssetRef>(this);
		// Assigned to the field, not the property, so UnLoaded.Enter does not run on construction.
		_status = Status.UnLoaded;
		
		if(!string.IsNullOrEmpty(proxyName)) {
			_proxy = AssetManagerInternal.Instance.LoadAsset(obj, proxyName, string.Empty, type);
		}
	}
	
	public string name
	{
		get 
		{ 
			return _fileName;
		}
	}
	
	public string path
	{
		get 
		{ 
			return _path;
		}
		set
		{
			_path = value;
		}
	}

    public Object asset
	{
		get 
		{ 
			return _asset;
		}
		set
		{
			_asset = value;
		}
	}
	
	public float unloadTime
	{
		get 
		{ 
			return _unloadTime;
		}
	}
	
	public Location location
	{
		get 
		{
			return _type;	
		}
        set
        {
            _type = value;
        }
	}
	
	public AssetRef[] DepAssets
	{
		get
		{
			return _depAssets;
		}
		set
		{
			_depAssets = value;
		}
	}
	
	public Object DummyObj
	{
		get
		{
			if (_dummyObj == null)
			{
				_dummyObj = new AnimationClip();
			}
			return _dummyObj;
		}
	}	
	
	public float survivalTime
	{
		get 
		{ 
			return _survivalTime; 
		}
        set
        {
            _survivalTime = value;
			if (_proxy != null)
			{
				_proxy.survivalTime = value;
			}
        }		
	}
	
	public Status status
	{
		get 
		{ 
			return _status;
		}
		set
		{
			_status = value;
			switch(value)
			{
				case Status.LoadingDeps:
					_fsm.Change(LoadingDeps.Instance);
					break;
				case Status.Loading:
					_fsm.Change(Loading.Instance);
					break;
				case Status.Loaded:
					_fsm.Change(Loaded.Instance);
					break;
				case Status.UnLoading:
					_fsm.Change(UnLoading.Instance);
					break;
				case Status.UnLoaded:
					_fsm.Change(UnLoaded.Instance);
					break;
				case Status.Error:
					_fsm.Change(Error.Instance);
					break;
				default:
					break;
			}
		}
	}
	
	public Dictionary<Object, System.Action<Object>> Hanlders
	{
		get { return _handlers; }
	}
	
	public void Retrieve(Object obj, System.Action<Object> handler)
	{
		if (obj == null)
		{
			return;
		}
		
		_count ++;
		if (!_handlers.ContainsKey(obj))
		{
			_handlers.Add(obj, handler);
		}
		else
		{
			_handlers[obj] = handler;
		}
		
		// An asset already present is delivered at once, which fires and clears every pending
		// callback, not just this one.
		if (_asset != null)
		{
			CallBack();
		}
		else if(_proxy != null)
		{
			// Until the real asset arrives, the proxy gets the same requester and handler, so the
			// caller is served the proxy's object first.
			_proxy.Retrieve(obj, handler);
		}
		
		// UnLoaded, UnLoading and Error restart the chain; a retrieve during UnLoading leaves the
		// unload queue through UnLoading.Exit.
		if (status != Status.LoadingDeps && status != Status.Loading && status != Status.Loaded)
		{
			status = Status.LoadingDeps;
		}
	}
	
	public void Release(Object handler = null)
	{
		_count --;
		
		// Removal waits for the next CallBack, which drops the requester before any callback
		// fires.
		if (handler != null && _handlers.ContainsKey(handler))
		{
			_removeHandlers.Add(handler);
		}
		
		if(asset == null && _proxy != null) {
			_proxy.Release(handler);
		}
		
		if (_count <= 0)
		{
			status = Status.UnLoading;
		}
	}
	
	public void UnloadDeps()
	{
		// Each dependency is released once with DummyObj as requester, and the array is then
		// dropped, so a second call does nothing.
		if (DepAssets != null)
		{
			for (int i = 0; i < DepAssets.Length; ++i)
			{
				AssetManagerInternal.Instance.UnloadAsset(DepAssets[i], DummyObj);
			}
			DepAssets = null;
		}
	}
	
    private void CallBack() 
	{
		foreach(Object key in _removeHandlers) 
		{
			if(_handlers.ContainsKey(key)) 
			{
				_handlers.Remove(key);
			}
		}
		_removeHandlers.Clear();
		
        foreach(KeyValuePair<Object, System.Action<Object>> kvp in _handlers) 
		{
            if(kvp.Key != null && kvp.Value != null) 
			{
                kvp.Value(_asset);
            }
        }
		// Clearing makes each registration one-shot; a requester must Retrieve again to be
		// notified again.
		_handlers.Clear();
    }
	
}
