/*
 * Makes the main scene active while this FSM state is current, and puts it back on exit. On
 * entering, it removes four dialog names from the dialogs blacklist, turns blacklist mode off and
 * enables the global escape button, then activates the MainScene passed in. On exit, it reverses
 * these steps, unloads the main scene, tells sceneSwitch it left, and deactivates the scene.
 */
using System;
using UnityEngine;
using SyveNia;
using Debug = Debuger;
using JalroVo;
using GIGDragonKeep;

namespace GIGOther
{
    public class OtherState : AbstractState<GIGRoot>
    {
        public OtherState()
        {
        }

        private MainSceneViewVO _data;
        private MainScene _scene;
        public override void OnEnter(GIGArgs args)
        {
            base.OnEnter(args);
            
            DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            if (dp != null) {
                dp.UnregisterBlackList("noAlliancePanel");
                dp.UnregisterBlackList("levelup");
                dp.UnregisterBlackList("offer_tool");
                dp.UnregisterBlackList("beginner_offer_dialog");

                dp.BlackListMode = false;
            }
			
            DeviceEscapeButtonManager.Create().enableGlobalEscape = true;
            if (args != null && args.HasEnoughArgs(2))
            {
                // Index 0 is the scene and index 1 its view data, matching the array
                // LoadingState.EndEnterScene passes; if either is missing or of another type, this
                // throws. With fewer than two args, nothing is activated and no exception is
                // thrown.
                _scene = args.GetField<MainScene>(0);
                _data = args.GetField<MainSceneViewVO>(1);

                if (_scene != null && _data != null)
                    _scene.Active();
                else
                    throw new Exception("MainScene is null!");
            }
        }
        
        /// <summary>
        /// Blacklist mode is turned back on before the names are registered again.
        /// </summary>
        public override void OnExit()
        {
            DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            if (dp != null) {
                dp.BlackListMode = true;
                dp.RegisterBlackList("noAlliancePanel");
                dp.RegisterBlackList("levelup");
                dp.RegisterBlackList("offer_tool");
                dp.RegisterBlackList("beginner_offer_dialog");
            }
			
            DeviceEscapeButtonManager.Create().enableGlobalEscape = false;
            
            MainContainer.Instance.UnloadMainScene();

            if (MainContainer.Instance != null && MainContainer.Instance.sceneSwitch != null)
            {
                MainContainer.Instance.sceneSwitch.LeaveMainScene();
            }
            
            if (_scene != null) {
                _scene.Deactive();
            }

            base.OnExit();
        }
    }
}
