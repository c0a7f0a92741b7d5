/*
 * Base for objects that build and tear down a scene from an AbstractSceneVO and report back
 * through two event channels, one for load and one for unload. Build marks the builder alive and
 * stores the data, and Destory clears both. Subclasses call NotifyComplete and NotifyProgress
 * without naming the phase: IsAlive picks the load channel while built and the unload channel
 * after Destory. Setting Active forwards to the SetActive hook only on an actual change.
 */
using System;
using UnityEngine;

namespace SyveNia
{
    public abstract class AbstractSceneBuilder
    {
        private bool _active;
        /// <summary>
        /// One instance per builder, created at construction; UnitySceneBuilder passes it to its
        /// asset load and unload calls.
        /// </summary>
        protected UnityEngine.Object _dummyObj = new AnimationClip();

        public bool IsAlive { get; private set; }

        public bool Active
        {
            get { return _active; }
            set
            {
                // SetActive runs once per transition; since _active starts false, setting false
                // first triggers nothing.
                if (_active != value)
                {
                    _active = value;
                    SetActive(value);
                }
            }
        }

        public AbstractSceneVO Data { get; private set; }

        /// <summary>
        /// Overrides rely on base running first: IsAlive must be true before any NotifyComplete or
        /// NotifyProgress, or those go to the unload channel.
        /// </summary>
        public virtual void Build(AbstractSceneVO vo)
        {
            IsAlive = true;
            Data = vo;
        }

        public virtual void OnBuildComplete()
        {
        }

        /// <summary>
        /// Data is null afterwards, so an override that needs Data for teardown must read it before
        /// calling base.
        /// </summary>
        public virtual void Destory()
        {
            Data = null;
            IsAlive = false;
        }

        public virtual void OnDestoryComplete()
        {
        }

        protected virtual void SetActive(bool state)
        {
        }

        /// <summary>
        /// The virtual hook runs before the event is raised, so OnBuildComplete or
        /// OnDestoryComplete finishes before listeners hear of completion.
        /// </summary>
        protected void NotifyComplete()
        {
            if (IsAlive)
            {
                OnBuildComplete();
                NotifyBuildComplete();
            }
            else
            {
                OnDestoryComplete();
                NotifyDestoryComplete();
            }
        }

        #region Load notify channell
        public event Action LoadCompleteHandler;
        public event Action<string> LoadErrorHandler;
        public event Action<float> LoadProgressHandler;

        protected void NotifyBuildComplete()
        {
            if(LoadCompleteHandler != null)
            {
                LoadCompleteHandler();
            }
        }

        protected void NotifyBuildError(string errorMsg)
        {
            if(LoadErrorHandler != null)
            {
                LoadErrorHandler(errorMsg);
            }
        }

        protected void NotifyBuildProgress(float percent)
        {
            if(LoadProgressHandler != null)
            {
                LoadProgressHandler(percent);
            }
        }
        #endregion

        #region Unload notify channell
        public event Action UnloadCompleteHandler;
        public event Action<string> UnloadErrorHandler;
        public event Action<float> UnloadProgressHandler;

        protected void NotifyDestoryComplete()
        {
            if(UnloadCompleteHandler != null)
            {
                UnloadCompleteHandler();
            }
        }

        protected void NotifyDestoryError(string errorMsg)
        {
            if(UnloadErrorHandler != null)
            {
                UnloadErrorHandler(errorMsg);
            }
        }


        protected void NotifyProgress(float percent)
        {
            if (IsAlive)
            {
                NotifyBuildProgress(percent);
            }
            else
            {
                NotifyDestoryProgress(percent);
            }
        }

        protected void NotifyDestoryProgress(float percent)
        {
            if (UnloadProgressHandler != null)
            {
                UnloadProgressHandler(percent);
            }
        }
        #endregion
    }
}
