/*
 * Plays a pooled skill banner: a background fades in, the skill icon and name appear and settle,
 * the view holds, then everything fades while the icon shrinks and flies to a given point. Each
 * step starts the next from a tween's completion callback. Stop hides the object and calls the
 * stop handler before the optional completion handler.
 */
using System;
using UnityEngine;

public class SkillDisplay : GameObjectPool.PoolObj
{
    private Vector2 _oPoint;
    [AutoBind]
    public UISprite sprBg;
    [AutoBind]
    public LoadTexture texSkill;
    [AutoBind]
    public UILabel lblSkill;
    private Vector2 _sprSkillOrgPos;
    private Vector2 _lblSkillOrgPos;
    private Vector2 _disappearPos;
    private Vector2 _sprBgOrgPos;
    public Vector2 pos2 = new Vector2(320f, -500f);
    public Vector2 pos3 = new Vector2(320f, -400f);
    public Vector2 pos4 = new Vector2(320f, -420f);
    public Vector2 size0 = new Vector2(64f, 64f);
    public Vector2 size1 = new Vector2(96f, 96f);
    public Vector2 size2 = new Vector2(88f, 88f);
    public Vector2 size3 = new Vector2(100f, 100f);
    public Vector2 size4 = new Vector2(1f, 1f);
    public float time0 = 1f;
    public float time1 = 1f;
    public float time2 = 1f;
    public float time3 = 1f;
    public float time4 = 1f;
    public float time5 = 1f;
    public ItweenUtil itweenUtil;
    private DragonArenaPvpDialog.EffectStopHandler _stopHandler;
    private Action _completeHandler;

    /// <summary>
    /// Records the layout positions once, so Play can put each piece back in place when a pooled
    /// banner is reused.
    /// </summary>
    private void Awake()
    {
        this._sprSkillOrgPos = new Vector2(this.texSkill.transform.localPosition.x, this.texSkill.transform.localPosition.y);
        this._lblSkillOrgPos = new Vector2(this.lblSkill.transform.localPosition.x, this.lblSkill.transform.localPosition.y);
        this._sprBgOrgPos = new Vector2(this.sprBg.transform.localPosition.x, this.sprBg.transform.localPosition.y);
    }

    public void Play(string skillName, string skillIcon, Vector2 screenPos, DragonArenaPvpDialog.EffectStopHandler stopHandler, Action completeHandler = null)
    {
        this.lblSkill.text = skillName;
        this.texSkill.spriteName = skillIcon;
        this._disappearPos = screenPos;
        this._completeHandler = completeHandler;
        this._stopHandler = stopHandler;
        // Resets the alpha, positions and scale left by the previous run, since the same object is
        // played again from the pool.
        this.sprBg.alpha = 1f;
        this.itweenUtil.SetPos(this.sprBg, this._sprBgOrgPos);
        this.itweenUtil.SetPos(this.texSkill, this._sprSkillOrgPos);
        this.itweenUtil.SetScale(this.texSkill, this.size0);
        this.texSkill.alpha = 0f;
        this.itweenUtil.SetPos(this.lblSkill, this._lblSkillOrgPos);
        this.lblSkill.alpha = 0f;
        this.gameObject.SetActive(true);
        this.Step0();
    }

    private void Step0()
    {
        this.itweenUtil.TransformAlpha(this.sprBg, 0f, 1f, this.time0, new Action(this.Step1));
    }

    private void Step1()
    {
        this.itweenUtil.TransformSize(this.texSkill, this.size0, this.size1, this.time1, null);
        this.itweenUtil.TransformAlpha(this.texSkill, 0f, 1f, this.time1, null);
        this.itweenUtil.TransformPos(this.lblSkill, this.pos2, this.pos3, this.time1, null);
        // Four tweens share time1, but only the last carries the callback, so Step2 waits on the
        // label fade. The label moves between the fixed points pos2 and pos3, not from the
        // position Play restored.
        this.itweenUtil.TransformAlpha(this.lblSkill, 0f, 1f, this.time1, new Action(this.Step2));
    }

    private void Step2()
    {
        this.itweenUtil.TransformPos(this.lblSkill, this.pos3, this.pos4, this.time2, null);
        this.itweenUtil.TransformSize(this.texSkill, this.size1, this.size2, this.time2, new Action(this.Step3));
    }

    private void Step3()
    {
        // Invoke finds Step4 by name, so renaming it stalls the banner before its fade-out and
        // Stop never runs.
        this.Invoke("Step4", this.time3);
    }

    private void Step4()
    {
        this.itweenUtil.TransformSize(this.texSkill, this.size2, this.size3, this.time4, null);
        this.itweenUtil.TransformAlpha(this.lblSkill, 1f, 0f, this.time4, null);
        this.itweenUtil.TransformAlpha(this.sprBg, 1f, 0f, this.time4, new Action(this.Step5));
    }

    private void Step5()
    {
        this.itweenUtil.TransformSize(this.texSkill, this.size3, this.size4, this.time5, null);
        // The icon flies from its recorded original position, which no earlier step changes, to
        // the screenPos given to Play. With all six times at their default of 1, the banner runs
        // six seconds.
        this.itweenUtil.TransformPos(this.texSkill, this._sprSkillOrgPos, this._disappearPos, this.time5, new Action(this.Stop));
    }

    private void Stop()
    {
        this.gameObject.SetActive(false);
        // The stop handler runs first, so when it returns the object to its pool, the completion
        // handler runs after the release.
        if (this._stopHandler != null)
            this._stopHandler(this.gameObject);
        if (this._completeHandler == null)
            return;
        this._completeHandler();
    }

    public override void Fini()
    {
        this.itweenUtil.Stop();
    }
}
