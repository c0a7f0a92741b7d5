/*
 * Turns single-touch input from MainTouchWrap into drag callbacks, and Update must be called every
 * frame for this to work. A touch must move more than 10 units from where it began before a drag
 * starts. After that, each Moved phase reports the origin, previous and current positions, and
 * Ended reports the origin and final position. A second touch drops tracking and ends any drag in
 * progress.
 */
using System;
using UnityEngine;

public class DragListener
{
    const float MAX_CLICK_LEN = 10f;

    System.Action<Vector2> _dragBeginHandler;
    System.Action<Vector2, Vector2, Vector2> _dragToHandler;
    System.Action<Vector2, Vector2> _dragEndHandler;

    /// <summary>
    /// 0 idle 1 prepare 2 begin
    /// </summary>
    int _movestate;
    Vector2 _originTouchPos;
    Vector2 _lastTouchPos;
    MainTouchWrap _touchWrap;

    public DragListener(System.Action<Vector2> dragBegin, System.Action<Vector2, Vector2, Vector2> dragTo, System.Action<Vector2,Vector2> dragEnd)
    {
        _dragBeginHandler = dragBegin;
        _dragToHandler = dragTo;
        _dragEndHandler = dragEnd;
        _touchWrap = new MainTouchWrap();

    }

    /// <summary>
    /// Returns to idle without firing the end callback, so a drag in progress is dropped silently.
    /// </summary>
    public void Dispose()
    {
        _movestate = 0;
    }

    public void Update()
    {
        _touchWrap.Update();

        if (_touchWrap.touchCount == 1)
        {
            if (_touchWrap.phase == TouchPhase.Began)
            {
                _movestate = 1;
                _originTouchPos =_touchWrap.position;
            }
            else
            {
                if (_movestate == 1)
                {
                    // Once past the click threshold, the origin resets to the current position, so
                    // drag offsets are measured from where the drag was recognised, not where the
                    // finger landed.
                    if ((_touchWrap.position - _originTouchPos).magnitude > MAX_CLICK_LEN)
                    {
                        _movestate = 2;
                        _originTouchPos =_touchWrap.position;
                        _lastTouchPos = _originTouchPos;
                        _dragBeginHandler(_originTouchPos);
                    }
                }
                if (_movestate == 2 && _touchWrap.phase == TouchPhase.Moved)
                {
                   
                    _dragToHandler(_originTouchPos,_lastTouchPos,_touchWrap.position);
                    _lastTouchPos =_touchWrap.position;
                }
                if (_movestate == 2 && _touchWrap.phase == TouchPhase.Ended)
                {
                    _dragEndHandler(_originTouchPos, _touchWrap.position);
                    _movestate = 0;
                }
            }
        }
        else if (_touchWrap.touchCount > 1)
        {
            // Ends a drag in progress when two or more touches appear.
            if (_movestate == 2)
                _dragEndHandler(_originTouchPos, _touchWrap.position);
            _movestate = 0;
        }
    }
}
