/*
 * A state that, on entry, activates the DragonKeepScene passed as argument 0, together with its
 * data as argument 1, and deactivates that scene on exit.
 */
using System;
using SyveNia;
using UnityEngine;

namespace GIGDragonKeep
{
    public class DragonKeepState : AbstractState<GIGRoot>
    {
        private DragonKeepSceneVO _data;
        private DragonKeepScene _scene;

        public DragonKeepState()
        {
        }

        public override void OnEnter(GIGArgs args)
        {
            base.OnEnter(args);
            // With fewer than two arguments nothing is activated; with two, both must be non-null
            // or entry throws.
            if (args != null && args.HasEnoughArgs(2))
            {
                _scene = args.GetField<DragonKeepScene>(0);
                _data = args.GetField<DragonKeepSceneVO>(1);

                if (_scene != null && _data != null)
                {
                    _scene.Active();
                }
                else
                {
                    throw new Exception("DragonKeepScene is null!");
                }
            }
        }

        public override void OnExit()
        {
            _scene.Deactive();
            base.OnExit();
        }
    }
}
