/*
 * Makes a report table foldable by clipping it in a UIPanel and tweening the clip height between
 * the full content height and foldHeight. The panel is created on first access, alpha-clipped, 640
 * wide and centered at x 320. ClipHeight writes both the clip window and the layout height, and
 * TweenClip drives it frame by frame during a fold.
 */
using UnityEngine;

public class ReportClipTable : ReportTable
{
    bool _fold = false;
    public float foldHeight = 50.0f;

    /// <summary>
    /// Adds and sets up the panel on the first read; later reads find and return that same
    /// component.
    /// </summary>
    public UIPanel panel
    {
        get
        {
            var p = gameObject.GetComponent<UIPanel>();
            if (p == null)
            {

                p = gameObject.AddComponent<UIPanel>();

                p.NestScrollView = true;
                p.clipping = UIDrawCall.Clipping.AlphaClip;
                p.clipRange = new Vector4(320f, 0, 640f, 0);
                NGUITools.MarkParentAsChanged(gameObject);
            }
            return p;
        }
    }

    /// <summary>
    /// When folded this returns the clip's current height, and when open the full content height.
    /// The setter keeps the clip's top at y 0, e.g. 300 gives center -150 and height 300.
    /// </summary>
    public float ClipHeight
    {
        get
        {
            if(fold)
            {
                return panel.clipRange.w;
            }
            return TotalHeight();
        }

        set
        {
            var p = panel.clipRange;
            p.y = -value / 2f;
            p.w = value;

            panel.clipRange = p;

            Layout.height = value;

            MarkLayoutChanged();
        }
    }

    public bool fold
    {
        get
        {
            return _fold;
        }
    }

    /// <summary>
    /// A table no taller than foldHeight, 50 by default, cannot fold.
    /// </summary>
    public bool foldable
    {
        get
        {
            return TotalHeight() > foldHeight;
        }
    }

    /// <summary>
    /// _fold changes before the tween starts, so fold already reports the target state during the
    /// animation. The callback runs after the tween, or at once when no change is made.
    /// </summary>
    public void SetFold(bool isfold, System.Action callback)
    {
        if(fold != isfold && foldable)
        {
            _fold = isfold;

            float src = foldHeight;
            float dst = TotalHeight();
            if(_fold)
            {
                src = dst;
                dst = foldHeight;
            }

            var twn = TweenClip.Begin(this, src, dst);
            twn.onFinished = (UITweener itween) =>
            {
                callback();
            };
        }
        else
        {
            callback();
        }
    }
}

/// <summary>
/// Moves a ReportClipTable's clip height from from to to over the tween.
/// </summary>
public class TweenClip : UITweener
{
    public ReportClipTable table;

    public float from = 600; 
    public float to = 100;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        table.ClipHeight = Mathf.Lerp(from, to, factor);
    }

	/// <summary>
	/// Starts a 0.1-second play-once tween on the table and runs one update right away.
	/// </summary>
	static public TweenClip Begin(ReportClipTable table, float src, float dst)
	{
		TweenClip comp = UITweener.Begin<TweenClip>(table.gameObject, .1f);
		comp.table = table;
		comp.from = src;
		comp.to = dst;
		comp.style = Style.Once;
		comp.Update();
		return comp;
	}
}
