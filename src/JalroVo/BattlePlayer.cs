/*
 * Replays a recorded arena battle turn by turn as a ticker. Play resets the scene, queues the
 * record's rounds, starts ticking and sends the distinct skill ids to SkillPlayer for caching.
 * Tick moves from Preparing to Prepared when caching reports done or after 5 seconds, Prepared
 * calls Start, and Playing advances to the next turn whenever the turn player is idle, opening the
 * next round when a round's turns run out. When both queues are empty, or a skip is accepted, the
 * complete event is sent and Stop tears everything down.
 */
namespace JalroVo
{
    public class BattlePlayer : SyveNia.IEventDispatcher, SyveNia.ITicker
    {
        public enum Status : int
        {
            Stop = 0,
            Preparing,
            Prepared,
            Playing,
        }

        /// <summary>
        /// Limits in seconds: preparation past 5 s goes ahead without waiting for the cache, and
        /// playing past 30 s enables skipping.
        /// </summary>
        public const float MaxPrepareTime = 5; // sec
        public const float MaxForcePlayingTime = 30; // sec
        
        private Status _status = Status.Stop;
        
        private DragonPvPScene _scene = null;
        private DragonArenaProxy.DragonArenaBattleResponseVO _responseData = null;
        private BattleRecord _data = null;

        private TurnPlayer _turnPlayer = new TurnPlayer();

        private System.Collections.Generic.Queue<BattleRecord.RoundInfo> _roundQueue 
            = new System.Collections.Generic.Queue<BattleRecord.RoundInfo>();
        
        private BattleRecord.RoundInfo _curRound = null;

        private System.Collections.Generic.Queue<BattleRecord.TurnInfo> _turnQueue
            = new System.Collections.Generic.Queue<BattleRecord.TurnInfo>();

        private BattleRecord.TurnInfo _curTurn = null;

        private int _roundCount = 0;
        private int _turnCount = 0;

        private bool _firstBlood = false;

        private float _playingTime;
        private float _prepareTime;

        /// <summary>
        /// True while the skip button is shown and the skip listener is registered.
        /// </summary>
        private bool _skipStatus = false;

        public BattlePlayer()
        {
        }

        #region External

        public void Play(DragonPvPScene scene, DragonArenaProxy.DragonArenaBattleResponseVO data, bool replay = false)
        {
            // Replays can be skipped at once; a live battle waits for the first dragon death or
            // the playing time limit.
            SetSkipEnable(replay);

            _scene = scene;

            if (_scene != null)
            {
                _scene.Reset();
            }

            _responseData = data;
            // data and its nested result must be non-null; the replay log supplies the rounds
            // queued below.
            _data = _responseData.result.battle_result.replay_log;

            _roundCount = 0;
            _firstBlood = false;

            _roundQueue.Clear();
            for (int i = 0; i < _data.round_list.Count; ++i)
            {
                _roundQueue.Enqueue(_data.round_list[i]);
            }

            SyveNia.EventManager.Get().BeginTick(this);
            SyveNia.EventManager.Get().AddListener(SyveNia.EventType.DragonPvP_DragonDie, OnDragonDie);

            PrepareBattleData(_data);
        }

        /// <summary>
        /// Plays the first turn. When there is nothing to play, PlayNext has already completed and
        /// stopped the battle, so the status is not set to Playing.
        /// </summary>
        public void Start()
        {
            if (PlayNext())
            {
                // _playingTime is reset only here, so the 30 second limit measures the whole
                // battle, not one turn.
                _playingTime = 0f;
                _status = Status.Playing;
            }
        }

        public void Stop()
        {
            _playingTime = 0f;
            _status = Status.Stop;

            SetSkipEnable(false);

            ClearBattleData();

            SyveNia.EventManager.Get().RemoveListener(SyveNia.EventType.DragonPvP_DragonDie, OnDragonDie);
            SyveNia.EventManager.Get().EndTick(this);

            _turnPlayer.Stop();

            _turnQueue.Clear();
            _roundQueue.Clear();

            _curTurn = null;
            _curRound = null;
            _firstBlood = false;

            // Counters are -1 after a stop; Play resets the round count to 0 and PlayNextRound
            // resets the turn count.
            _roundCount = -1;
            _turnCount = -1;

            _responseData = null;
            _data = null;
            _scene = null;
        }

        public bool PlayNextRound()
        {
            if (_roundQueue.Count == 0)
            {
                return false;
            }

            _curRound = _roundQueue.Dequeue();
            _roundCount ++;

            // Hp, max hp and power of each listed dragon are overwritten from the record before
            // the round's turns play; every slot must resolve to a Dragon actor in the scene.
            CorrectData(_curRound.force_status_list);

            _turnCount = 0;
            _turnQueue.Clear();
            for (int i = 0; i < _curRound.turn_list.Count; ++i)
            {
                _turnQueue.Enqueue(_curRound.turn_list[i]);
            }

            // Returns true even when the round has no turns, so PlayNext treats the step as taken.
            PlayNextTurn();

            return true;
        }

        public bool PlayNextTurn()
        {
            if (_turnQueue.Count == 0)
            {
                return false;
            }

            _curTurn = _turnQueue.Dequeue();
            _turnCount ++;

            _turnPlayer.Play(_scene, _curTurn);

            return true;
        }

        public bool PlayNext()
        {
            // A turn is tried first, a new round opens only when the current one is exhausted, and
            // the battle completes only when both are empty. With rounds of 2 and 1 turns,
            // successive calls play round 1 turn 1, turn 2, round 2 turn 1, then complete.
            if (!PlayNextTurn() && !PlayNextRound())
            {
                OnBattleComplete();
                return false;
            }
            return true;
        }

        private void CorrectData(System.Collections.Generic.IEnumerable<BattleRecord.DragonStatus> data)
        {
            Dragon dragon = null;
            foreach (BattleRecord.DragonStatus dragonStatus in data)
            {
                dragon = _scene.GetActor<Dragon>(dragonStatus.slot);
                dragon.Data.SetHp(dragonStatus.life);
                dragon.Data.SetMaxHp(dragonStatus.max_life);
                dragon.Data.SetPower(dragonStatus.power);
            }
        }

        private void OnDragonDie(SyveNia.IEventDispatcher sender, SyveNia.Event e)
        {
            if (e.Define.Type == SyveNia.EventType.DragonPvP_DragonDie)
            {
                NotifyFirstBlood();
            }
        }

        private void NotifyFirstBlood()
        {
            // Guarded so that skipping is enabled only once, whether by a dragon death or by the
            // playing time limit.
            if (!_firstBlood)
            {
                SetSkipEnable(true);
                _firstBlood = true;
            }
        }

        private void OnBattleComplete()
        {
            // The event carries the response data, so it is sent before Stop clears it.
            SyveNia.EventManager.Get().SendEvent(this, SyveNia.EventType.DragonPvP_BattleComplete, _responseData);
            Stop();
        }

        #endregion

        #region ITicker

        public void Tick(float deltaTime)
        {
            switch (_status)
            {
                case Status.Playing:
                    TickPlayingState(deltaTime);
                    break;
                case Status.Preparing:
                    TickPreparingState(deltaTime);
                    break;
                case Status.Prepared:
                    TickPreparedState(deltaTime);
                    break;
                default:
                    // Any other status, Stop included, calls Stop, which ends ticking.
                    TickStopState(deltaTime);
                    break;
            }
        }

        private void TickPlayingState(float deltaTime)
        {
            _playingTime += deltaTime;
            if (_playingTime > MaxForcePlayingTime)
            {
                NotifyFirstBlood();
            }
            if (!_turnPlayer.IsPlaying)
            {
                PlayNext();
            }
            Singleton<SkillPlayer>.Instance.Update();
        }

        private void TickStopState(float deltaTime)
        {
            Stop();
        }

        private void TickPreparingState(float deltaTime)
        {
            _prepareTime += deltaTime;

            if (_prepareTime > MaxPrepareTime)
            {
                Singleton<SkillPlayer>.Instance.PrintUnloadedEffect();
                OnDataComplete();
            }
        }

        private void TickPreparedState(float deltaTime)
        {
            Start();
        }

        #endregion

        #region DataCache

        public void PrepareBattleData(BattleRecord battleData)
        {
            _prepareTime = 0f;
            _status = Status.Preparing;

            // Subscribing before BattlePrepare means a completion raised during that call is still
            // seen.
            Singleton<SkillPlayer>.Instance.mEffectCacheComplete += this.OnDataComplete;
			Singleton<SkillPlayer>.Instance.BattlePrepare(AnalyzeSkillData(battleData));
        }

        /// <summary>
        /// 分析出战斗中使用的技能列表
        /// </summary>
        /// <param name="battleData">战斗数据</param>
        public System.Collections.Generic.List<int> AnalyzeSkillData(BattleRecord battleData)
        {
            var roundList = battleData.round_list;
            BattleRecord.RoundInfo round = null;
            BattleRecord.TurnInfo turn = null;
            // A set keeps each skill id once: turns using skills 3, 7 and 3 yield the two ids 3
            // and 7, in the set's enumeration order.
            System.Collections.Generic.HashSet<int> resultSet = new System.Collections.Generic.HashSet<int>();
            for (int i = 0; i < roundList.Count; i++)
            {
                round = roundList[i];
                for (int j = 0; j < round.turn_list.Count; j++)
                {
                    turn = round.turn_list[j];
                    resultSet.Add(turn.skill_id);
                }
            }
            return new System.Collections.Generic.List<int>(resultSet);
        }

        private void ClearBattleData()
        {
            // Removes the subscription made in PrepareBattleData and ends SkillPlayer's battle
            // state.
            Singleton<SkillPlayer>.Instance.mEffectCacheComplete -= this.OnDataComplete;
            Singleton<SkillPlayer>.Instance.BattleEnd();
        }

        private void OnDataComplete()
        {
            // Only a Preparing player moves on, so a cache report that arrives after the timeout
            // or after a stop changes nothing.
            if (_status == Status.Preparing) _status = Status.Prepared;
        }

        #endregion

        #region Skip

        private void SetSkipEnable(bool status)
        {
            _skipStatus = status;
            Singleton<HudPlayer>.Instance.ShowSkipButton(_skipStatus);

            if (_skipStatus)
            {
                SyveNia.EventManager.Get().AddListener(SyveNia.EventType.DragonPvP_Skip, OnSkip);
            }
            else
            {
                SyveNia.EventManager.Get().RemoveListener(SyveNia.EventType.DragonPvP_Skip, OnSkip);
            }
        }

        private void OnSkip(SyveNia.IEventDispatcher sender, SyveNia.Event e)
        {
            if (e.Define.Type == SyveNia.EventType.DragonPvP_Skip)
            {
                Skip();
            }
        }

        private void Skip()
        {
            // The battle completes on a skip only while skipping is enabled.
            if (_skipStatus)
            {
                OnBattleComplete();
            }
        }

        #endregion
    }
}
