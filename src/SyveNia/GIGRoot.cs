/*
 * Singleton root that owns the top-level state machine and the PureMVC facade and ticks the
 * machine. Init registers the four top-level states, enters OtherState with a default main scene,
 * registers the root mediator and by default starts ticking; Release stops ticking, removes the
 * mediator and drops both references. Tick, GetProxy and the mediator methods need Init to have
 * run, and the Fsm getter runs it on first access.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using SyveNia;
using GIGLoading;
using GIGDragonKeep;
using JalroVo;
using GIGOther;

namespace SyveNia
{
    public class GIGRoot : Singleton<GIGRoot>, ITicker
    {
        /// <summary>
        /// These ids are the keys the states are added under in Init and the values used when
        /// changing state by id.
        /// </summary>
        public const int OtherState = 0;
        public const int DragonKeepState = 1;
        public const int DragonPvpState = 2;
        public const int LoadingState = 3;

        FSM<GIGRoot> _fsm;
        public FSM<GIGRoot> Fsm
        {
            get
            {
                // This path calls Init with autoStart true, so the first read of Fsm also begins
                // ticking.
                if (_fsm == null)
                {
                    Init();
                }
                return _fsm;
            }
        }

        ApplicationFacade _gameFacade;

        public void Init(bool autoStart = true)
        {
            _fsm = new FSM<GIGRoot>(this);
            _fsm.AddState(OtherState, new GIGOther.OtherState());
            _fsm.AddState(DragonKeepState, new GIGDragonKeep.DragonKeepState());
            _fsm.AddState(DragonPvpState, new JalroVo.DragonPvPState());
            _fsm.AddState(LoadingState, new GIGLoading.LoadingState());

            GIGLoading.LoadingState loadingState = _fsm.GetState(LoadingState) as GIGLoading.LoadingState;
            AbstractScene defaultScene = new MainScene();
            AbstractSceneVO defaultSceneVO = new MainSceneViewVO();
            // The scene and VO are wrapped into GIGArgs for OtherState's OnEnter; the same two
            // instances are then passed to the loading state's ManualSetCurrentScene.
            _fsm.ChangeState(OtherState, defaultScene, defaultSceneVO);
            loadingState.ManualSetCurrentScene(defaultScene, defaultSceneVO, false);

            _gameFacade = ApplicationFacade.Instance;
            InitGlobalMediator();

            if (autoStart)
            {
                Start();
            }
        }

        public void Start()
        {
            EventManager.Get().BeginTick(this);
        }

        public void Stop()
        {
            EventManager.Get().EndTick(this);
        }

        public void Release()
        {
            // Ticking stops before _fsm is nulled because Tick dereferences _fsm; after Release,
            // reading Fsm runs Init again.
            Stop();
            ReleaseGlobalMediator();

            _fsm.RemoveAllStates();
            _fsm = null;
            _gameFacade = null;
        }

        public void Tick(float deltaTime)
        {
            _fsm.OnUpdate(deltaTime);
        }

        public IProxy GetProxy(string name)
        {
            return _gameFacade.RetrieveProxy(name);
        }

        public void RegisterMediator(IMediator mediator)
        {
            _gameFacade.RegisterMediator(mediator);
        }

        public void RemoveMediator(string name)
        {
            _gameFacade.RemoveMediator(name);
        }

        void InitGlobalProxy()
        {
        }

        void ReleaseGlobalProxy()
        {
        }

        void InitGlobalMediator()
        {
            _gameFacade.RegisterMediator(new GIGRootMediator());
        }

        void ReleaseGlobalMediator()
        {
            // Removal is by name, so this string must match the name GIGRootMediator registers
            // under.
            _gameFacade.RemoveMediator("GIGRootMediator");
        }
    }
}
