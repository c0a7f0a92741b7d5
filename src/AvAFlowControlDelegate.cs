/*
 * Works out which round and phase of a timed, multi-round event the server clock is in, and acts
 * when that changes. SetRounds stores the round schedule and the event end, then builds a
 * TimeState through evaluateState. Update is polled and does its checks at most once per server
 * second. It rebuilds the state once nextKeyTime is reached and sends "avaRoundComplete" near the
 * end of a battle round. Outside battle, with the map shown, it returns the player to the city.
 * Reconnects and app resume re-check the end time or the sign-up while the map is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvAFlowControlDelegate
{
    /// <summary>
    /// Built only by evaluateState. phase holds a Phase value as an int, curRound indexes m_rounds,
    /// and nextKeyTime is the server time at which the state must be rebuilt.
    /// </summary>
    public class TimeState
    {
        public int leftRounds;
        public int nextKeyTime;
        public int eventEndTime;
        public int phase;
        public int curRound;
        public bool roundsCompleted;
        public bool eventCompleted;
    }

    public enum Phase
    {
        BeforeSignUp = 1,
        SignUp = 2,
        Preparing = 3,
        Battle = 4,
    }

    /// <summary>
    /// Only the first ten reconnects after CleanUp go past the chat rejoin in OnReconnectSocket.
    /// </summary>
    private const int TOTAL_MAX_RECONNECT_TIMES = 10;

    private int totalReconnectTimes;

    //  -1 为初始化未设置
    private int m_lastRound = -1;

    public AvAFlowControlDelegate()
    {
    }

    // Vo
    private List<AvAProxy.Round> m_rounds;

    // timer
    private int m_lastTime;

    private AvAFlowControlDelegate.TimeState m_state;

    public AvAFlowControlDelegate.TimeState State
    {
        get
        {
            return m_state;
        }
    }

    private int m_eventEndTime;

    public bool RoundChangedForUnlockGeneralsAndDragons { get; set; }
    public bool RoundChangedForClearMarchlines { get; set; }

    public void CleanUp()
    {
        totalReconnectTimes = 0;
    }

    public void SetRounds(List<AvAProxy.Round> rounds, int eventEndTime)
    {
        m_rounds = rounds;
        m_eventEndTime = eventEndTime;

        // If rounds is null, the state stays null and Update returns null.
        m_state = this.evaluateState();
    }

    public AvAFlowControlDelegate.TimeState Update()
    {
        if (m_rounds == null)
        {
            return null;
        }

        if (m_state == null)
        {
            return null;
        }

        var tmpCurrentTime = ApplicationVO.CurrentServerTime;

        // Abs lets the gate open on a backwards clock jump as well as a forward one.
        if (Mathf.Abs(tmpCurrentTime - m_lastTime) >= 1)
        {
            m_lastTime = tmpCurrentTime;

            // 每秒判断一次
            if (tmpCurrentTime >= m_state.nextKeyTime)
            {
                m_state = this.evaluateState();
            }

            // Phase 4 is Battle. From end_at - 1 onward, the notification is sent again on each
            // one-second tick until the state changes or the result dialog is open.
            if (m_state.phase == 4)
            {
                AvAProxy.Round round = m_rounds[m_state.curRound];

                // 游戏结束
                if (tmpCurrentTime >= round.end_at - 1 && !(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).IsDialogOpened("AvA_BattleResult"))
                {
                    // 如果在AvA结果框弹出时，游戏进入下一个阶段，就会导致 mediator 等缓存构建重复
                    // 没有缓存的 Slg对象实例，从而导致游戏崩溃
                    ApplicationFacade.Instance.SendNotification("avaRoundComplete");
                }
            }
            else
            {
                // This runs on every non-battle tick while the map is active and no result dialog
                // is shown.
                AvAMeditor avaMeditor = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;
                if (avaMeditor.Map != null && avaMeditor.Map.activeSelf && !(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).IsDialogOpened("AvA_BattleResult"))
                {
                    /*==========
                     这个地方本来是设计用来解决跨周期问题（例如5号14:00时处于地图界面，突然间就变为了13号的06:00至12:00这个周期）
                     但是不管什么原因，数据都是错误的，当然，最先能想到的原因是session的结算时机有问题
                     ==========*/

                    AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
                    this.cleanUpAndReturn2City(ava);
                }
            }
        }

        return m_state;
    }

    /// <summary>
    /// Proxy state is cleared and dialogs are closed before the city command is sent.
    /// </summary>
    private void cleanUpAndReturn2City(AvAProxy ava)
    {
        ava.CleanUp();
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseAllDialogs();
        ApplicationFacade.Instance.SendNotification("citycommand");
    }

    /// <summary>
    /// The chat room is rejoined on every reconnect. For example, the 11th reconnect since CleanUp
    /// brings the count to 11, which is over 10, so it stops after the rejoin.
    /// </summary>
    public void OnReconnectSocket()
    {
        ChatProxy chat = ApplicationFacade.Instance.RetrieveProxy("chat") as ChatProxy;
        chat.JoinRoom_AvA();

        this.totalReconnectTimes++;

        if (totalReconnectTimes > TOTAL_MAX_RECONNECT_TIMES) {
            return;
        }

        AvAMeditor avaMeditor = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;

        if (avaMeditor.Map != null && avaMeditor.Map.activeSelf)
        {
            AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

            int currentTime = ApplicationVO.CurrentServerTime;
            if (currentTime >= m_eventEndTime)
            {
                this.cleanUpAndReturn2City(ava);
            }
            else
            {
                ava.BattleDelegate.SignIn(null, false, true, false);
            }
        }
    }

	/// <summary>
	/// If the event has not ended, the sign-up is checked again. The callback leaves the map if the
	/// player is no longer signed up, or if the returned round id differs from the one seen on
	/// entering the map. A null result with sign-up still set keeps the player on the map.
	/// </summary>
	public void OnApplicationActive()
    {
		AvAMeditor avaMeditor = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;

		if (avaMeditor.Map != null && avaMeditor.Map.activeSelf)
    	{
			AvAProxy ava = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

    		int currentTime = ApplicationVO.CurrentServerTime;
        	if (currentTime >= m_eventEndTime)
        	{
            	this.cleanUpAndReturn2City(ava);
				return;
        	}

			System.Action<AvABattleDelegate.SignUpResult> callback = (signUpResult) =>
			{
			    if (ava.BattleDelegate.AlreadySignUp == false)
			    {
			        this.cleanUpAndReturn2City(ava);
					return;
			    }

				if (signUpResult != null && ava.BattleDelegate.LastRoundIdOnEnterMap != signUpResult.event_round_id)
				{
			        this.cleanUpAndReturn2City(ava);
					return;
				}
            };

			ava.BattleDelegate.CheckSignUp(callback, true);
		}
	}

    /*
     得到的时间状态的几种可能

        报名期  进行期  结束期
     0.1     ->      ->      ok
     0.2     ->      ->  -> 1.1 ok

     p.1或者p.2         1.1 ok


    其中，时间状态为0.1,0.2的情况，为AvA活动进入报名时间前的，这时候这次活动都不能显示。
    只有在第一回合开始报名，或之后，才计算有效的回合信息。

    */
    private AvAFlowControlDelegate.TimeState evaluateState()
    {
        if (m_rounds == null)
        {
            return null;
        }

        // curRound is 0 before round 0's sign_up_at. After the last end_at it is the last round,
        // with roundsCompleted set. Otherwise it is the first round whose end_at has not passed:
        // rounds ending at 100 and 200 with time 150 give 1.
        AvAFlowControlDelegate.TimeState answer = new TimeState();
        answer.roundsCompleted = false;
        answer.eventCompleted = false;

        int serverTime = ApplicationVO.CurrentServerTime;

        // In case it's phase 0.1 or 0.2,
        // just consider as round 1, phase 1.

        answer.curRound = 0;

        if (serverTime < m_rounds[0].sign_up_at) {
            answer.curRound = 0;
        } else if (serverTime > m_rounds[m_rounds.Count - 1].end_at) {
            answer.curRound = m_rounds.Count - 1;
            answer.roundsCompleted = true;
        } else {
            for (int i = 0; i < m_rounds.Count; i++) {
                if (serverTime <= m_rounds[i].end_at) {
                    answer.curRound = i;
                    break;
                }
            }
        }


        ///////////     用来给 AvAAccessPanel 模块使用的状态
        if (m_lastRound == -1)
        {
            // 初始化操作
            m_lastRound = answer.curRound;
        }
        else if (m_lastRound != answer.curRound)
        {
            // 触发回合切换事件
            m_lastRound = answer.curRound;
            // These flags are only set here, never cleared; the first evaluation only records the
            // round.
            RoundChangedForUnlockGeneralsAndDragons = true;
            RoundChangedForClearMarchlines = true;
        }
        ///////////


        AvAProxy.Round round = m_rounds[answer.curRound];
        // The phase follows sign_up_at, prepare_at and begin_at in order, and nextKeyTime is the
        // next such boundary, so Update re-evaluates when the phase can change.
        if (serverTime < round.sign_up_at)
        {
            answer.nextKeyTime = round.sign_up_at;
            answer.phase = 1;
        }
        else if (serverTime < round.prepare_at)
        {
            answer.nextKeyTime = round.prepare_at;
            answer.phase = 2;
        }
        else if (serverTime < round.begin_at)
        {
            answer.nextKeyTime = round.begin_at;
            answer.phase = 3;
        }
        else
        {
            // After the last round, the next key time is the event end, and eventCompleted becomes
            // true once that time is reached.
            if (answer.roundsCompleted)
            {
                if (serverTime >= m_eventEndTime)
                {
                    answer.eventCompleted = true;
                }
                answer.nextKeyTime = m_eventEndTime;
            }
            else
            {
                answer.nextKeyTime = round.end_at;
            }
            answer.phase = 4;
        }

        // The current round counts as left until all rounds are over. With 3 rounds, curRound 1
        // leaves 2; after the end, 3 - 2 - 1 leaves 0.
        answer.leftRounds = m_rounds.Count - answer.curRound;
        if (answer.roundsCompleted)
        {
            answer.leftRounds -= 1;
        }
        answer.eventEndTime = m_eventEndTime;

        return answer;
    }

}
