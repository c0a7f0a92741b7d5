/*
 * Runs a scene switch as an FSM state. Entering tears down the current scene, unloads unused
 * assets, builds the next scene and then moves the FSM on. OnEnter reads the target state and
 * scene config and shows the loading page. ExitScene then waits for the old scene's UnloadEvent to
 * reach 1, or proceeds at once if there is no scene. OnExitComplete clears the asset caches and
 * starts Resources.UnloadUnusedAssets, which OnUpdate polls. When it is done, a GC runs and
 * EnterScene builds the scene from SceneFactory and loads it. LoadEvent progress feeds the page,
 * and reaching 1 runs the callback and changes state, passing the scene and config.
 */
using System;
using SyveNia;
using UnityEngine;
using GameAsset;

//------------------------------------
namespace GIGLoading
{
    public class LoadingState : AbstractState<GIGRoot> {

        private AbstractScene        _scene;
        /// <summary>
        /// Used both as the FSM state to change to and as the id SceneFactory builds from, so the
        /// two numberings must agree.
        /// </summary>
        private Int32                _toState;
        private AbstractSceneVO      _sceneConfig;
        private Action               _callback;
        /// <summary>
        /// Pending asset unload; OnUpdate polls it every frame and continues once it finishes.
        /// </summary>
        private AsyncOperation       _clearOperation;

        public LoadingState(){
        }

        /// <summary>
        /// Registers a scene created elsewhere as the current one, so a later switch exits it and
        /// ClearScene unhooks its events; autoLoad also starts loading it with sceneData.
        /// </summary>
        public void ManualSetCurrentScene(AbstractScene scene, AbstractSceneVO sceneData, Boolean autoLoad=false){

            _scene                 = scene;
            _scene.LoadEvent      += OnLoadEvent;
            _scene.UnloadEvent    += OnUnloadEvent;
            _sceneConfig           = sceneData;


            if( autoLoad ){
                _scene.Load( _sceneConfig );
            }


        }

        public override void OnEnter(GIGArgs args){
            base.OnEnter(args);

            // Allows more download threads during loading; OnExit lowers the count again.
            GameAssetConfig.MAX_DOWNLOAD_THREAD = 5;

            // The args layout is index 0 target state, index 1 scene config, and optional index 2
            // completion callback; fewer than two args only logs an error.
            if( args != null && args.HasEnoughArgs(2) ){

                _toState            = args.GetInt(0);
                _sceneConfig        = args.GetField<AbstractSceneVO>(1);

                if( args.IsValidIndex(2) ){
                    _callback       = args.GetField<Action>(2);
                }else{
                    _callback       = null;
                }

                // The page must exist before loading starts, because OnLoadEvent writes progress
                // through InterLoadingPage.Instance.
                InterLoadingPage.CreateInstance();
                BeginEnterScene();
                
                DialogsProxy dp = Singleton<GIGRoot>.Instance.GetProxy("dialogs") as DialogsProxy;
                dp.CloseAllDialogs();

            }else{
                Debuger.LogError( "Enter scene loader error : invalid arguments!" );
            }

        }

        public override void OnRefresh(GIGArgs args) {
            base.OnRefresh(args);

        }

        public override void OnUpdate(Single deltaTime) {
            base.OnUpdate (deltaTime);
            UpdateAssetUnloadingState();
        }

        public override void OnExit() {
            // reset asset download thread count
            GameAssetConfig.MAX_DOWNLOAD_THREAD = 1;
			InterLoadingPage.DestoryInstance();
            // Unhooks this state from the new scene handed to the next state, so that scene's
            // later events no longer reach here.
            ClearScene();
            _sceneConfig      = null;
            _callback         = null;
            _clearOperation   = null;
            base.OnExit();
        }

        public override void OnRemove() {
            base.OnRemove();
        }

        private void BeginEnterScene(){
            ExitScene();

        }

        private void EndEnterScene(){
            _fsm.ChangeState( _toState, new object[]{_scene,_sceneConfig} );
        }

        /// <summary>
        /// With a scene, teardown waits for its UnloadEvent to reach 1; without one, it continues
        /// immediately.
        /// </summary>
        private void ExitScene(){
            if(_scene != null){
                _scene.Exit();
            }else{
                OnExitComplete();
            }
        }

        private void OnExitComplete(){
            // Drops the old scene and its handlers before the caches are cleared, so it can be
            // released by the unload that follows.
            ClearScene();
            LoadManager.Instance.Clear(false);
            AssetManagerInternal.Instance.Clear();

            PostProcessor.Instance.ClearBundleCache();

            _clearOperation = Resources.UnloadUnusedAssets();

        }

        private void UpdateAssetUnloadingState(){
            if(_clearOperation != null && _clearOperation.isDone){
                _clearOperation = null;
                OnAssetUnloaded();
            }
        }

        private void OnAssetUnloaded(){
            // Collects only after the unload finishes, and only then builds the next scene, so the
            // old and new assets do not overlap in memory.
            System.GC.Collect();
            EnterScene();
        }

        private void EnterScene(){
            _scene   = SceneFactory.GetScene(_toState);
            _scene.UnloadEvent += OnUnloadEvent;
            _scene.LoadEvent   += OnLoadEvent;
            _scene.Load( _sceneConfig );
        }

        private void OnEnterComplete(){
            // The callback runs before the state change, while this state is still current.
            if(_callback != null){
                _callback();
            }
            EndEnterScene();
        }

        private void ClearScene(){
            if( _scene != null ){
                _scene.UnloadEvent -= OnUnloadEvent;
                _scene.LoadEvent   -= OnLoadEvent;
                _scene = null;
            }
        }

        //---------------------------------------------------------
        private void OnLoadEvent(Int32 state, float percent){
            InterLoadingPage.Instance.SetProcess(percent);

            // Completion needs exactly 1f; a scene that only gets close to 1 never finishes the
            // switch.
            if(percent == 1f){
                OnEnterComplete();
            }
        }

        private void OnUnloadEvent(Int32 state, Single percent){
            if(percent == 1f){
                OnExitComplete();
            }
        }

        private void OnBuildError(String errorMsg) {
            Debuger.LogError( String.Format("build scene error : {0}", errorMsg) );
        }

        private void OnBuildProgressUpdate(Single percent) {
            Debuger.Log("progress:"+percent);
        }
    }
    //------------------------------------

}
