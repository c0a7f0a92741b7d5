/*
 * Holds up to twelve dragons indexed by slot, which is both the record's slot and the data's
 * tileId, and coordinates their loading, placement and per-frame updates. When the scene build
 * completes, loading is reported at half, a dragon is created for each entry in the battle record
 * and put in its slot, and later view completions advance the remaining half. Placement goes
 * through the builder, which puts each view at its slot dummy; removal unhooks events, detaches
 * the view and releases the dragon's data.
 */
using UnityEngine;
using System.Collections.Generic;
using SyveNia;

namespace JalroVo 
{
	public class DragonPvPScene : AbstractScene
	{
		private Dragon[] _dragons;

		public DragonPvPScene()
		{
			// 2x2+4+2x2
			_dragons = new Dragon[12];
			for(int i = 0; i < _dragons.Length; i++)
			{
				_dragons[i] = null;
			}
		}
		
		public override AbstractSceneBuilder SetupBuilder()
		{
			return new DragonPvPSceneBuilder();
		}

		//=========================================
		//
		// 属性接口
		//
		//=========================================
		
		public DragonPvPSceneBuilder Builder
		{
			get
			{
				return _builder as DragonPvPSceneBuilder;
			}
		}
		
		#region Load/Unload
		public override void Load(AbstractSceneVO config)
		{
			base.Load(config);
		}
		
		public override void Unload()
		{
			ClearActors();

			base.Unload();
		}
		#endregion

		#region Mgr
		public override void Active ()
		{
			base.Active ();
		}

		public void Reset()
		{
			for(int i = 0; i < _dragons.Length; i++)
			{
				if(_dragons[i] != null)
				{
					_dragons[i].Reset();
				}
			}
		}
		#endregion
		
		#region callback
		protected override void OnSceneBuildComplete()
		{
			base.OnSceneBuildComplete();

			DispatchLoadEvent(0, 0.5f);

            // Actors are created in record order; a later entry with the same slot replaces the
            // earlier one through SetActor's call to RemoveActor.
            DragonPvPSceneVO vo = BaseBuilder.Data as DragonPvPSceneVO;

            List<BattleRecord.DragonInfo> dragonInfos = vo.Record.dragon_list;

			Actor actor = null;
            for (int i = 0; i < dragonInfos.Count; i++)
            {
                actor = CreateActor(new DragonVO(dragonInfos[i]));
                SetActor(dragonInfos[i].slot, actor as Dragon);
            }

			UpdateActorsLoadProgress();
		}
		#endregion
		
		#region Dragon
		public Actor CreateActor(AbstractActorVO data)
		{
            Dragon actor = new Dragon();
            actor.InitData(data);
            return actor;
		}
		
		public void DestoryActor(Actor actor)
		{
            actor.ReleaseData();
		}
		
        public Actor GetActor(int tileId)
		{
            return _dragons[tileId];
		}
		
        public T GetActor<T>(int tileId) where T : Actor
		{
            return GetActor(tileId) as T;
		}
		
		public void SetActor(int tileId, Dragon actor)
		{
			// Out-of-range slots are ignored without error. If the view already exists it is
			// placed now; otherwise OnActorViewComplete places it when loading finishes.
			if(tileId >= 0 && tileId < _dragons.Length)
			{
				if(_dragons[tileId] != null)
				{
					RemoveActor(tileId);
				}

				actor.ViewCompleteEvent += OnActorViewComplete;

				_dragons[tileId] = actor;
				
				if(actor.BaseView != null)
				{
					Builder.AddActor(tileId, actor.BaseView);
				}
			}
		}
		
		/// <summary>
		/// Raised by a dragon whose view finished loading; places the view at the slot given by its
		/// data's tileId and reports progress again.
		/// </summary>
		public void OnActorViewComplete(Actor actor)
		{
			if(actor != null)
			{
                DragonVO data = actor.BaseData as DragonVO;
				Builder.AddActor(data.tileId, actor.BaseView);
			}

			UpdateActorsLoadProgress();
		}
		
        public void RemoveActor(int tileId)
		{
			if(tileId >= 0 && tileId < _dragons.Length && _dragons[tileId] != null)
			{
				_dragons[tileId].ViewCompleteEvent -= OnActorViewComplete;

				if(_dragons[tileId].BaseView != null)
				{
					Builder.RemoveActor(_dragons[tileId].BaseView);
				}
                DestoryActor(_dragons[tileId]);
                _dragons[tileId] = null;
			}
		}
		
		public void ClearActors()
		{
            for (int i = 0; i < _dragons.Length; i++)
            {
                RemoveActor(i);
            }
		}
		
		public bool IsAllActorsComplete()
		{
            Dragon dragon = null;
            for (int i = 0; i < _dragons.Length; i++)
            {
                dragon = _dragons[i];
                if (dragon != null && !dragon.ViewLoaded)
                {
                    return false;
                }
            }

			return true;
		}

		public float GetActorsLoadProgress()
		{
			if(_dragons.Length == 0)
			{
				return 1.0f;
			}

			// Empty slots count as loaded. With 12 slots, 3 dragons and 1 of them loaded, 10 of 12
			// shares add up to about 0.833.
			float percentPerActor = 1.0f / _dragons.Length;
			float actorProgress = 0.0f;

            Dragon actor = null;
            for (int i = 0; i < _dragons.Length; i++)
            {
                actor = _dragons[i];
                if (actor == null || actor.ViewLoaded)
                {
                    actorProgress += percentPerActor;
                }
            }

			return actorProgress;
		}
		
		public float UpdateActorsLoadProgress()
		{
			// Actors fill the second half of the bar, after the 0.5 reported at build completion:
			// 0.833 becomes about 0.917.
			float progress = GetActorsLoadProgress() / 2.0f + 0.5f;
			
			// Each slot moves progress by 1/24, about 0.042, so only the fully loaded case exceeds
			// 0.99; snapping it to exactly 1 lets the equality check below succeed even if the
			// float sum lands just under 1.
			if( progress > 0.99f )
			{
				progress = 1.0f;
			}
			
			DispatchLoadEvent(0, progress);

			if(progress == 1.0f)
			{
				Refresh();
			}

			return progress;
		}
		#endregion
		
		public override void Tick(float deltaTime)
		{
			base.Tick(deltaTime);
			
            Dragon dragon;
            for (int i = 0; i < _dragons.Length;i++)
            {
                dragon = _dragons[i];
                if (dragon != null)
                {
                    dragon.OnUpdate(deltaTime);
                }
			}
		}

		/// <summary>
		/// In the editor only, walks every active renderer and particle system and reassigns each
		/// shared material's shader to the one Shader.Find returns for the same name, leaving it
		/// unchanged when none is found.
		/// </summary>
		public static void Refresh()
		{
			// Editor下面某些材质无法正常复原, 重新restore一次
			if(UnityEngine.Application.isEditor)
			{
				Renderer[] _renderers = GameObject.FindObjectsOfType<Renderer>();
				Renderer renderer = null;
				for(int i = 0; i < _renderers.Length; i++)
				{
					renderer = _renderers[i];
					foreach(Material material in renderer.sharedMaterials)
					{
					    if (material != null && material.shader != null)
					    {
					        Shader shader = Shader.Find(material.shader.name);
					        if(shader != null)
					        {
					            material.shader = shader;
					        }
					    }
					}
				}

				ParticleSystem[] _partsys = GameObject.FindObjectsOfType<ParticleSystem>();
				ParticleSystem partsys = null;
				for(int i = 0; i < _partsys.Length; i++)
				{
					partsys = _partsys[i];
					foreach(Material material in partsys.renderer.sharedMaterials)
					{
						if (material != null && material.shader != null)
						{
							Shader shader = Shader.Find(material.shader.name);
							if(shader != null)
							{
								material.shader = shader;
							}
						}
					}
				}
			}
		}
	}
}
