/*
 * Groups all tweeners under this object and reports once, through onFinished, when as many finish
 * callbacks have arrived as there are tweeners.
 */
using UnityEngine;

public class TweenGroup : MonoBehaviour
{
    public delegate void OnFinished(TweenGroup tweenGroup);

    private UITweener[] tweens;
    public int finishCount = 0;
    public OnFinished onFinished;
	// Use this for initialization
	void Awake () 
    {
        tweens = transform.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tweens.Length; i++)
        {
            // This overwrites any finish callback a child tweener already had.
            tweens[i].onFinished = TweenFinish;
        }
	}

    public void Play(bool forward)
    {
        finishCount = 0;
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].Play(forward);
        }
    }

    void TweenFinish(UITweener tween)
    {
        finishCount++;
        // With no tweeners, TweenFinish is never called, so onFinished never fires.
        if (finishCount >= tweens.Length && onFinished != null)
        {
            onFinished(this);
        }
    }
}
