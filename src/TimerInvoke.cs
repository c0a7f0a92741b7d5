/*
 * Runs TimerEvents once per frame against ApplicationVO.CurrentServerTime in seconds, as a single
 * object kept across scene loads. AddTimer stamps each event with the current time. Update fires
 * handlers that are due, catching up on every missed interval, and marks finite timers that
 * reached their count. A second pass then removes the marked timers. DeleteTimer removes every
 * timer that shares the given id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
// 定时处理类
public class TimerInvoke : MonoBehaviour
{
    private static TimerInvoke _instance;
    // 事件列表
    private List<TimerEvent> timer_events = new List<TimerEvent>();

    private void Awake()
    {
        // A second instance destroys its own GameObject and leaves the first in place.
        if (_instance != null && _instance != this)
        {
            Destroy(base.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
    }

    void Update()
    {
        int temp;
        // The list is copied once at the start. A timer added by a handler during this loop waits
        // until the next frame.
        List<TimerEvent> snapshot = new List<TimerEvent>(this.timer_events);
        for (int i = 0, tl = snapshot.Count; i < tl; i++)
        {
            TimerEvent e = snapshot[i];
            // Skips a timer that a handler earlier in this frame removed with DeleteTimer.
            if (!timer_events.Contains(e)) continue;
            int x = ApplicationVO.CurrentServerTime - e.register_time;
            if (!e.active)
            {
                // The delay must be strictly exceeded, and the first firing sets looped to 1.
                e.active = (x > e.delay_time);
                if (e.active)
                {
                    e.looped = 1;
                    e.handler();
                }
            }
            if (e.active)
            {
                // n is the number of firings due by now. For example, a timer registered at 100
                // with delay 2 and interval 3 gives n = 1 + 6 / 3 = 3 at 108, so with looped at 1
                // the handler runs twice this frame.
                int n = 1 + (ApplicationVO.CurrentServerTime - e.register_time - e.delay_time) / e.interval_time;
                temp = 0;
                if (e.loop == 0)
                {
                    temp = n - e.looped;
                }
                else if (n > e.loop)
                {
                    // A finite timer is capped at loop firings even when more intervals have
                    // passed.
                    temp = e.loop - e.looped;
                }
                else
                {
                    temp = n - e.looped;
                }
                if (temp > 0)
                {
                    e.looped += temp;
                    for (int j = 0; j < temp; j++)
                    {
                        e.handler();
                    }
                }
                // Timers with loop 0 are never marked here and leave only through DeleteTimer.
                if (e.loop != 0 && e.looped == e.loop)
                {
                    e.removal = true;
                }
            }
        }
        int k = 0;
        while (k < timer_events.Count)
        {
            TimerEvent e = timer_events[k];
            if (e.removal)
            {
                timer_events.Remove(e);
            }
            else
            {
                k++;
            }
        }
    }

    public void AddTimer(TimerEvent e)
    {
        e.register_time = ApplicationVO.CurrentServerTime;
        timer_events.Add(e);
    }

    public void DeleteTimer(TimerEvent e)
    {
        // Timers that keep the default id of -1 cannot be removed this way.
        if (e.id == -1) return;
        int i = 0;
        while (i < this.timer_events.Count)
        {
            TimerEvent temp = this.timer_events[i];
            if (temp.id == e.id)
            {
                this.timer_events.Remove(temp);
            }
            else
            {
                i++;
            }
        }
    }

    static public TimerInvoke Instance
    {
        get
        {
            // Falls back to finding an object in the scene and throws when there is none.
            if (_instance == null)
                _instance = (TimerInvoke)FindObjectOfType(typeof(TimerInvoke));
            if (_instance == null)
                throw new Exception("Could not locate an TimerInvoke object.");
            return _instance;
        }
    }
}
