/*
 * Watches for dragon arena battle responses and moves the app's state machine into a loading state
 * headed for the dragon PvP state, carrying a scene object built from the response. Low-memory
 * devices, skipped fights and an unknown-dragon flag suppress the switch. If "scn_pvp" is still
 * preloading, the switch runs from that load's callback; otherwise it runs at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
using GameAsset;

namespace SyveNia
{
    public class GIGRootMediator : Mediator
    {
        public const string NAME = "GIGRootMediator";

        public GIGRootMediator() : base(NAME)
        {
        }

        public override IList<string> ListNotificationInterests()
        {
            return new List<string>()
            {
                "dragonArenaBattleResponse",
            };
        }

        public override void HandleNotification(INotification notification)
        {
            base.HandleNotification(notification);

            switch (notification.Name)
            {
                case "dragonArenaBattleResponse":
                    // Any one of these flags ends handling here, so no scene change starts.
                    if (Utils.IsLowMemoryDevice || Utils.IsSkipFight || DragonArenaProxy.IsHaveUnkownDragon)
                    {
	                    return;
                    }

                    Action enterArena = () =>
                    {
	                    DragonArenaProxy.DragonArenaBattleResponseVO response = notification.Body as DragonArenaProxy.DragonArenaBattleResponseVO;

	                    var sceneVO = new JalroVo.DragonPvPSceneVO(response);
	                    GIGRoot.Instance.Fsm.ChangeState(AppStateType.GIGLoading, GIGRoot.DragonPvpState, sceneVO);
                    };

                    // The state change then runs inside the load callback, not now.
                    if (PreloadManager.Instance.IsInPreload("scn_pvp"))
                    {
	                    PreloadManager.Instance.Load("scn_pvp", () =>
	                    {
							enterArena();
	                    });
                    }
                    else
                    {
	                    enterArena();
                    }

                    break;
            }
        }
    }
}
