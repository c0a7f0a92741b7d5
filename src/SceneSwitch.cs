/*
 * Runs a scene change behind a cloud curtain as a small state machine. EnterScene moves from Idle
 * to Loading and plays the gather animation. The curtain's end callback marks the old scene as
 * hidden, and Update then removes the old scene and fetches or loads the new one. ShowNewScene
 * sets Loaded and plays the spread animation, and the next animation end calls LoadFinish, which
 * returns to Idle. Scene names are sorted into classes by string tests, and the classes of the old
 * and new names decide which mediators are removed, which notifications are sent and how the new
 * scene object is obtained.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

/// <summary>
/// 场景之间的切换
/// EnterScene->PlayLoading 展开云雾动画 ->UpdateUI(movescene, hideOldMenu,展开云雾完成) ->
/// WithdrawLoading 撤销云雾动画->LoadFinish
/// </summary>
public class SceneSwitch : MonoBehaviour
{
		public enum Status
		{
				Idle,
				Loading,
				Loaded
		}

		public enum ViewType
		{
				CITY,
				FIELD,
				MAP,
				AVA,
				ISLAND,
				ALLIANCEBASE,    // 联盟场地
				WORLDBOSS,
		}

		/// <summary>
		/// Plays "CloudGather" and "CloudSpread"; Start wires its UIEventListener's onSubmit to
		/// AnimationEnd, and the switch advances only through that callback.
		/// </summary>
		public Animation curtain;
		private string lastSceneName;
		/// <summary>
		/// Root object of the new scene; it is null until Update obtains it, and ShowNewScene is
		/// not called while it is null.
		/// </summary>
		private GameObject scene;
		/// <summary>
		/// Only Idle accepts EnterScene; Loading lasts until ShowNewScene runs, and Loaded lasts
		/// until the next AnimationEnd.
		/// </summary>
		private Status state = Status.Idle;
		/// <summary>
		/// Starts as the city view name, so the first EnterScene treats the city as the scene being
		/// left.
		/// </summary>
		private string curSceneName = "cityview";
		//是否隐藏,本来是动画接口里用，这个控制用户高速点击时,他可以立即开始新的加载
		private bool isSceneHidden;
		/// <summary>
		/// Set by AnimationEnd outside Loaded and cleared by Update, so each such callback triggers
		/// one removal and one request for the new scene.
		/// </summary>
		private bool bSwitch;//切换

		public string CurSceneName {
				get { return curSceneName; }
				set { curSceneName = value; }
		}

		//从游戏主场景中单独出去
		public void LeaveMainScene ()
		{
				// An empty current name matches none of the current-scene tests, so RemoveOldScene
				// falls through to its branches for the last scene only; state is left unchanged.
				lastSceneName = curSceneName;
				curSceneName = string.Empty;
				RemoveOldScene ();
		}

		void Start ()
		{
				// AnimationEnd is wired only when both the curtain and its listener exist.
				if (curtain != null) {
						var evtLst = curtain.GetComponent<UIEventListener> ();
						if (evtLst != null) {
								evtLst.onSubmit = AnimationEnd;
						}
				}
		}

		/// <summary>
		/// 动画结束后由动画调用。
		/// </summary>
		/// <param name="go">Go.</param>
		void AnimationEnd (GameObject go)
		{
				// The first end of a switch arrives during Loading and marks the old scene as
				// covered; the second arrives after ShowNewScene has set Loaded and ends the
				// switch.
				if (state == Status.Loaded) {
						isSceneHidden = false;
						LoadFinish ();
				} else {
						isSceneHidden = true;
						bSwitch = true;
				}
		}

		void Update ()
		{
				if (state == Status.Loading) {
						// Both conditions are needed: a scene found before the curtain closes has
						// to wait, and a closed curtain waits until an asynchronous load sets
						// scene.
						if (scene && isSceneHidden) {
								ShowNewScene ();
						} else if (bSwitch) {
								bSwitch = false;
								RemoveOldScene ();
								// The three special scene kinds load through AssetManager with
								// callbacks that register a new scene mediator; any other name
								// reuses a mediator already registered under that name.
								if (IsDragonIsland (curSceneName)) {
										Action<UnityEngine.Object> callback = (UnityEngine.Object obj) => {
												// A failed load hides the curtain and returns the
												// switch to Idle without registering a mediator.
												if (!obj) {
														curtain.gameObject.SetActive (false);
														state = Status.Idle;
														return;
												}
												scene = obj as GameObject;
												ApplicationFacade.Instance.RegisterMediator (new DragonIslandMediator (curSceneName, scene));
										};
										AssetManager.Instance.GetDragonIsland(curSceneName,callback,this);
								} else if (IsAllianceBase (curSceneName)) {
										Action<UnityEngine.Object> callback = (UnityEngine.Object obj) => {
												if (!obj) {
														curtain.gameObject.SetActive (false);
														state = Status.Idle;
														return;
												}
												scene = obj as GameObject;
												ApplicationFacade.Instance.RegisterMediator (new AllianceBaseSceneMediator (curSceneName, scene));
										};
										AssetManager.Instance.LoadAllianceBaseHome(curSceneName,callback,this);
								} else if (IsWorldBoss (curSceneName)) {
										Action<UnityEngine.Object> callback = (UnityEngine.Object obj) => {
												if (!obj) {
														curtain.gameObject.SetActive (false);
														state = Status.Idle;
														return;
												}
												scene = obj as GameObject;
												ApplicationFacade.Instance.RegisterMediator (new WorldBossSceneMediator (curSceneName, scene));
										};
										// Unlike the other two loads, this one runs as a coroutine
										// on this component and loads a fixed path whatever
										// curSceneName holds.
										StartCoroutine(AssetManager.Instance.LoadWorldBoss("Scenes/WorldBoss/WorldBoss", callback, this));

								} else {
										ISceneMediator mediator = ApplicationFacade.Instance.RetrieveMediator (curSceneName) as ISceneMediator;
										if (mediator != null) {
												scene = mediator.ViewComponent as GameObject;
										} else {
												scene = null;
										}
								}
						}
				}
		}

		/// <summary>
		/// EnterScene.
		/// Ready->PlayLoading 展开云雾动画 
		/// </summary>
		/// <param name="newScene">New scene.</param>
		public void EnterScene (string newScene)
		{
				// A request made during a switch is dropped, not queued.
				if (state != Status.Idle)
						return;
				gameObject.SetActive (true);
				state = Status.Loading;
				lastSceneName = curSceneName;
				curSceneName = newScene;
				PlayLoading ();
				// Cleared so that a scene from the previous switch cannot pass Update's scene
				// check before the new one is obtained.
				scene = null;
				ISceneMediator lastMed = ApplicationFacade.Instance.RetrieveMediator (lastSceneName) as ISceneMediator;
				if (lastMed != null) {
						// The scene being left is locked through its mediator while the curtain
						// closes.
						lastMed.LockScene = true;
				}
		}

		/// <summary>
		/// 展开云雾动画 
		/// </summary>
		void PlayLoading ()
		{
				curtain.gameObject.SetActive (true);
				isSceneHidden = false;
				// Both curtain clips play at three times normal speed.
				curtain ["CloudGather"].speed = 3f;
				curtain.Play ("CloudGather");
		}

		/// <summary>
		/// 撤销云雾动画
		/// </summary>
		void WithdrawLoading ()
		{
				curtain ["CloudSpread"].speed = 3f;
				curtain.Play ("CloudSpread");
		}

		/// <summary>
		/// 移除云雾后
		/// </summary>
		void ShowNewScene ()
		{
				// Set first so that the next AnimationEnd, raised when the spread animation ends,
				// finishes the switch and does not start another removal.
				state = Status.Loaded;
				if (IsDragonIsland (curSceneName)) {
						ApplicationFacade.Instance.SendNotification ("command_hide_map");
						ApplicationFacade.Instance.SendNotification ("dragon_island_show");
						ApplicationFacade.Instance.SendNotification ("enterdragonislandCommand", curSceneName);
				} else if (IsAllianceBase (curSceneName)) {
						ApplicationFacade.Instance.SendNotification ("alliancebasecommand");
						ApplicationFacade.Instance.SendNotification ("showdragoncommand", "false");
						ApplicationFacade.Instance.SendNotification ("alliancebase_home_show");
				} else if (IsWorldBoss (curSceneName)) {
						ApplicationFacade.Instance.SendNotification ("command_hide_map");
						ApplicationFacade.Instance.SendNotification ("world_boss_show");
						ApplicationFacade.Instance.SendNotification ("showdragoncommand", "false");
				} else {
						// Entering an ordinary scene first sends the leave notifications of
						// whichever special scene was left, then shows the new scene's registered
						// mediator.
						if (IsDragonIsland (lastSceneName)) {
								ApplicationFacade.Instance.SendNotification ("quitdragonislandCommand");
						} else if (IsAllianceBase (lastSceneName)) {
								ApplicationFacade.Instance.SendNotification ("showdragoncommand", "true");
								ApplicationFacade.Instance.SendNotification ("alliancebase_home_close");
						} else if (IsWorldBoss (lastSceneName)) {
								ApplicationFacade.Instance.SendNotification ("showdragoncommand", "true");
								ApplicationFacade.Instance.SendNotification ("world_boss_hide");
						}
						ISceneMediator mediator = ApplicationFacade.Instance.RetrieveMediator (curSceneName) as ISceneMediator;
						if (mediator != null) {
								mediator.ShowView (true);
						}
				}
				// Runs after Update has removed the old scene, so its assets can be freed before
				// the curtain opens.
				Resources.UnloadUnusedAssets ();
				WithdrawLoading ();
		}

		/// <summary>
		/// 移除旧场景
		/// </summary>
		void RemoveOldScene ()
		{
				// Mediators of special scenes are removed from the facade, while ordinary scenes
				// keep theirs registered and get Remove called on them. Both names decide which
				// call applies: going from "cityview" to "alliancebase_home" calls Remove on the
				// city mediator, and going from "alliancebase_home" to "cityview" removes the
				// alliance-base mediator.
				if (IsDragonIsland (curSceneName)) {
						if (IsAllianceBase (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else if (IsWorldBoss (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else if (IsDragonIsland (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						}
						// After a special mediator has been removed this lookup finds nothing;
						// otherwise the old ordinary scene is told to Remove.
						ISceneMediator lastMeditor = ApplicationFacade.Instance.RetrieveMediator (lastSceneName) as ISceneMediator;
						if (lastMeditor != null) {
								lastMeditor.Remove ();
						}
				} else if (IsAllianceBase (curSceneName)) {
						if (IsDragonIsland (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else if (IsWorldBoss (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else if (IsCityScene (lastSceneName)) {
								ISceneMediator lastMeditor = ApplicationFacade.Instance.RetrieveMediator (lastSceneName) as ISceneMediator;
								if (lastMeditor != null) {
										lastMeditor.Remove ();
								}
						} 
				} else if (IsWorldBoss (curSceneName)) {
						if (IsDragonIsland (lastSceneName)) { 
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else if (IsAllianceBase (lastSceneName)) {
								ApplicationFacade.Instance.RemoveMediator (lastSceneName);
						} else {
								ISceneMediator lastMeditor = ApplicationFacade.Instance.RetrieveMediator (lastSceneName) as ISceneMediator;
								if (lastMeditor != null) {
										lastMeditor.Remove ();
								}
						}
				} else if (IsDragonIsland (lastSceneName)) {
						ApplicationFacade.Instance.RemoveMediator (lastSceneName);

				} else if (IsAllianceBase (lastSceneName)) {
						ApplicationFacade.Instance.RemoveMediator (lastSceneName);
				} else if (IsWorldBoss (lastSceneName)) {
						ApplicationFacade.Instance.RemoveMediator (lastSceneName);
				}
		}
	
		/// <summary>
		/// 准备就绪后
		/// LoadFinish-》移除云雾
		/// </summary>
		void LoadFinish ()
		{
				// Hides the curtain and this object and returns to Idle, so the next EnterScene is
				// accepted.
				curtain.gameObject.SetActive (false);
				gameObject.SetActive (false);
				state = Status.Idle;
				if (PrivetorUtilities.Utils.WhesherTaskGuidance) {
						ApplicationFacade.Instance.SendNotification ("guidancetaskcommand");
				}
				if (GuidanceTaskMeditor.Instance.IsDragonType) {
						// Each guidance flag that is set schedules its own call of
						// GuidanceTaskDragonKeep 0.2 seconds later.
						Invoke ("GuidanceTaskDragonKeep", 0.2f);
				}
				if (GuidanceTaskMeditor.Instance.IsDragonArmor) {
						Invoke ("GuidanceTaskDragonKeep", 0.2f);
				}
				// Only the city view announces its view type here; for other scenes this method
				// sends no switchView.
				if (IsCityScene (curSceneName)) {
						ApplicationFacade.Instance.SendNotification ("switchView", ViewType.CITY);
				}
		}

		void GuidanceTaskDragonKeep ()
		{
				ApplicationFacade.Instance.SendNotification ("guidancetaskcommand");
		}

		/// <summary>
		/// 主场景不加载第二个
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="scene">Scene.</param>
		public static bool IsStaticScene (string scene)
		{
				// These names differ from "cityview", which IsCityScene tests, so
				// IsStaticScene("cityview") returns false.
				return scene == "city" ||
						scene == "field" ||
						scene == "map";
		}

		public static bool IsCityScene (string scene)
		{
				return scene == "cityview";
		}

		public static bool IsDragonIsland (string scene)
		{
				// Any name that contains "_island" at any position matches, for example
				// "dragon_island"; a null name throws.
				return scene.IndexOf ("_island") >= 0;
		}

		public static bool IsAllianceBase (string scene)
		{
				return scene == "alliancebase_home";
		}

		public static bool IsWorldBoss (string scene)
		{
				return scene == "world_boss";
		}

		public static bool IsInAllianceBase ()
		{
				// These checks read the stored view type on the main container's switch, not the
				// scene names, so they reflect only what was last written to CurrentViewType.
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.ALLIANCEBASE;
		}

		public static bool IsInAva ()
		{
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.AVA;
		}

		public static bool IsInDragonIsland ()
		{
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.ISLAND;
		}

		public static bool IsInWorldBoss ()
		{
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.WORLDBOSS;
		}

		public static bool IsInWorldMap ()
		{
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.MAP;
		}

		public static bool IsInCity ()
		{
				return MainContainer.Instance.sceneSwitch.CurrentViewType == ViewType.CITY;
		}

		/// <summary>
		/// Public and written from outside, for example by SetCurrentViewCommand; the switching
		/// logic itself never reads it.
		/// </summary>
		public  ViewType CurrentViewType;
}
