/*
 * Base scene that drives an AbstractSceneBuilder and relays its results to its own listeners. The
 * builder is created through SetupBuilder on first access to BaseBuilder and then reused. Load and
 * Unload each subscribe this scene to one set of builder events before starting the builder, and
 * the matching complete handlers unsubscribe them again. Active and Deactive switch the builder on
 * or off and start or stop ticking this scene, and subclasses react to each stage by overriding
 * the virtual handlers.
 */
using System;

namespace SyveNia
{
    public abstract class AbstractScene : ITicker
    {
        protected AbstractSceneBuilder _builder;

        public event Action<int, float> LoadEvent;
        public event Action<int, float> UnloadEvent;

        public abstract AbstractSceneBuilder SetupBuilder();

        public AbstractSceneBuilder BaseBuilder
        {
            get
            {
                // Caches the first builder so every handler below subscribes to and unsubscribes
                // from the same instance.
                if (_builder == null)
                {
                    _builder = SetupBuilder();
                }
                return _builder;
            }
        }

        public virtual void Enter(AbstractSceneVO config)
        {
            Load(config);
        }

        public virtual void Exit()
        {
            Unload();
        }

        public virtual void Load(AbstractSceneVO config)
        {
            // Handlers are attached before Build because a builder may notify synchronously inside
            // Build; UnitySceneBuilder reports progress 0 there.
            BaseBuilder.LoadCompleteHandler += OnSceneBuildComplete;
            BaseBuilder.LoadErrorHandler += OnSceneBuildError;
            BaseBuilder.LoadProgressHandler += OnSceneBuildProgressUpdate;
            BaseBuilder.Build(config);

            // The base class raises LoadEvent only here, with stage 0 and 0 percent; its progress
            // and complete handlers raise none.
            DispatchLoadEvent(0, 0.0f);
        }

        public virtual void Unload()
        {
            BaseBuilder.UnloadErrorHandler += OnSceneDestoryError;
            BaseBuilder.UnloadCompleteHandler += OnSceneDestoryComplete;
            BaseBuilder.UnloadProgressHandler += OnSceneDestoryProgressUpdate;
            BaseBuilder.Destory();
        }

        public virtual void Active()
        {
            // The builder setter only acts on a real change; the scene is then passed to
            // EventManager's BeginTick, and Deactive reverses both steps.
            BaseBuilder.Active = true;
            EventManager.Get().BeginTick(this);
        }

        public virtual void Deactive()
        {
            BaseBuilder.Active = false;
            EventManager.Get().EndTick(this);
        }

        protected void DispatchLoadEvent(int stage, float percent)
        {
            if(LoadEvent != null)
            {
                LoadEvent(stage, percent);
            }
        }    

        protected void DispatchUnloadEvent(int stage, float percent)
        {
            if (UnloadEvent != null)
            {
                UnloadEvent(stage, percent);
            }
        }

        #region Evnets
        /// <summary>
        /// Both the complete and error handlers remove all three load subscriptions, so an override
        /// that skips base leaves this scene attached and the next Load attaches it a second time.
        /// </summary>
        protected virtual void OnSceneBuildComplete()
        {
            BaseBuilder.LoadCompleteHandler -= OnSceneBuildComplete;
            BaseBuilder.LoadErrorHandler -= OnSceneBuildError;
            BaseBuilder.LoadProgressHandler -= OnSceneBuildProgressUpdate;
        }

        protected virtual void OnSceneBuildError(string message)
        {
            BaseBuilder.LoadCompleteHandler -= OnSceneBuildComplete;
            BaseBuilder.LoadErrorHandler -= OnSceneBuildError;
            BaseBuilder.LoadProgressHandler -= OnSceneBuildProgressUpdate;
        }

        protected virtual void OnSceneBuildProgressUpdate(float percent)
        {
        }

        /// <summary>
        /// Unload completion detaches the three unload handlers and raises UnloadEvent as stage 0
        /// at 1.0, the only UnloadEvent the base class sends.
        /// </summary>
        protected virtual void OnSceneDestoryComplete()
        {
            BaseBuilder.UnloadErrorHandler -= OnSceneDestoryError;
            BaseBuilder.UnloadCompleteHandler -= OnSceneDestoryComplete;
            BaseBuilder.UnloadProgressHandler -= OnSceneDestoryProgressUpdate;
            DispatchUnloadEvent(0, 1.0f);
        }

        protected virtual void OnSceneDestoryError(string message)
        {
        }

        protected virtual void OnSceneDestoryProgressUpdate(float percent)
        {
        }

        public virtual void Tick(float deltaTime)
        {
        }
        #endregion
    }
}
