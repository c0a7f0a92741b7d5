/*
 * Shows one dragon's name, health bar, skill points and buff icons as a pooled panel. Awake
 * records the full bar width, SetData fills everything at once, and SetHp and SetMp later animate
 * changes through ItweenUtil. Buff icons are cloned from a template and laid out left to right,
 * and removing one slides the later ones left to close the gap.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonStatus : GameObjectPool.PoolObj
{
    /// <summary>
    /// Health is kept as a fraction of _maxHp in _hp, starting at 1 so the bar reads full before
    /// any data arrives.
    /// </summary>
    private float _maxHp = 1f;
    private float _hp = 1f;
    [AutoBind]
    public UILabel lblDragonName;
    [AutoBind]
    public UISprite sprLife;
    [AutoBind]
    public LoadTexture texDragonSkill;
    [AutoBind]
    public GameObject bufs;
    [AutoBind]
    public GameObject bufTemplate;
    public UISprite[] sprSkill;
    /// <summary>
    /// Bar width at full health, read once from the sprite's x scale in Awake; each bar width is
    /// this value times the health fraction.
    /// </summary>
    private float _fullLifeLen;
    private int _mp;
    public ItweenUtil itweenUtil;
    public float time0 = 0.4f;
    public float bufInterval = 2f;
    private List<GameObject> _bufs = new List<GameObject>();

    private void Awake()
    {
        this._fullLifeLen = this.sprLife.transform.localScale.x;
    }

    public void SetData(string name, float maxHp, float hp, int mp, Vector2 screenPos, string skillIcon)
    {
        this.texDragonSkill.gameObject.SetActive(true);
        this.texDragonSkill.spriteName = skillIcon;
        this.transform.localPosition = new Vector3(screenPos.x, screenPos.y, 0f);
        this.lblDragonName.text = name;
        this._maxHp = maxHp;
        // With maxHp 0 the bar and the stored fraction are left as they were, which avoids a
        // division by zero.
        if (maxHp != 0f)
        {
            // E.g. hp 50 of maxHp 200 stores 0.25, and a full width of 100 gives a bar 25 wide.
            this._hp = hp / maxHp;
            Vector3 localScale = this.sprLife.transform.localScale;
            localScale.x = this._fullLifeLen * this._hp;
            this.sprLife.transform.localScale = localScale;
        }
        this._mp = mp;
        for (int i = 0; i < this.sprSkill.Length; ++i)
        {
            // Slots below index mp-1 are shown: mp 3 lights slots 0 and 1 and hides the rest,
            // while mp 0 or 1 hides all of them.
            if (i >= this._mp - 1)
                this.sprSkill[i].alpha = 0f;
            else
                this.sprSkill[i].alpha = 1f;
        }
    }

    public void SetPos(Vector2 screenPos)
    {
        this.transform.localPosition = new Vector3(screenPos.x, screenPos.y, 0f);
    }

    public void SetHp(float hp)
    {
        float num = 0.0f;
        if (this._maxHp != 0f)
            num = hp / this._maxHp;
        // An unchanged fraction skips the tween; otherwise the bar animates from the old width to
        // the new one over time0, and the new fraction is stored first so a later call compares
        // against it.
        if (this._hp == num)
            return;
        Vector2 vector2_1 = new Vector2(this._fullLifeLen * this._hp, this.sprLife.transform.localScale.y);
        Vector2 vector2_2 = new Vector2(this._fullLifeLen * num, this.sprLife.transform.localScale.y);
        this._hp = num;
        this.itweenUtil.TransformSize(this.sprLife, vector2_1, vector2_2, this.time0, null);
    }

    public void SetMp(int mp)
    {
        // The first mp-1 slots appear at once and slot mp-1 fades in over time0; e.g. mp 3 shows
        // slots 0 and 1 and fades in slot 2. Indices beyond the array are skipped.
        for (int index = 0; index < mp - 1; ++index)
        {
            if (index < this.sprSkill.Length)
                this.sprSkill[index].alpha = 1f;
        }
        if (mp == 0)
        {
            for (int index = 0; index < this.sprSkill.Length; ++index)
                this.sprSkill[index].alpha = 0f;
        }
        else if (mp - 1 >= this.sprSkill.Length)
            return;
        else
            this.itweenUtil.TransformAlpha(this.sprSkill[mp - 1], 0f, 1f, this.time0, null);
    }

    public void Show(bool show)
    {
        this.gameObject.SetActive(show);
    }

    public void AddBuf(string buf)
    {
        // A buff whose sprite name is already shown is ignored, so each name appears at most once.
        for (int index = 0; index < this._bufs.Count; ++index)
        {
            if (this._bufs[index].GetComponent<UISprite>().spriteName == buf)
                return;
        }
        GameObject gameObject = Instantiate(this.bufTemplate) as GameObject;
        gameObject.SetActive(true);
        gameObject.transform.parent = this.bufs.transform;
        gameObject.transform.localScale = this.bufTemplate.transform.localScale;
        gameObject.GetComponent<UISprite>().spriteName = buf;
        // Each icon sits one step further right, a step being the template's x scale plus
        // bufInterval; with a scale of 20 and an interval of 2, the third icon (two already shown)
        // lands at x 44.
        float x = (this.bufTemplate.transform.localScale.x + this.bufInterval) * this._bufs.Count;
        gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
        this._bufs.Add(gameObject);
    }

    public void RmvBuf(string buf)
    {
        bool flag = false;
        GameObject gameObject = null;
        for (int index = 0; index < this._bufs.Count; ++index)
        {
            // Once the match is found, every later icon moves left by one step; only the first
            // icon with that name is removed.
            if (flag)
            {
                Vector3 localPosition = this._bufs[index].transform.localPosition;
                localPosition.x -= this.bufTemplate.transform.localScale.x + this.bufInterval;
                this._bufs[index].transform.localPosition = localPosition;
            }
            else if (this._bufs[index].GetComponent<UISprite>().spriteName == buf)
            {
                gameObject = this._bufs[index];
                flag = true;
            }
        }
        this._bufs.Remove(gameObject);
        Destroy(gameObject);
    }

    public void ClearBufs()
    {
        // Copies the list and clears it before destroying, so _bufs is already empty while the
        // destroy calls run.
        List<GameObject> gameObjectList = new List<GameObject>();
        foreach (GameObject buf in this._bufs)
            gameObjectList.Add(buf);
        this._bufs.Clear();
        foreach (GameObject buf in gameObjectList)
            Destroy(buf);
    }

    /// <summary>
    /// Stops tweens and hides the skill icon; SetData turns the icon back on the next time the
    /// panel is used.
    /// </summary>
    public override void Fini()
    {
        this.itweenUtil.Stop();
        this.texDragonSkill.gameObject.SetActive(false);
    }
}
