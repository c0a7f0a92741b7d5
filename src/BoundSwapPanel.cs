/*
 * Slides page content vertically with TweenPosition when pages switch: the outgoing page plays its
 * tween backward while the incoming page plays forward after a 0.2 second delay. Tween targets
 * come from each content's widget bounds height plus tweenFrom and tweenToOffset, and are set only
 * when the tween component is first added. The incoming tween's finish message calls
 * RaiseOpeningCompleteEvent, which raises OpeningComplete. CloseAll plays the current content
 * backward and stores a callback that RaiseClosingCompleteEvent runs once. While lockPage is set,
 * OpenPageAt does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// 绑定销毁的切页面板
/// </summary>
public class BoundSwapPanel : SwapPanel
{
    private GameObject previousContent;

    /// <summary>
    /// 锁定页面
    /// </summary>
    public bool lockPage;

    public event EventHandler OpeningComplete;

    public override void OpenPageAt(int index, object data = null)
    {
        if (lockPage)
        {
            return;
        }

        // Saved before the base call because currentContent is then read as the newly opened page.
        previousContent = currentContent;

        base.OpenPageAt(index, data);

        float h;

        if (previousContent != null)
        {
            h = NGUIMath.CalculateRelativeWidgetBounds(previousContent.transform).size.y;
            Debug.Log("pageHegith:==>" + h);

            var p = previousContent.GetComponent<TweenPosition>();
            if (p == null)
            {
                p = previousContent.AddComponent<TweenPosition>();
                // Example: content height 300 with tweenToOffset 50 and tweenFrom -150 gives to
                // y=250 and from y=-150. A reused tween keeps these first values even if the
                // height changes later.
                p.to = new Vector3(0, h - tweenToOffset, 0);
                p.from = new Vector3(0, tweenFrom, 0);
            }

            p.delay = 0;
            p.duration = 0.2f;
            // Cleared so that the outgoing page's finished tween does not send the opening
            // message.
            p.callWhenFinished = null;
            p.Play(false);
        }

        h = NGUIMath.CalculateRelativeWidgetBounds(currentContent.transform).size.y;

        var t = currentContent.GetComponent<TweenPosition>();
        if (t == null)
        {
            t = currentContent.AddComponent<TweenPosition>();
            t.to = new Vector3(0, h - tweenToOffset, 0);
            t.from = new Vector3(0, tweenFrom, 0);
            // Points the finish message at this panel's object so that RaiseOpeningCompleteEvent
            // is found. This is set only when the component is created here.
            t.eventReceiver = gameObject;
        }

        // The 0.2 second delay matches the outgoing tween's duration, so the new page starts
        // moving once the old one has finished.
        t.delay = (previousContent != null ? 0.2f : 0);
        t.duration = 0.2f;
        t.callWhenFinished = "RaiseOpeningCompleteEvent";

        t.Play(true);
    }

    public void CloseAll(Action callBack = null)
    {
        if (currentContent == null)
        {
            return;
        }

        //cache
        this.callBack = callBack;

        // The callback is stored in a field and cleared after one call in
        // RaiseClosingCompleteEvent, so a later CloseAll replaces any callback that has not yet
        // run.
        float h = NGUIMath.CalculateRelativeWidgetBounds(currentContent.transform).size.y;

        var t = currentContent.GetComponent<TweenPosition>();
        if (t == null)
        {
            t = currentContent.AddComponent<TweenPosition>();
            t.to = new Vector3(0, h - tweenToOffset, 0);
            t.from = new Vector3(0, tweenFrom, 0);
        }

        t.delay = 0;
        t.duration = 0.2f;
        t.callWhenFinished = "RaiseClosingCompleteEvent";
        t.Play(false);

        // State is cleared at once while the tween is still playing; -1 marks that no page is
        // open.
        currentContent = null;
        currentPageIndex = -1;
    }

    protected void RaiseClosingCompleteEvent()
    {
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }
    }

    protected void RaiseOpeningCompleteEvent()
    {
        if (OpeningComplete != null)
        {
            OpeningComplete(this, EventArgs.Empty);
        }
    }

    public float tweenFrom = -150.0f;

    public float tweenToOffset = 50.0f;

    /// <summary>
    /// 关闭回调
    /// </summary>
    private System.Action callBack;
}
