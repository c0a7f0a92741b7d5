/*
 * Locates the PvP scene's root, twelve slot dummies and camera once the scene has built, and
 * positions actor views at those slots. Slot dummies are looked up by name with a two-digit index,
 * e.g. 3 gives slot_03 and 11 gives slot_11.
 */
using UnityEngine;
using SyveNia;

namespace JalroVo 
{
	public class DragonPvPSceneBuilder : UnitySceneBuilder
	{
		public static readonly string RootName = "slots";
		public static readonly string TilePrefix = "slot_";
        public static readonly string CameraName = "pvp_camera";

		public GameObject _root;
		public Camera _camera;
		public GameObject[] _slots = new GameObject[12];

		public DragonPvPSceneBuilder() : base(false) { }

		public Camera GetCamera()
		{
			return _camera;
		}
		
		public GameObject FindTileDummy(int index)
		{
			if( index < 10 )
			{
				return GameObject.Find(string.Format(TilePrefix + "0{0}", index));
			}else{
				return GameObject.Find(string.Format(TilePrefix + "{0}", index));
			}
		}
		
        public bool AddActor(int index, AbstractActorView actor)
		{
			if( actor != null && _slots[index] != null )
			{
                // The view first takes the slot's pose as its child, then is moved under the root;
                // Unity keeps world position when the parent is set, so the view stays at the
                // slot.
                actor.transform.parent = _slots[index].transform;
                actor.transform.localPosition = Vector3.zero;
                actor.transform.localRotation = Quaternion.identity;

                actor.transform.parent = _root.transform;

                actor.SceneCamera = GetCamera();

				return true;
			}
			return false;
		}
		
        public void RemoveActor(AbstractActorView actor)
        {
			actor.SceneCamera = null;
			actor.transform.parent = null;
		}

		public override void OnBuildComplete()
		{
			base.OnBuildComplete();

			_root = GameObject.Find(RootName);

			for(int i = 0; i < _slots.Length; i++)
			{
				_slots[i] = FindTileDummy(i);
			}

            GameObject obj = GameObject.Find(CameraName);
			if(obj != null)
			{
                _camera = obj.camera;
			}

			// Falls back to the main camera when no object named pvp_camera exists or it has no
			// camera.
			if(_camera == null)
			{
				_camera = Camera.main;
			}
        }

		public override void OnDestoryComplete()
		{
			for(int i = 0; i < _slots.Length; i++)
			{
				_slots[i] = null;
			}

            _root = null;
            _camera = null;

            base.OnDestoryComplete();
		}
	}
}
