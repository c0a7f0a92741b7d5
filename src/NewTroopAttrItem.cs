/*
 * Draws one attribute row of a troop evolution preview: an icon, a localized name, a slider and an
 * overlay bar that compare the current value with a draft value, and a text line with totals. Init
 * maps an index from 0 to 7 to one field of the four AdvAttrs records. It then hands those four
 * numbers to InitProgress, which sets the bars and the text. SetRedProgress sizes and colours the
 * overlay. Any other index leaves the row unchanged.
 */
using UnityEngine;

public class NewTroopAttrItem : MonoBehaviour
{

    public UISprite attrIco;
    public UILabel lblAttrName;
    public UISlider slider;
    public UILabel lblAttrValue;
    public UISprite redProgress;

    public void Init(int index, adv.AdvAttrs current, adv.AdvAttrs draft, adv.AdvAttrs max, adv.AdvAttrs total)
    {
        // The indices follow the same attribute order as NewTroopAdvItem, so 5 reads offset, 6
        // reads block and 7 reads destruct.
        switch (index)
        {
            case 0:
                this.attrIco.spriteName = "troop_attr_life";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("common.life");
                this.InitProgress(current.life, draft.life, max.life, total.life);
                break;
            case 1:
                this.attrIco.spriteName = "troop_attr_attack";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.attack");
                this.InitProgress(current.attack, draft.attack, max.attack, total.attack);
                break;
            case 2:
                this.attrIco.spriteName = "troop_attr_penetrate";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.through");
                this.InitProgress(current.penetrate, draft.penetrate, max.penetrate, total.penetrate);
                break;
            case 3:
                this.attrIco.spriteName = "troop_attr_defense";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.defense");
                this.InitProgress(current.defense, draft.defense, max.defense, total.defense);
                break;
            case 4:
                this.attrIco.spriteName = "troop_attr_critical";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.blast");
                this.InitProgress(current.crit, draft.crit, max.crit, total.crit);
                break;
            case 5:
                this.attrIco.spriteName = "troop_attr_neutral";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.clean");
                this.InitProgress(current.offset, draft.offset, max.offset, total.offset);
                break;
            case 6:
                this.attrIco.spriteName = "troop_attr_parry";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.break");
                this.InitProgress(current.block, draft.block, max.block, total.block);
                break;
            case 7:
                this.attrIco.spriteName = "troop_attr_delparry";
                this.lblAttrName.text = PrivetorUtilities.DI18n.T("troopevolution.element.block");
                this.InitProgress(current.destruct, draft.destruct, max.destruct, total.destruct);
                break;
        }
    }

    /// <summary>
    /// Every bar fraction is the value divided by max as a float, so cur 30 with max 120 puts the
    /// slider at 0.25.
    /// </summary>
    void InitProgress(long cur, long draft, long max, long total)
    {
        //直接进度条
        if (draft > cur)//品质叠加
        {
            // Gain: the green overlay reaches the draft fraction while the slider stays at the
            // current one, so the space between them shows the rise.
            this.SetRedProgress((float)draft / max, true);
            this.slider.sliderValue = (float)cur / max;
        }
        else if (draft == cur)//继续强化
        {
            // No change: a progress of 0 makes SetRedProgress hide the overlay.
            this.SetRedProgress(0f, true);
            this.slider.sliderValue = (float)cur / max;
        }
        else//向下
        {
            // Drop: the slider falls back to the draft value and a red overlay marks the current
            // value, so the lost part shows in red.
            this.slider.sliderValue = (float)draft / max;
            this.SetRedProgress((float)cur / max, false);
        }
        //更新总属性值
        long total_all = total - cur + max;

        // total_all replaces this attribute's current value within total with its max. For total
        // 500, cur 100 and max 150 that gives 550.
        if (cur != draft)
        {
            long minus = draft - cur;
            // A negative difference already carries its own minus sign, so a plus is added only
            // for gains.
            string str = (minus > 0 ? "+" : string.Empty)+ minus;
            string color = (minus > 0 ? "[00ff00]" : "[ff0000]");
            // The colour is applied with label colour tags and closed with [-]. With draft 120 and
            // the numbers above, the text reads 500, then a green +20, then /550.
            this.lblAttrValue.text = total.ToString()+"  "+color+str+"[-]/"+total_all;
        }
        else
        {
            this.lblAttrValue.text = total.ToString()+"/"+total_all;
        }
        

    }

    void SetRedProgress(float progress, bool increase)
    {
        // The overlay's width is progress × 400 on localScale.x, so 0.5 gives 200, and y and z
        // keep their scale. A progress of zero hides the overlay and any other value shows it,
        // green for a gain and red for a drop.
        Vector3 pos = this.redProgress.transform.localScale;
        this.redProgress.gameObject.SetActive(progress != 0);
        pos.x = progress * 400;
        this.redProgress.transform.localScale = pos;
        this.redProgress.color = increase ? Color.green : Color.red;
    }
}
