/*
 * Raises Tick every interval seconds, using Unity's InvokeRepeating on a component attached to a
 * new GameObject.
 */
using System;
using UnityEngine;

public class MonoTimer : MonoBehaviour
{
    public static MonoTimer Create(float interval = 0, string goName = "MonoTimer")
    {
        var timerObj = new GameObject(goName);
        var timer = timerObj.AddComponent<MonoTimer>();
        // An interval of zero or less gives a timer that is stopped.
        if (interval > 0) timer.Play(interval);
        return timer;
    }

    public event EventHandler Tick;

    public void Play(float interval)
    {
        // A running repetition is cancelled first, so a second Play does not stack a second
        // schedule.
        if (IsInvoking("OnTick")) Stop();
        this.InvokeRepeating("OnTick", interval, interval);
    }

    void OnTick()
    {
        if (Tick != null)
            Tick(this, System.EventArgs.Empty);
    }

    public void Stop()
    {
        this.CancelInvoke("OnTick");
    }
}
