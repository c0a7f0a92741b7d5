/*
 * Runs the dragon keep scene, where one dragon is shown and fed. When the scene build finishes, it
 * reads the dragon type from the scene data, finds the named camera, planes, terrain and spawn
 * point, creates a dragon mediator, starts loading the click effect and subscribes to the feed
 * events. Each time the mediator reports that the dragon has finished transforming, the dragon
 * object is placed at the spawn point and configured, and its effects and food are loaded.
 * OnAllLoadComplete is a gate: only after every asynchronous load has returned does it hand food
 * and click effect to the dragon and mark it loaded.
 */
using System;
using SyveNia;
using UnityEngine;

namespace GIGDragonKeep
{
    public class DragonKeepScene : AbstractScene
    {
        /// <summary>
        /// Names of scene objects looked up with GameObject.Find in BindGameObjects; BindBorePoint
        /// appends an age suffix to the spawn point name.
        /// </summary>
        public const string RandomPlaneName = "_random";
        public const string WalkPlaneName = "_walk";
        public const string CameraName = "_camera";
        public const string BornPointName = "_born";
        public const string TerrainName = "_terrain";
        public const string FeedCameraPos = "_feed_cam_pos";

        private DragonKeepCamera mCamera;
        private DragonInKeep mDragon;
        private GameObject mFood;
        private GameObject mClickEffect;
        /// <summary>
        /// Number of dragon effect loads still pending; LoadEffects sets it to the effect count,
        /// each load callback decrements it, and OnAllLoadComplete waits for it to reach zero or
        /// below.
        /// </summary>
        private int mDragonEffectCount;
        private Transform mBornPoint;
        private Collider mWalkPlane;

        private BoxCollider mRandomPlane;
        private Collider mTerrian;

        private Vector3 mCameraFeedPos;

        private DragonKeepSceneVO mSceneVO;

        private string mDragonType;
        /// <summary>
        /// Transformation stage passed to DragonConstants.DragonAge; it keeps its default of 0
        /// until ResetDragonAge reads it from the city's dragon, so the first spawn point lookup in
        /// BindGameObjects uses stage 0.
        /// </summary>
        private int mDragonTranformate;

        private DragonMediator mDragonMediator;

        #region construct
        public DragonKeepScene()
        {
        }
        #endregion

        #region public
        public override AbstractSceneBuilder SetupBuilder()
        {
            return new UnitySceneBuilder(false);
        } 

        public override void Exit()
        {
            base.Exit();
        }

        public override void Deactive()
        {
            base.Deactive();
            // Removes the mediator by the dragon type read in OnSceneBuildComplete, pairing with
            // the registration in LoadDragonMediator.
            ApplicationFacade.Instance.RemoveMediator(mDragonType);
        }
        
        protected override void OnSceneBuildComplete()
        {
            base.OnSceneBuildComplete();

            // Reports load progress of 0.3; OnDragonLoadCompleted raises it to 0.6 and
            // OnAllLoadComplete to 1.0.
            DispatchLoadEvent(0, 0.3f);

            // The builder's data must be a DragonKeepSceneVO with Dragon set; otherwise the cast
            // yields null and the next line throws a NullReferenceException.
            mSceneVO = BaseBuilder.Data as DragonKeepSceneVO;
            mDragonType = mSceneVO.Dragon.dragonType;
            
            // Objects are bound before the mediator is created because the transform callbacks set
            // up there use the camera, spawn point, planes and terrain.
            BindGameObjects();

            LoadDragonMediator(mDragonType);
            LoadClickEffect();

            EventManager.Get().AddListener(SyveNia.EventType.DragonFeed_BeginFeed, OnBeginFeed);
            EventManager.Get().AddListener(SyveNia.EventType.DragonFeed_FeedEnd, OnFeedEnd);
            EventManager.Get().AddListener(SyveNia.EventType.DragonFeed_Feed, OnFeed);
            EventManager.Get().AddListener(SyveNia.EventType.DragonFeed_Upgrade, OnUpgrade);
            
            DragonkeepVO vo = new DragonkeepVO();
            vo.dragonType = mSceneVO.Dragon.dragonType;
            MainContainer.Instance.LoadDragonKeepChrome(vo);
        }
        #endregion

        private void OnBeginFeed(IEventDispatcher sender, SyveNia.Event e)
        {
            if (mDragon != null && !mDragon.Injured)
            {
                mDragon.GotoFeeding();
                
                TweenPosition.Begin(mCamera.gameObject, 0.2f, mCameraFeedPos);
                mCamera.SetDragAble(false);
            }
        }

        private void OnFeed(IEventDispatcher sender, SyveNia.Event e)
        {
            if (mDragon != null)
            {
                mDragon.Feed();
            }
        }

        private void OnFeedEnd(IEventDispatcher sender, SyveNia.Event e)
        {
            mCamera.SetDragAble(true);
            if (mDragon != null)
            {
                mDragon.BackToIdle();
            }
        }

        private void OnUpgrade(IEventDispatcher sender, SyveNia.Event e)
        {
            if (mDragon != null)
            {
                mDragon.Upgrade();
            }
        }

        private void BindGameObjects()
        {
            GameObject mainCamera = GameObject.Find(CameraName);
            if (mainCamera != null)
            {
                Camera cameraComponent = mainCamera.GetComponent<Camera>();
                if (cameraComponent != null)
                {
                    // Renders every layer except UI; int.MaxValue has the sign bit clear, so layer
                    // 31 is left out too. If UI were layer 5 the mask would be 0x7FFFFFFF ^ 0x20 =
                    // 0x7FFFFFDF.
                    cameraComponent.cullingMask = int.MaxValue ^ (1 << LayerMask.NameToLayer("UI"));
                    mCamera = cameraComponent.GetComponent<DragonKeepCamera>();
                }

                if (mCamera == null)
                {
                    mCamera = mainCamera.AddComponent<DragonKeepCamera>();
                }
            }

            GameObject camerPos = GameObject.Find(FeedCameraPos);
            if (camerPos != null)
            {
                mCameraFeedPos = camerPos.transform.position;
            }
            else
            {
                // Without a feed camera marker, the feed tween targets the camera position
                // captured here, so beginning to feed moves the camera back to where it was when
                // the scene was bound.
                mCameraFeedPos = mCamera.transform.position;
            }

            BindBorePoint();
            GameObject walkPlaneObject = GameObject.Find(WalkPlaneName);
            if (walkPlaneObject != null)
            {
                mWalkPlane = walkPlaneObject.collider;
            }

            GameObject randomPlaneObject = GameObject.Find(RandomPlaneName);
            if (randomPlaneObject != null)
            {
                // Only a BoxCollider is kept; any other collider type on that object leaves
                // mRandomPlane null.
                mRandomPlane = randomPlaneObject.collider as BoxCollider;
            }

            GameObject terrianObject = GameObject.Find(TerrainName);
            if (terrianObject != null)
            {
                mTerrian = terrianObject.GetComponent<TerrainCollider>();
                if (mTerrian == null)
                {
                    // The terrain collider is added when missing and forced on; whether mTerrian
                    // is null later selects the no-terrain render path in OnDragonLoadCompleted
                    // and LoadFood.
                    mTerrian = terrianObject.AddComponent<TerrainCollider>();
                }
                mTerrian.enabled = true;
            }
        }

        private void BindBorePoint()
        {
            // The lookup name is the born prefix, an underscore, then the lowercased age text for
            // the current stage, so each age can have its own spawn marker.
            string bornPointName = BornPointName + "_" + DragonConstants.DragonAge(mDragonTranformate).ToLower();
            GameObject bornPointObject = GameObject.Find(bornPointName);
            if (bornPointObject == null)
            {
                // With no marker in the scene a fallback spawn point is created at (18, 0, 18)
                // with unit scale and no rotation; it has no parent, so these local values are
                // also world values.
                bornPointObject = new GameObject(bornPointName);
                bornPointObject.transform.localPosition = new Vector3(18f, 0f, 18f);
                bornPointObject.transform.localScale = Vector3.one;
                bornPointObject.transform.localRotation = Quaternion.identity;
            }
            mBornPoint = bornPointObject.transform;
        }

        private void ResetDragonAge()
        {
            // The stage stays unchanged when the city has no dragon of this type.
            GreatDragon selectedDragon = CityProxy.instance.City.GetDragonByType(mDragonType);
            if (selectedDragon != null)
            {
                mDragonTranformate = selectedDragon.transform;
            }
        }

        private void LoadDragonMediator(string dragontype)
        {
            // mDragon stays null until the first transform finishes, so the feed handlers and the
            // load gate do nothing before then.
            mDragon = null;
            mDragonMediator = DragonMediator.CreateInstance(dragontype, null, "feed", 0);
            // While a transform runs, the old dragon is detached from the scene and the camera and
            // marked not effect-loaded, so the load gate must pass again for the new form.
            mDragonMediator.Dragon.OnTransformBegin += (sender, e) => {
                mDragon = null;
                mCamera.dragon = null;
                mDragonMediator.Dragon.effectLoaded = false;
            };
            // Order matters: the stage is refreshed first so that the spawn point and the effect
            // slot names used in OnDragonLoadCompleted follow the new age.
            mDragonMediator.Dragon.OnTransformOver += (sender, e) => {
                ResetDragonAge();
                BindBorePoint();
                OnDragonLoadCompleted(mDragonMediator.Dragon.DragonGo);
            };
            ApplicationFacade.Instance.RegisterMediator(mDragonMediator);
        }

        private void OnDragonLoadCompleted(GameObject dragon)
        {
            DispatchLoadEvent(0, 0.6f);
            // Detaching from any parent and moving the dragon to layer 0 keeps it visible under
            // the camera mask set in BindGameObjects, which excludes only UI and layer 31.
            dragon.transform.parent = null;
            NGUITools.SetLayer(dragon, 0);
            Renderer[] renderers = dragon.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                renderer.useLightProbes = true;
                renderer.castShadows = false;
                renderer.receiveShadows = false;
            }

            // The dragon takes its position, scale and rotation from the spawn point.
            dragon.transform.position = mBornPoint.position;
            dragon.transform.localScale = mBornPoint.localScale;
            dragon.transform.localEulerAngles = mBornPoint.localEulerAngles;

            mDragon = dragon.GetComponent<DragonInKeep>();
            if (mDragon == null)
            {
                mDragon = dragon.AddComponent<DragonInKeep>();
            }
            mDragon.InitAnimCallback();
            mDragon.Injured = mDragonMediator.Dragon.IsInjured;
            mDragon.dragonType = mDragonType;
            mDragon.transformat = mDragonTranformate;
            mDragon.bornPoint = mBornPoint;
            mDragon.mWalkPlane = mWalkPlane;
            mDragon.mRandomPlane = mRandomPlane;
            mDragon.mTerrain = mTerrian;

            // With no terrain a lighter setup is used: global camera dragging is turned off, each
            // skinned mesh shader is looked up again by name and capped at LOD 100, and the tint
            // is reset to white.
            if (mTerrian == null)
            {
				mCamera.SetGlobalDragAble(false);
                
                SkinnedMeshRenderer[] skinnedMeshRenderers = mDragon.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer skinMesh in skinnedMeshRenderers)
                {
                    if (skinMesh.material != null)
                    {
                        if (skinMesh.material.shader != null)
                        {
                            skinMesh.material.shader = Shader.Find(skinMesh.material.shader.name);
                            skinMesh.material.shader.maximumLOD = 100;
                        }
                        if (skinMesh.material.HasProperty("_Color"))
                        {
                            skinMesh.material.SetColor("_Color", Color.white);
                        }
                    }
                }                
            }

            // Speeds come first from a DragonInKeepSpeed component on the dragon; any positive
            // camera speed set below then overrides them, while zero or negative camera speeds
            // keep the earlier values.
            DragonInKeepSpeed keepSpeed = dragon.GetComponent<DragonInKeepSpeed>();
            if (keepSpeed != null)
            {
                mDragon.walkSpeed = keepSpeed.walkSpeed;
                mDragon.rotSpeed = keepSpeed.rotSpeed;
            }
            // Effects and food both read mDragon, so they are loaded only after it is assigned
            // above.
            LoadEffects(mDragonType, DragonConstants.DragonAge(mDragonTranformate).ToLower());
            LoadFood();

            if (mCamera != null)
            {
                if (mCamera.walkSpeed > 0f)
                {
                    mDragon.walkSpeed = mCamera.walkSpeed;
                }

                if (mCamera.rotateSpeed > 0f)
                {
                    mDragon.rotSpeed = mCamera.rotateSpeed;
                }
                mCamera.dragon = dragon;
            }
        }

        /// <summary>
        /// Collects the effect slots into a dictionary keyed by short name and loads each effect
        /// asynchronously. For a slot efslot_&lt;age&gt;_breath of the current age, the key becomes
        /// breath and the asset name feedef_&lt;shorthand&gt;_&lt;age&gt;_breath. Keys must be
        /// distinct, since Dictionary.Add throws on a repeated key.
        /// </summary>
        public void LoadEffects(string dragonType, string dragonAge)
        {
            var effects = new System.Collections.Generic.Dictionary<string, DragonInKeep.Effect>();
            var transforms = mDragon.gameObject.GetComponentsInChildren<Transform>(true);
            string dragonTypeST = DragonConstants.DragonType2Shorthand(dragonType);
            foreach (var slot in transforms)
            {
                if (slot.name.StartsWith("efslot"))
                {
                    string efName = slot.name.Replace("efslot_", string.Empty);
                    efName = efName.Replace(dragonAge + "_", string.Empty);
                    // The current age's upgrade slot is skipped here and added in the second pass
                    // under a fixed key, with an asset name that has no type shorthand.
                    if (efName == "upgrade")	continue;
                    
                    var ef = new DragonInKeep.Effect();
                    ef.slot = slot;
                    ef.effectName = slot.name.Replace("efslot", "feedef_" + dragonTypeST);
                    effects.Add(efName, ef); 
                }
            }

            string upgradeSlot = "efslot_" + dragonAge + "_upgrade";
            string upgradeEffectName = "feedef_" + dragonAge + "_upgrade";
            foreach (var slot in transforms)
            {
                // Matching is by prefix, so any slot name beginning with the upgrade slot name is
                // added under the single key upgrade.
                if (slot.name.StartsWith(upgradeSlot))
                {
                    var ef = new DragonInKeep.Effect();
                    ef.slot = slot;
                    ef.effectName = upgradeEffectName;
                    effects.Add("upgrade", ef);
                }
            }

            // The counter is set before any load starts, so the gate can pass only after the last
            // effect callback. With no slots it is 0, and the gate then depends only on food and
            // click effect.
            mDragonEffectCount = effects.Count;
            foreach (var pair in effects)
            {
                var ef = pair.Value;
                AssetManager.Instance.LoadGameObject(ef.effectName.ToLower(), (

                    (obj) => {
                        ef.effectTemplate = obj as GameObject;
                        mDragonEffectCount--;
                        OnAllLoadComplete();
                    }
                ), mDragon);
            }

            mDragon.mEffects = effects;
        }

        /// <summary>
        /// Loads the food template, instantiates a hidden copy and attaches it to the dragon's
        /// slot_food transform.
        /// </summary>
        public void LoadFood()
        {
            string assetName = "dragonfood";
            AssetManager.Instance.LoadGameObject(assetName, (
                (obj) => {
                    if (obj as GameObject != null)
                    {
                        GameObject go = UnityEngine.Object.Instantiate(obj as GameObject) as GameObject;
                        go.SetActive(false);
                        MeshRenderer[] renders = go.GetComponentsInChildren<MeshRenderer>(true);
                        foreach (MeshRenderer rend in renders)
                        {
                            if (rend && rend.material && rend.material.shader)
                            {
                                // Shaders are looked up again by name; with no terrain they are
                                // also capped at LOD 100, matching the dragon's no-terrain setup.
                                rend.material.shader = Shader.Find(rend.material.shader.name);
                                if (mTerrian == null)
                                {
                                    rend.material.shader.maximumLOD = 100;
                                }
                            }
                        }
                        Transform[] trans = mDragon.gameObject.GetComponentsInChildren<Transform>(true);
                        foreach (Transform tran in trans)
                        {
                            // Only the first transform named slot_food is used; if there is none,
                            // the food stays unparented at the scene root.
                            if (tran.name == "slot_food")
                            {
                                go.transform.parent = tran;
                                go.transform.localPosition = Vector3.zero;
                                var dragonScale = mDragon.transform.localScale;
                                // The food's scale is the inverse of the dragon root's local
                                // scale: a dragon at scale 2 gives food scale 0.5, so the food
                                // keeps its template size when the slot itself is unscaled.
                                go.transform.localScale = new Vector3(1 / dragonScale.x, 1 / dragonScale.y, 1 / dragonScale.z);
                                break;
                            }
                        }

                        mFood = go;
                        // A null or non-GameObject result never sets mFood, so the gate in
                        // OnAllLoadComplete stays closed.
                        OnAllLoadComplete();
                    }
                }
                ), MainContainer.Instance);
        }


        /// <summary>
        /// Loaded once per scene build; the hidden instance is kept across dragon transforms and
        /// handed over again each time the gate passes.
        /// </summary>
        public void LoadClickEffect()
        {
            string assetName = "feedef_click";
            AssetManager.Instance.LoadGameObject(assetName, (
                (obj) => {
                    if (obj as GameObject != null)
                    {
                        mClickEffect = UnityEngine.Object.Instantiate(obj) as GameObject;
                        mClickEffect.SetActive(false);
                        OnAllLoadComplete();
                    }
                }
                ), MainContainer.Instance);
        }

        private void OnAllLoadComplete()
        {
            // Every load callback calls this, so the callbacks may return in any order. It passes
            // only once the dragon exists, food and click effect are loaded and no effect load is
            // pending.
            if (mDragon != null && mFood != null && mClickEffect != null && mDragonEffectCount <= 0)
            {
                mDragon.mFood = mFood;
                mDragon.mClickEffect = mClickEffect;
				mDragonMediator.Dragon.effectLoaded = true;
                mDragonMediator.Dragon.CheckDragonLoaded();
				DispatchLoadEvent(0, 1.0f);
            }
        }
    }
}
