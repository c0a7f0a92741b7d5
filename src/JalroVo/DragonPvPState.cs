/*
 * Runs the dragon PvP screen: entering opens the HUD and UI mediator, loads the result music
 * clips, activates the given scene and starts battle playback; exiting tears these down. Playback
 * uses a single BattlePlayer created in OnInit, so OnInit must run before OnEnter.
 */
using UnityEngine;
using SyveNia;

namespace JalroVo 
{
	public class DragonPvPState : AbstractState<GIGRoot>
	{
		private DragonPvPSceneVO _data;
		private DragonPvPScene _scene;
        private BattlePlayer _player;

		private static readonly string VictoryAssetName = "victory";
		private static readonly string FailAssetName = "defeat";
		
		private AnimationClip _assetHandler = new AnimationClip();
		
		public DragonPvPState() { }

        public override void OnInit()
		{
			base.OnInit();

            _player = new BattlePlayer();
		}

		public override void OnEnter(GIGArgs args)
		{
			base.OnEnter(args);

            // 开启Hud面板
            Singleton<HudPlayer>.Instance.Open();

			// 主界面UI
            Singleton<GIGRoot>.Instance.RegisterMediator(new DragonPvPMediator());

			StartBGM();

			// Expects the scene at argument 0 and its data at 1; with fewer arguments nothing is
			// played, while a missing scene or data throws.
			if (args != null && args.HasEnoughArgs(2))
			{
				_scene = args.GetField<DragonPvPScene>(0);
				_data = args.GetField<DragonPvPSceneVO>(1);
				
				if (_scene != null && _data != null)
				{
					_scene.Active();
                    _player.Play(_scene, _data.BattleResponse, false);
				}
				else
				{
					throw new System.Exception("DragonPvPScene is null!");
				}
			}
		}
		
		public override void OnRefresh(GIGArgs args)
		{
			base.OnRefresh(args);

			// Replays a new battle on the scene kept from OnEnter, passing true to the player
			// where OnEnter passes false; here the new data is argument 0.
			if (args != null && args.HasEnoughArgs(1))
			{
				_data = args.GetField<DragonPvPSceneVO>(0);
				
				if (_scene != null && _data != null)
				{
					_player.Play(_scene, _data.BattleResponse, true);
				}
				else
				{
					throw new System.Exception("DragonPvPScene is null!");
				}
			}
		}

		public override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);
		}

		public override void OnExit()
		{
			_scene.Deactive();
            _player.Stop();

			// 关闭界面UI
			Singleton<GIGRoot>.Instance.RemoveMediator("JalroVoMediator");

            // 关闭Hud面板
            Singleton<HudPlayer>.Instance.Close();

            base.OnExit();
		}

		#region Sound
		private void StartBGM()
		{
			AssetManager.Instance.LoadBGM(VictoryAssetName, null, _assetHandler);
			AssetManager.Instance.LoadBGM(FailAssetName, null, _assetHandler);
		}
		
		private void OnBGMComplete(object asset)
		{

		}
		#endregion
	}
}
