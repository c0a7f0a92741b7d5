/*
 * Connects dragon arena battle notifications to scene changes, dialogs and HUD updates.
 * HandleNotification sends each of four notification names to a handler. Next and reward-next move
 * the state machine to the loading state and then open the arena dialog on a battle list or an
 * arena list. Replay re-enters the dragon PvP state with the battle response. Skip is re-sent as
 * an EventManager event. OnRegister subscribes to battle-complete and HUD update events, and
 * OnRemove removes those same handler pairs.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using SyveNia;

namespace JalroVo
{
    public class DragonPvPMediator : Mediator, IEventDispatcher
    {
        /// <summary>
        /// `new` hides the base Mediator NAME. The constructor passes this value, so it is the key
        /// the mediator is registered and looked up under.
        /// </summary>
        public new const string NAME = "JalroVoMediator";

        public DragonPvPMediator() : base(NAME)
        {
        }

        public override IList<string> ListNotificationInterests()
        {
            // Only these names reach HandleNotification, so a new case in the switch also needs
            // its name added here.
            return new List<string>
            {
                "DragonArenaBattleNext",
                "DragonArenaBattleReplay",
                "DragonArenaBattleRewardNext",
                "DragonArenaBattleSkip"
            };
        }

        public override void HandleNotification(INotification notification)
        {
            base.HandleNotification(notification);

            switch (notification.Name)
            {
                case "DragonArenaBattleNext":
                    OnNext();
                    break;
                case "DragonArenaBattleReplay":
                    // `as` yields null when the body is not a battle response, and that null is
                    // then handed to the scene VO.
                    OnReplay(notification.Body as DragonArenaProxy.DragonArenaBattleResponseVO);
                    break;
                case "DragonArenaBattleRewardNext":
                    OnRewardNext();
                    break;
                case "DragonArenaBattleSkip":
                    OnSkip();
                    break;
            }
        }

        private void OnRewardNext()
        {
            var vo = new MainSceneViewVO
            {
                from = MainSceneViewVO.MainSceneFromState.DragonPvp,
            };

            var root = Singleton<GIGRoot>.Instance;
            // The callback runs after the loading transition and opens the dialog on the arena
            // list. OnNext follows the same path but lands on the battle list.
            root.Fsm.ChangeState(GIGRoot.LoadingState, 0, vo, (System.Action)OnRewardNextComplete);
        }

        private void OnNext()
        {
            var vo = new MainSceneViewVO
            {
                from = MainSceneViewVO.MainSceneFromState.DragonPvp,
            };

            var root = Singleton<GIGRoot>.Instance;
            root.Fsm.ChangeState(GIGRoot.LoadingState, 0, vo, (System.Action)OnNextComplete);
        }

        private void OnReplay(DragonArenaProxy.DragonArenaBattleResponseVO battleResponse)
        {
            var root = Singleton<GIGRoot>.Instance;
            root.Fsm.ChangeState(GIGRoot.DragonPvpState, new DragonPvPSceneVO(battleResponse));
        }

        private void OnNextComplete()
        {
            DragonArenaDialog.Show(DragonArenaDialog.ENTRY_BATTLE, DragonArenaDialog.Status.BattleList);
        }

        private void OnRewardNextComplete()
        {
            DragonArenaDialog.Show(DragonArenaDialog.ENTRY_BATTLE, DragonArenaDialog.Status.ArenaList);
        }

        private void OnSkip()
        {
            // Passes this mediator as the sender, which needs the IEventDispatcher implementation
            // declared on the class.
            EventManager.Get().SendEvent(this, EventType.DragonPvP_Skip);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            EventManager.Get().AddListener(EventType.DragonPvP_BattleComplete, OnDragonPvPBattleComplete);
            EventManager.Get().AddListener(EventType.DragonPvP_UpdateHp, OnDragonPvPInfoUpdate);
            EventManager.Get().AddListener(EventType.DragonPvP_UpdateMaxHp, OnDragonPvPInfoUpdate);
            EventManager.Get().AddListener(EventType.DragonPvP_UpdatePower, OnDragonPvPInfoUpdate);
        }

        public override void OnRemove()
        {
            // Each removal must name the same event type and handler as its AddListener in
            // OnRegister, or that callback stays subscribed after the mediator is removed.
            EventManager.Get().RemoveListener(EventType.DragonPvP_BattleComplete, OnDragonPvPBattleComplete);
            EventManager.Get().RemoveListener(EventType.DragonPvP_UpdateHp, OnDragonPvPInfoUpdate);
            EventManager.Get().RemoveListener(EventType.DragonPvP_UpdateMaxHp, OnDragonPvPInfoUpdate);
            EventManager.Get().RemoveListener(EventType.DragonPvP_UpdatePower, OnDragonPvPInfoUpdate);

            base.OnRemove();
        }

        #region event

        private void OnDragonPvPBattleComplete(IEventDispatcher sender, SyveNia.Event e)
        {
            // Checking the type and the argument count first means an event with too few arguments
            // is ignored instead of reaching GetField.
            if (e.Define.Type == EventType.DragonPvP_BattleComplete && e.Args.HasEnoughArgs(1))
            {
                DragonArenaProxy.DragonArenaBattleResponseVO battleResponse = e.Args.GetField<DragonArenaProxy.DragonArenaBattleResponseVO>(0);
                DragonBattleResponseDialog.Show(battleResponse);
            }
        }

        private void OnDragonPvPInfoUpdate(IEventDispatcher sender, SyveNia.Event e)
        {
            // Both branches need at least three arguments and read only indexes 0 and 2. Any event
            // type matching neither branch passes through with no effect.
            if (e.Define.Type == EventType.DragonPvP_UpdateHp && e.Args.HasEnoughArgs(3))
            {
                int left = e.Args.GetInt(0);
                int right = e.Args.GetInt(2);
                Singleton<HudPlayer>.Instance.UpdateHp(left, right);
            }

            if (e.Define.Type == EventType.DragonPvP_UpdatePower && e.Args.HasEnoughArgs(3))
            {
                int left = e.Args.GetInt(0);
                int right = e.Args.GetInt(2);
                Singleton<HudPlayer>.Instance.UpdateMp(left, right);
            }
        }

        #endregion
    }
}
