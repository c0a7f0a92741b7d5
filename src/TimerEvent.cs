/*
 * Holds one timed callback plus the counters that TimerInvoke updates: its start time, how many
 * times it has fired, whether the delay has passed, and whether it is finished and due for
 * removal.
 */
using System;
// 事件基本类
public class TimerEvent
{
    public delegate void EventHandler();
    public EventHandler handler;  // 处理事件函数
    public int register_time = 0; // (秒)注册时间
    public int looped = 0;        // 已循环次数
    public bool active = false;   // 活跃状态
    public bool removal = false;  // 是否允许被移除
    public int interval_time = 1;      // (秒)激发间隔时间
    public int delay_time = 0;    // (秒)延迟激发时间
    public int loop = 1;          // 循环次数, 0 为无限
    public int id = -1;           // 身份识别

    // interval_time 值至少为 1
    public TimerEvent(EventHandler handler, int interval_time, int delay_time = 0, int loop = 1, int id = -1)
    {

        // The clamp keeps TimerInvoke's division by interval_time from dividing by zero.
        if (interval_time <= 0)
        {
            interval_time = 1;
        }

        this.handler = handler;
        this.interval_time = interval_time;
        this.delay_time = delay_time;
        this.loop = loop;
        this.id = id;
    }
}
