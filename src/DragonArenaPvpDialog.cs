/*
 * Plays pooled arena hit effects: a dialog owns three object pools (damage numbers, dragon status
 * panels, skill banners) and hands their items out and takes them back. A DamageNumber copies its
 * tuning from a template child, then runs a chain of tweens where each step's completion callback
 * starts the next. The chain ends in Stop, which hides the object and calls the handler it was
 * given; in OnPlay that handler is the dialog's release method for the pool. Pools are built in
 * Awake, rebuilt on Open and wiped on Close.
 */
using System;
using UnityEngine;

public class DamageNumber : GameObjectPool.PoolObj
{
    /// <summary>
    /// Copy overwrites these tuning values, the color and the distances on every Play, so at run
    /// time the template's values count, not this instance's.
    /// </summary>
    public float time0 = 1f;
    public float time1 = 1f;
    public float time2 = 1f;
    public float time3 = 1f;
    public Vector2 size0 = new Vector2(33, 33);
    public Vector2 size1 = new Vector2(55, 55);
    public Vector2 size2 = new Vector2(44, 44);
    public float distance0 = 500f;
    public float distance2 = 30f;
    [AutoBind]
    public UILabel lblDamage;
    public Color color;
    public ItweenUtil itweenUtil;
    private DragonArenaPvpDialog.EffectStopHandler _stopHandler;

    /// <summary>
    /// A value of 0 still runs the whole tween chain on a hidden object, so the stop handler is
    /// still called at the end and the item goes back to its pool.
    /// </summary>
    public void Play(int value, Vector2 screenPos, DamageNumber temp, DragonArenaPvpDialog.EffectStopHandler stopHandler)
    {
        this.lblDamage.text = value.ToString();
        this._stopHandler = stopHandler;
        // Copy must come before the color line below, since Copy is what loads this.color from the
        // template.
        this.Copy(temp);
        this.lblDamage.color = this.color;
        // The same random offset is added to x and y, so the label shifts diagonally; e.g.
        // screenPos (100, 200) with an offset of 20 starts at (120, 220).
        float num = UnityEngine.Random.Range(0f, 50f);
        this.lblDamage.transform.localPosition = new Vector3(screenPos.x + num, screenPos.y + num, 0f);
        base.gameObject.SetActive(true);
        if (value == 0)
            base.gameObject.SetActive(false);
        this.Step0();
    }

    private void Copy(DamageNumber temp)
    {
        this.color = temp.color;
        this.time0 = temp.time0;
        this.time1 = temp.time1;
        this.time2 = temp.time2;
        this.time3 = temp.time3;
        this.size0 = temp.size0;
        this.size1 = temp.size1;
        this.size2 = temp.size2;
        this.distance0 = temp.distance0;
        this.distance2 = temp.distance2;
    }

    private void Step0()
    {
        // The fade in, the growth from size0 to size1 and the rise by distance0 all run over
        // time0. Only the move carries the callback, so Step1 starts when the rise ends; with a
        // start y of 220 and distance0 of 500 the label ends at y 720.
        this.itweenUtil.TransformAlpha(this.lblDamage, 0f, 1f, this.time0, null);
        this.itweenUtil.TransformSize(this.lblDamage, this.size0, this.size1, this.time0, null);
        Vector3 localPosition = this.lblDamage.transform.localPosition;
        Vector3 to = localPosition;
        to.y += this.distance0;
        this.itweenUtil.TransformPos(this.lblDamage, localPosition, to, this.time0, new Action(this.Step1));
    }

    private void Step1()
    {
        this.itweenUtil.TransformSize(this.lblDamage, this.size1, this.size2, this.time1, new Action(this.Step2));
    }

    private void Step2()
    {
        // Invoke looks the method up by name, so renaming Step3 breaks the chain and Stop is never
        // reached.
        this.Invoke("Step3", this.time2);
    }

    private void Step3()
    {
        // Reads the current position, which Step0 left at its raised height, and drifts up a
        // further distance2 while fading out over time3.
        this.itweenUtil.TransformAlpha(this.lblDamage, 1f, 0f, this.time3, null);
        Vector3 localPosition = this.lblDamage.transform.localPosition;
        Vector3 to = localPosition;
        to.y += this.distance2;
        this.itweenUtil.TransformPos(this.lblDamage, localPosition, to, this.time3, new Action(this.Stop));
    }

    private void Stop()
    {
        // Hides before calling the handler, so the object is already inactive when it is handed
        // back to the pool.
        base.gameObject.SetActive(false);
        if (this._stopHandler != null)
            this._stopHandler(base.gameObject);
    }

    public override void Fini()
    {
        this.itweenUtil.Stop();
    }
}

public class DragonArenaPvpDialog : DialogContent, IUIPage
{
    /// <summary>
    /// Callback for a finished effect; the argument is the effect's GameObject, which the release
    /// methods below hand back to its pool.
    /// </summary>
    public delegate void EffectStopHandler(GameObject effect);

    [AutoBind]
    public GameObject buttons;
    [AutoBind]
    public UILabel lblSkip;
    public GameObject damageNumberTemplate;
    public GameObject dragonStatusTemplate;
    public GameObject skillDisplayTemplate;
    [AutoBind]
    public GameObject damageNumberTemplates;
    [AutoBind]
    public GameObject damageNumberPool;
    [AutoBind]
    public GameObject dragonStatusPool;
    [AutoBind]
    public GameObject skillDisplayPool;
    /// <summary>
    /// Built by InitPools from the serialized parent objects and templates above; null until Awake
    /// has run.
    /// </summary>
    private GameObjectPool _damageNumberPool;
    private GameObjectPool _dragonStatusPool;
    private GameObjectPool _skillDisplayPool;
    private UITexture _texMask;
    public int damageNumberPoolSize = 5;
    public int dragonStatusSize = 6;
    public int skillDisplaySize = 1;
    public Action skipHandler;
    public float displayX;
    public float displayY;
    public int playType;

    public override void Open()
    {
        base.Open();
        // Wipes first so the pools made in Awake, or on an earlier Open, are cleared before new
        // ones replace them.
        this.WipePools();
        this.InitPools();
    }

    public override void Close()
    {
        base.Close();
        this.WipePools();
        if (this._texMask != null)
            this._texMask.alpha = 255f;
    }

    public SkillDisplay GetNextSkillDisplay()
    {
        // Each Get must be paired with the matching Release below, either directly or through the
        // stop handler passed to the item's Play.
        return this._skillDisplayPool.GetObj().GetComponent<SkillDisplay>();
    }

    public void ReleaseSkillDisplay(GameObject sd)
    {
        this._skillDisplayPool.ReleaseObj(sd);
    }

    public DragonStatus GetNextDragonStatus()
    {
        return this._dragonStatusPool.GetObj().GetComponent<DragonStatus>();
    }

    public void ReleaseDragonStatus(GameObject ds)
    {
        this._dragonStatusPool.ReleaseObj(ds);
    }

    public DamageNumber GetNextDamageNumber()
    {
        return this._damageNumberPool.GetObj().GetComponent<DamageNumber>();
    }

    public void ReleaseDamageNumber(GameObject dn)
    {
        this._damageNumberPool.ReleaseObj(dn);
    }

    private void InitPools()
    {
        // The size fields above set each pool's count; the two trailing arguments are the same for
        // all three pools.
        this._damageNumberPool = new GameObjectPool(this.damageNumberPool, this.damageNumberTemplate, this.damageNumberPoolSize, 5, true);
        this._dragonStatusPool = new GameObjectPool(this.dragonStatusPool, this.dragonStatusTemplate, this.dragonStatusSize, 5, true);
        this._skillDisplayPool = new GameObjectPool(this.skillDisplayPool, this.skillDisplayTemplate, this.skillDisplaySize, 5, true);
    }

    private void WipePools()
    {
        // The null checks cover the first call in Awake, when no pool has been built yet.
        if (this._damageNumberPool != null)
            this._damageNumberPool.WipePool();
        if (this._dragonStatusPool != null)
            this._dragonStatusPool.WipePool();
        if (this._skillDisplayPool == null)
            return;
        this._skillDisplayPool.WipePool();
    }

    /// <summary>
    /// Maps screen pixels onto a 640-wide layout, keeping the aspect ratio; e.g. on a 1280 screen
    /// (100, 50) becomes (50, 25). Both axes use the same scale, so x of 0 is handled too.
    /// </summary>
    private Vector2 ScreenToLogicPos(Vector2 screenPos)
    {
        Vector2 vector2 = new Vector2();
        vector2.x = 640f / (float)Screen.width * screenPos.x;
        vector2.y = 640f / (float)Screen.width * screenPos.y;
        return vector2;
    }

    /// <summary>
    /// Templates are children of damageNumberTemplates named "temp" plus the type number; e.g. type
    /// 3 looks for "temp3".
    /// </summary>
    public DamageNumber GetDamageNumberTemplate(int type)
    {
        // FindChild returns null for a missing child, so that case returns null before
        // .gameObject is read.
        Transform child = this.damageNumberTemplates.transform.FindChild("temp" + type);
        if (child == null)
            return null;
        GameObject gameObject = child.gameObject;
        if (gameObject == null)
            return null;
        else
            return gameObject.GetComponent<DamageNumber>();
    }

    /// <summary>
    /// Shifts y down by the logical screen height in UIRoot manualWidth units: with manualWidth 640
    /// and a 1280x720 screen the height is 360, so y 25 becomes -335 and x is kept.
    /// </summary>
    private Vector2 AbsPosToRelativePos(Vector2 absPos)
    {
        UIRoot componentInParents = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // This matches ScreenToLogicPos's scale only when manualWidth is 640, since that method
        // hard-codes 640.
        float num = (float)componentInParents.manualWidth / (float)Screen.width * (float)Screen.height;
        float y = -num + absPos.y;
        return new Vector2(absPos.x, y);
    }

    /// <summary>
    /// Order matters: pixels are scaled first, so the shift is applied in logical units; e.g. (100,
    /// 50) on a 1280x720 screen with manualWidth 640 gives (50, 25), then (50, -335).
    /// </summary>
    public Vector2 ConvertHudPos(Vector2 screenPos)
    {
        screenPos = this.ScreenToLogicPos(screenPos);
        screenPos = this.AbsPosToRelativePos(screenPos);
        return screenPos;
    }

    private void OnPlay()
    {
        // playType picks what to preview: below 10000 it is a damage-number template index,
        // exactly 10000 plays a skill banner, and anything above does nothing.
        if (this.playType < 10000)
        {
            DamageNumber damageNumbers = this.GetDamageNumberTemplate(this.playType);
            if (damageNumbers == null)
                return;
            DamageNumber damageNumber = GetNextDamageNumber();
            // displayX and displayY are passed as they are, without ConvertHudPos, and the shown
            // value is fixed; ReleaseDamageNumber returns the item to its pool when the chain
            // ends.
            damageNumber.Play(8787, new Vector2(this.displayX, this.displayY), damageNumbers, this.ReleaseDamageNumber);
        }
        else
        {
            if (this.playType != 10000)
                return;
            SkillDisplay skillDisplay = this.GetNextSkillDisplay();
            // ReleaseSkillDisplay is the stop handler, so the banner goes back to its pool once
            // its last tween ends; no completion handler is given.
            skillDisplay.Play("skill name", "skl_attack_0", new Vector2(this.displayX, this.displayY), new DragonArenaPvpDialog.EffectStopHandler(this.ReleaseSkillDisplay), null);
        }
    }

    private void OnSkip()
    {
        if (this.skipHandler == null)
            return;
        this.skipHandler();
    }

    public override void Awake()
    {
        // Localizes the skip label, then builds the pools for the first time; Open wipes and
        // rebuilds them again.
        this.lblSkip.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.skip");
        this.WipePools();
        this.InitPools();
    }

    public void ShowButtons(bool show)
    {
        this.buttons.gameObject.SetActive(show);
    }
}
