/*
 * Scene builder that loads a Unity scene asynchronously, either from a local build scene or after
 * AssetManager fetches it, and tears down by loading the scene named Null. While an AsyncOperation
 * runs, the builder ticks itself, forwarding each progress change and finishing when progress
 * equals _maxPercent. Completion and progress are routed by the base IsAlive flag, so the same
 * Tick serves both building and destroying.
 */
using System;
using UnityEngine;

namespace SyveNia
{
    public class UnitySceneBuilder : AbstractSceneBuilder, ITicker
    {
        public const float ActiveMaxPercent   = 1.0f;
        public const float DeactiveMaxPercent = 0.9f;

        public static readonly string NullSceneName = "Null";

        private bool _localAsset;
        private AsyncOperation _loadHandler;
        private float _lastPercent;
        private float _maxPercent = ActiveMaxPercent;

        public UnitySceneBuilder(bool localAsset = false)
        {
            _localAsset = localAsset;
        }

        public override void Build(AbstractSceneVO vo)
        {
            // base.Build must run first: OnLoadAssetComplete reads Data.MainAsset, and IsAlive
            // sends later progress to the load channel.
            base.Build(vo);
            LoadAsset(vo.MainAsset);
            _lastPercent = 0;
            NotifyBuildProgress(_lastPercent);
        }

        public override void Destory()
        {
            _lastPercent = 0;
            NotifyDestoryProgress(_lastPercent);
            Unload();
            // UnloadAsset reads Data.MainAsset, so it runs before base.Destory clears Data;
            // base.Destory then sets IsAlive false, making the pending Tick completion an unload
            // completion.
            UnloadAsset();

            base.Destory();
        }

        protected override void SetActive(bool state)
        {
            base.SetActive(state);
            if(_loadHandler != null)
            {
                // With activation off, Unity holds progress at 0.9, so a load waiting for 1.0
                // cannot complete until Active is set true again.
                _loadHandler.allowSceneActivation = state;
            }
        }

        private void LoadAsset(string assetName)
        {
            if(_localAsset)
            {
                Load(assetName);
            }
            else
            {
                AssetManager.Instance.LoadScene(assetName, OnLoadAssetComplete, _dummyObj);
            }
        }

        private void OnLoadAssetComplete(UnityEngine.Object asset)
        {
            Load(Data.MainAsset);
        }

        private void Load(string assetName)
        {
            _loadHandler = Application.LoadLevelAsync(assetName);

            if (_loadHandler == null)
            {
                throw new Exception("Load Scene Bundle Fail.");
            }

            _loadHandler.allowSceneActivation = true;
            EventManager.Get().BeginTick(this);
        }

        private void Unload()
        {
            _loadHandler = Application.LoadLevelAsync(NullSceneName);
            if (_loadHandler == null)
            {
                throw new Exception("Null scene load fail.");
            }

            _loadHandler.allowSceneActivation = true;
            EventManager.Get().BeginTick(this);
        }

        private void UnloadAsset()
        {
            if (!_localAsset)
            {
                AssetManager.Instance.UnLoadScene(Data.MainAsset, _dummyObj);
            }
        }

        public void Tick(float deltaTime)
        {
            if (_loadHandler != null)
            {
                if(_lastPercent != _loadHandler.progress)
                {
                    _lastPercent = _loadHandler.progress;
                    NotifyProgress(_lastPercent);
                }

                // Exact equality: with _maxPercent at 1.0, completion waits until activation
                // finishes, and a change to 1.0 is reported as progress before OnComplete in the
                // same tick.
                if(_loadHandler.progress == _maxPercent)
                {
                    OnComplete();
                }
            }
            else
            {
                // With no operation there is nothing to wait for, so this Tick completes at once.
                OnComplete();
            }
        }

        public void OnComplete()
        {
            // Notifies first, then stops ticking this builder.
            NotifyComplete();
            EventManager.Get().EndTick(this);
        }
    }
}
