/*
 * Shows one dragon as a list row with its name, level, exp percentage, progress slider and an icon
 * loaded by dragon type. SetData either fills the row directly and records the baseline exp
 * fraction and level, or, when animation is asked for and data already exists, starts an iTween
 * value tween from that baseline. iTween calls onupdate and oncomplete by name, so those method
 * names must match the strings passed in. A click reports the dragon type to onClickHander.
 */
using UnityEngine;
using System.Collections;

using PrivetorUtilities;

public class DragonKeepList : ListItem
{
    [AutoBind]
    public UISprite sprLvBack;

    [AutoBind]
    public UISprite sprBack;

    [AutoBind]
    public UISprite sprArrow;

    [AutoBind]
    public UILabel lblName;

    [AutoBind]
    public UILabel lblHp;
    
    [AutoBind]
    public UITexture texIcon;

    [AutoBind]
    public UILabel lblLv;

    [AutoBind]
    public UISlider sld;

    [AutoBind]
    public GameObject clickevent;

    private DragonDetailsVO vo;
    public delegate void OnClickHandler(string dragon_type);
    public OnClickHandler onClickHander;
    /// <summary>
    /// The baseline is the exp fraction and level from the last direct fill or the last finished
    /// animation; the animation counts forward from it.
    /// </summary>
    float ani_init_value;
    int ani_init_lv;
    bool running_ani = false;

    public DragonKeepList()
    {
        
    }

    public void SetData(DragonDetailsVO vo, bool ani = false)
    {
        if (ani && this.vo != null)
        {
            if (running_ani) return;
            // The distance covers the levels gained plus the change in fraction. From 0.5 at level
            // 3 to 0.25 at level 4 it is 0.25 - 0.5 + 1 = 0.75, so the tween lasts 0.225 s. While
            // a tween is running, the call returns before the name and icon are updated.
            float len = 1.0f * ((float)vo.CurrentExp / (float)vo.TotalExp - ani_init_value + (vo.CurrentLevel - ani_init_lv));

		    Hashtable args = new Hashtable();
	        args.Add("from", 0);
	        args.Add("to", len);
	        args.Add("time", len * 0.3f);
	        args.Add("onupdate", "onupdate");
	        args.Add("oncomplete", "oncomplete");
            iTween.ValueTo(this.gameObject, args);
            running_ani = true;
        }
        else 
        {
            this.vo = vo;
            lblLv.text = vo.CurrentLevel.ToString();
            float value = (float)vo.CurrentExp / (float)vo.TotalExp;
            ani_init_value = value;
            ani_init_lv = vo.CurrentLevel;

            lblHp.text = ((int)(value * 100f)).ToString() + "%";

            // The slider falls back to 0 when TotalExp is 0, and shows the max sprite once exp
            // reaches the total.
            sld.sliderValue = vo.TotalExp == 0 ? 0f : value;
            if (vo.TotalExp <= vo.CurrentExp)
            {
                sld.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
            }
            else 
            {
                sld.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress";
            }

            OnMaxLevel();
        }
        this.lblName.text = vo.dragonVO.name;
        Utils.Trunk(lblName, 120);

        // The texture key is the lowercased dragon type; if no texture is returned, the icon is
        // hidden.
        AssetManager.Instance.LoadTexture("dragon_quest_" + vo.dragonVO.type.ToLower(), delegate(Texture2D tex)
        {
            if(tex)
            {
                this.texIcon.mainTexture = tex;
                this.texIcon.enabled = true;
            }
            else
            {
                this.texIcon.mainTexture = null;
                this.texIcon.enabled = false;
            }
        }, this, "UITextures/dragon_quest/dragon_quest_" + vo.dragonVO.type.ToLower());
    }

    /// <summary>
    /// Splits the baseline plus the tween value into whole levels and a fraction. For example, 0.5
    /// + 0.75 = 1.25 gives level baseline+1 at 25%. Landing exactly on the next whole level shows
    /// 100% at the earlier level.
    /// </summary>
    void onupdate(float v)
    {
        float value = ani_init_value + v;
        float d = value - (int)value;
        int len = (int)(value - d);
        sld.sliderValue = d;

        int lv = ani_init_lv + len;
        if (lv == vo.CurrentLevel + 1 && d == 0)
        {
            lblHp.text = "100%";
            lblLv.text = (lv - 1).ToString();
            sld.sliderValue = 1f;
        }
        else 
        {
            lblHp.text = ((int)(d * 100f)).ToString() + "%";
            lblLv.text = (ani_init_lv + len).ToString();
        }
    }

    /// <summary>
    /// Resets the baseline from vo, so the next animated SetData starts from here.
    /// </summary>
    void oncomplete()
    {
        ani_init_value = (float)vo.CurrentExp / (float)vo.TotalExp;
        ani_init_lv = vo.CurrentLevel;
        if (vo.TotalExp <= vo.CurrentExp)
        {
            sld.sliderValue = 1f;
            this.sld.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
        }
        else {
            this.sld.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress";
        }

        OnMaxLevel();

        running_ani = false;
    }

    /// <summary>
    /// Counts as max level when CurrentLevel equals template.Count; it then overrides the
    /// percentage with the max label and fills the slider.
    /// </summary>
    void OnMaxLevel()
    {
        if (vo.CurrentLevel == vo.template.Count)
        {
            lblHp.text = DI18n.T("common.max");
            sld.foreground.GetComponent<UISlicedSprite>().spriteName = "feed_progress_max";
            sld.sliderValue = 1f;
        }    
    }

    public void OnClick()
    {
        this.onClickHander(vo.dragonVO.type);
    }
}
