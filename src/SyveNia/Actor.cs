/*
 * Game object that owns data, an asynchronously loaded view and optionally a state machine over
 * itself. InitData stores the data and requests its mainAsset from AssetManager; when the callback
 * delivers a GameObject, OnMainAssetSetup instantiates a view and raises ViewCompleteEvent.
 * ReleaseData destroys the view and unloads the asset under the same name.
 */
using System;
using UnityEngine;

namespace SyveNia
{
    public class Actor : GIGObject, IEventDispatcher
    {
        protected FSM<Actor> _fsm;
        protected AbstractActorView _view;
        protected AbstractActorVO _data;

        protected bool _viewLoaded;

        protected UnityEngine.Object _dummyObj = new AnimationClip();
        public event Action<Actor> ViewCompleteEvent;

        public AbstractActorView BaseView
        {
            get { return _view;}
        }

        public AbstractActorVO BaseData
        {
            get { return _data; }
        }

        public bool ViewLoaded { get { return _viewLoaded; } }


        protected virtual void InitFSM()
        {
            _fsm = new FSM<Actor>(this);
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        public virtual void InitData(AbstractActorVO data)
        {
            // data must be non-null; _data is assigned first because UnloadAsset later reads the
            // asset name from it.
            _data = data;
            LoadAsset(data.mainAsset);
        }

        public virtual void ReleaseData()
        {
            // Unloads before clearing _data, since UnloadAsset dereferences _data.mainAsset.
            UnloadAsset();
            _data = null;
        }

        public void LoadAsset(string assetName)
        {
            _viewLoaded = false;
            // _dummyObj is the same instance later passed to the unload call.
            AssetManager.Instance.LoadGameObject(assetName, OnAssetLoaded, _dummyObj, string.Empty);
        }

        public void OnAssetLoaded(UnityEngine.Object assetObj)
        {
            // A null or non-GameObject result is dropped without notice: ViewLoaded stays false
            // and ViewCompleteEvent does not fire for that load.
            if (assetObj != null && assetObj is GameObject)
            {
                OnMainAssetSetup(assetObj as GameObject);
            }
        }

        public virtual void OnMainAssetSetup(GameObject asset)
        {
            _view = AbstractActorView.CreateView<AbstractActorView>(asset);
            NotifyViewComplete();
        }

        protected void NotifyViewComplete()
        {
            // The flag is set before the event so handlers see ViewLoaded true; it is set even
            // when CreateView returned null.
            _viewLoaded = true;
            if (ViewCompleteEvent != null)
            {
                ViewCompleteEvent(this);
            }
        }

        public void UnloadAsset()
        {
            _viewLoaded = false;
            AbstractActorView.DestoryView(_view);
            _view = null;
            AssetManager.Instance.UnloadAsset<GameObject>(_data.mainAsset, _dummyObj, false);
        }
    }
}
