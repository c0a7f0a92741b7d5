/*
 * Fades a dialog mask's alpha between 0 and 0.5 over 0.5 seconds with its TweenAlpha component.
 * Show plays the fade forward and Hide plays it backward, both through MaskTweenAlpha, and the
 * object stays active only after a full fade-in.
 */
using UnityEngine;

/// <summary>
/// 对话框遮罩
/// </summary>
public class DialogsManagerMask : MonoBehaviour
{
    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        MaskTweenAlpha(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        MaskTweenAlpha(false);
    }

    /// <summary>
    /// 缓动
    /// </summary>
    private void MaskTweenAlpha(bool fadein)
    {
        // The object is activated even when hiding, so the reverse tween can run.
        gameObject.SetActive(true);

        TweenAlpha tweenAlpha = GetComponent<TweenAlpha>();
        tweenAlpha.duration = 0.5f;
        tweenAlpha.from = 0.0f;
        tweenAlpha.to = 0.5f;
        tweenAlpha.onFinished = OnMaskTweenAlphaFinished;
        tweenAlpha.Play(fadein);
    }

    private void OnMaskTweenAlphaFinished(UITweener tweener)
    {
        // tweenFactor is 1 after a forward play and 0 after a reverse one, so the mask deactivates
        // only once the fade-out has finished.
        gameObject.SetActive(tweener.tweenFactor == 1.0f);
    }
}
