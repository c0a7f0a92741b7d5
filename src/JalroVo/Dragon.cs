/*
 * Drives one dragon in the PvP scene, tying together its data row, its loaded view, a decorator
 * for skin and armor, and its on-screen HUD entry keyed by tileId. Setup builds the view and
 * decorator, then waits for the animation controller to load before reporting the view as
 * complete. Release removes the HUD, armor and event links before the base class frees the rest.
 * Each update pushes the view's HUD position so the HUD follows the model.
 */
using UnityEngine;
using System.Collections.Generic;
using SyveNia;

namespace JalroVo 
{
	public class Dragon : Actor
	{
        public DragonDecorator _decorator;

		public Dragon() {}

		//=========================================
		//
		// 属性接口
		//
		//=========================================

        public DragonView View
		{
			get
			{
                return _view as DragonView;
			}
		}

		public DragonVO Data
		{
			get
			{
				return _data as DragonVO;
			}
		}
		
		#region Init
		public override void InitData(AbstractActorVO data)
		{
			base.InitData(data);
		}
		#endregion
		
		#region Setup
		public override void OnMainAssetSetup(GameObject asset)
		{
			// 创建实体对象
            _view = AbstractActorView.CreateView<DragonView>(asset);

            _decorator = new DragonDecorator((GameObject)View, 
                                DragonPvPCommon.GetDragonTypeNameFromDragonType(Data.type), Data.transform);

            _decorator.WearSkin(string.Empty);

            SetupArmors();

            if (PrivetorUtilities.Utils.IsLowMemoryDevice)
            {
                _decorator.SetMaterialLod(100);
            }

			// Success and failure go to the same handler, so the view is marked loaded either way
			// and scene loading progress can still reach completion.
			View.mLoadControllerFinish += OnAnimationLoadComplete;
			View.mLoadControllerFail += OnAnimationLoadComplete;
			View.BindDragonController(Data.mainAsset);
		}
		
		private void OnAnimationLoadComplete()
		{
			_viewLoaded = true;
			NotifyViewComplete();
		}
		#endregion
		
		#region Release
		public override void ReleaseData()
		{
            ShowHUD(false);

            // ClearArmors also drops the decorator, so SetArmor after release does nothing.
            ClearArmors();

			if(View != null)
			{
				View.mLoadControllerFinish -= OnAnimationLoadComplete;
				View.mLoadControllerFail -= OnAnimationLoadComplete;
			}

			base.ReleaseData();
		}
		#endregion
		#region Update
		public override void OnUpdate(float deltaTime)
		{
			base.OnUpdate(deltaTime);

			if( View != null )
			{
				Singleton<HudPlayer>.Instance.UpdatePos(Data.tileId, View.UpdateHud());
			}
		}
		#endregion
		
		/// <summary>
		/// Puts the dragon back to full HP and zero power, clears its HUD buffs and resets the
		/// view, then re-adds the HUD entry that NotifyDead or release removed.
		/// </summary>
		public void Reset()
		{
			if(Data != null)
			{
				Data.Reset();

                Singleton<HudPlayer>.Instance.ClearAllBuffs(Data.tileId);
			}

			if(View != null)
			{
				View.Reset();
			}

			ShowHUD(true);
		}
		 
		public void NotifyDead(bool playAnim = true)
        {
			ShowHUD(false);

			if(playAnim && View != null)
			{
				View.SetDead();
			}
		}

        public void SetupArmors()
        {
                List<BattleRecord.ArmorInfo> armorInfos = Data.armors;

            SetArmor(armorInfos);
        }

        public void SetArmor(List<BattleRecord.ArmorInfo> armorInfos)
        {
            if (_decorator != null)
            {
                _decorator.ArmorDragon(armorInfos);
            }
        }
        
        public void ClearArmors()
        {
            if (_decorator != null)
            {
                _decorator.UnArmorDragon();
            }

            _decorator = null;
        }
		
        /// <summary>
        /// Showing first refreshes the view's HUD screen position, then adds an entry with the
        /// current name, HP, power and skill icon; hiding removes the entry by tileId.
        /// </summary>
        public void ShowHUD(bool status)
        {
			if(status)
			{
                if (View != null)
                {
                    View.UpdateHud();
                    Singleton<HudPlayer>.Instance.AddHUD(Data.tileId, View.hudScreenPos, Data.name, Data.currentHp, Data.maxHp, Data.power, Data.maxPower, Data.skillIcon);
                }
			}else{
				Singleton<HudPlayer>.Instance.RemoveHUD(Data.tileId);
			}
        }
	}
}
