/*
 * Fills a growth-event popup that rewards a share of the progress made toward a target. The event
 * definition arrives through Data and the player's progress through VO, and each setter re-runs
 * CreateItem, so the order in which they are set does not matter. The progress, tier, slider and
 * reward labels are drawn only once both are present. The description, icons and popup title need
 * only Data and depend on its type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpBackActivityPanel : DialogContent {
    public LoadTexture currentSprite; //头像
    public UILabel currentPresent; //描述
    public UILabel ruleLabel;  //规则
    public UISlider expSlider;   //滚动条
    public UILabel timeDownShow; //倒计时时间
    public UILabel currentScaleLab;  //奖励倍数
    public UILabel currentValue;     //升级的值
    public UILabel currentExpName;   //玩家表
    public UILabel addExpLabValue;   //增加的经验值 
    public UILabel rewardExplal;  //奖励：
    public UILabel rewardExpValue;  //奖励数
    public UILabel activityPrompt;  //活动提示
    public UILabel currentValuePresent; //当前值提示
    public LoadTexture currentSpritePrompt; //名字头像

    private ExpBackVO data;
    public ExpBackVO Data {
        get {
            return data;
        }
        set {
            data = value;
            CreateItem();
        }
    }

    public UILabel ruleTitle;

    private ExpBackActivityProxy.CurrentRewardExpVO vo;
    public ExpBackActivityProxy.CurrentRewardExpVO VO {
        get {
            return vo;
        }
        set {
            vo = value;
            CreateItem();
        }
    }

    void Update() {

    }
    /// <summary>
    /// Tiers are read as ascending thresholds: below tiers[0].value the multiplier is 0; between
    /// tiers[i].value and tiers[i+1].value it is tiers[i].percent, with the next tier shown as the
    /// goal; at or past the last threshold it is the last tier's percent and the max-level hint
    /// shows. Only one, two or three tiers are handled.
    /// </summary>
    private void CreateItem() {
        // Without both inputs the tier and reward section is skipped, and its labels keep their
        // previous text.
        if (vo != null && data != null) {
            // The same total is shown as the progress value and as the added amount; the reward
            // step below parses it back from currentValue.
            currentValue.text = vo.total.ToString();
            addExpLabValue.text = vo.total.ToString();
            int count = data.tiers != null ? data.tiers.Count : 0;
            if (data.tiers != null) {
                if (count == 1) {

                    // The slider shows progress toward the next threshold, e.g. total 300 against
                    // tiers[0].value 1000 gives 0.3.
                    if (vo.total < data.tiers[0].value) {
                        currentScaleLab.text = "0";
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[0].value.ToString());
                        // Hint parameters: exp is the next threshold and value is its percent
                        // scaled to a whole percentage, e.g. 0.2 becomes 20.
                        parm.Add("value", (data.tiers[0].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[0].value;
                    } else {
                        // With a single tier, reaching its threshold means the top tier at once:
                        // the multiplier shows floor(percent × 100), e.g. 0.25 gives 25, and the
                        // max-level hint replaces the next-level hint.
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[0].percent * 100).ToString();
                        expSlider.sliderValue = data.tiers[0].percent;
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.maxlevel");
                        // At the top tier the slider is measured against reward_max / percent, the
                        // total at which total × percent reaches the reward cap; reward_max 500 at
                        // 0.25 gives 2000.
                        expSlider.sliderValue = vo.total / (data.reward_max / data.tiers[0].percent);
                    }

                }

                if (count == 2) {
                    if (vo.total < data.tiers[0].value) {
                        currentScaleLab.text = "0";
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[0].value.ToString());
                        parm.Add("value", (data.tiers[0].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[0].value;
                    } else if (vo.total >= data.tiers[0].value && vo.total < data.tiers[1].value) {
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[0].percent * 100).ToString();
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[1].value.ToString());
                        parm.Add("value", (data.tiers[1].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[1].value;
                    } else {
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[1].percent * 100).ToString();
                        expSlider.sliderValue = vo.total / (data.reward_max / data.tiers[1].percent);
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.maxlevel");
                    }

                }

                if (count == 3) {
                    if (vo.total < data.tiers[0].value) {
                        currentScaleLab.text = "0";
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[0].value.ToString());
                        parm.Add("value", (data.tiers[0].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[0].value;
                    } else if (vo.total >= data.tiers[0].value && vo.total < data.tiers[1].value) {
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[0].percent * 100).ToString();
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[1].value.ToString());
                        parm.Add("value", (data.tiers[1].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[1].value;
                    } else if (vo.total >= data.tiers[1].value && vo.total < data.tiers[2].value) {
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[1].percent * 100).ToString();
                        Dictionary<string, object> parm = new Dictionary<string, object>();
                        parm.Add("exp", data.tiers[2].value.ToString());
                        parm.Add("value", (data.tiers[2].percent * 100).ToString());
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.nextlevel", parm);
                        expSlider.sliderValue = vo.total / (float)data.tiers[2].value;
                    } else {
                        currentScaleLab.text = Mathf.FloorToInt(data.tiers[2].percent * 100).ToString();
                        expSlider.sliderValue = vo.total / (data.reward_max / data.tiers[2].percent);
                        currentValuePresent.text = PrivetorUtilities.DI18n.T("growthevent.hint.maxlevel");
                    }
                }
            }

            //计算
            int rewardValue = (int)(int.Parse(currentValue.text) * (float.Parse(currentScaleLab.text) / 100));
            // Above the cap the reward shows reward_max and the progress label switches to the
            // localized max text; with reward_max 200, the 300 above would show as 200.
            if (rewardValue <= data.reward_max) {
                rewardExpValue.text = rewardValue.ToString();
            } else {
                rewardExpValue.text = data.reward_max.ToString();
                currentValue.text = PrivetorUtilities.DI18n.T("common.max");
            }
        }
        // Set on every call, even when data is still null.
        rewardExplal.text = PrivetorUtilities.DI18n.T("common.reward") + "  :";
        if (data != null) {
            ruleTitle.text = PrivetorUtilities.DI18n.T("dialogs.title.info");
            // The type picks the texts, the large icon and the small prompt icon; an unlisted type
            // leaves them as they were.
            switch (data.type) {
                case "general":
                    //检测玩家携带将领
                    if (vo != null) {
                        GeneralVO generalVO = GeneralProxy.Instance.CreateInitializeGeneral(vo.general_template_id);
                        currentSpritePrompt.spriteName = generalVO.icon;
                    }
                    Dictionary<string, object> generalParam = new Dictionary<string, object>();
                    // target is lowercased to build the localization key of the general's name;
                    // the same name feeds the description, the rule text and the title.
                    generalParam.Add("general", PrivetorUtilities.DI18n.T("general-template." + data.target.ToLower() + ".name"));
                    generalParam.Add("max_value", data.reward_max.ToString());
                    currentPresent.text = PrivetorUtilities.DI18n.T("growthevent.generalexp.description", generalParam);
                    currentExpName.text = PrivetorUtilities.DI18n.T("growthevent.common.generalexp");

                    Dictionary<string, object> generalRuleParam = new Dictionary<string, object>();
                    generalRuleParam.Add("general", PrivetorUtilities.DI18n.T("general-template." + data.target.ToLower() + ".name"));
                    // The rule text needs only the name, so it gets a separate parameter set
                    // without max_value.
                    activityPrompt.text = PrivetorUtilities.DI18n.T("growthevent.generalexp.regulation", generalRuleParam);
                    currentSprite.spriteName = "generalexp"; //显示将领经验图片
                    (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T("growthevent.generalexp.name", generalRuleParam);
                    break;
                case "troop":
                    //不需要检测玩家领主类型
                    Dictionary<string, object> troopParam = new Dictionary<string, object>();
                    // The troop's lowercased target also serves as the prompt sprite name below.
                    troopParam.Add("troop", PrivetorUtilities.DI18n.T("troops." + data.target.ToLower() + ".name"));
                    troopParam.Add("max_value", data.reward_max.ToString());
                    currentPresent.text = PrivetorUtilities.DI18n.T("growthevent.trooptrain.description", troopParam);
                    currentExpName.text = PrivetorUtilities.DI18n.T("growthevent.common.trooptrain");

                    Dictionary<string, object> troopRuleParam = new Dictionary<string, object>();
                    troopRuleParam.Add("troop", PrivetorUtilities.DI18n.T("troops." + data.target.ToLower() + ".name"));
                    activityPrompt.text = PrivetorUtilities.DI18n.T("growthevent.trooptrain.regulation", troopRuleParam);
                    currentSprite.spriteName = "trooptrain"; //显示部队训练图片
                    currentSpritePrompt.spriteName = data.target.ToLower();
                    (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T("growthevent.trooptrain.name", troopRuleParam);
                    break;
                case "dragon":
                    // target is a 1-based dragon number: "1" selects DragonConstants.DRAGONS[0],
                    // and that dragon is then looked up in the current city from CityProxy.
                    GreatDragon dragonExp = CityProxy.instance.City.GetDragonByType(DragonConstants.DRAGONS[int.Parse(data.target) - 1]);
                    Dictionary<string, object> dragonparam = new Dictionary<string, object>();
                    dragonparam.Add("dragon", PrivetorUtilities.DI18n.T("common.dragon-name." + dragonExp.type.ToLower()));
                    dragonparam.Add("max_value", data.reward_max.ToString());
                    currentPresent.text = PrivetorUtilities.DI18n.T("growthevent.dragonexp.description", dragonparam);
                    currentExpName.text = PrivetorUtilities.DI18n.T("growthevent.common.dragonexp");

                    Dictionary<string, object> dragonRuleParam = new Dictionary<string, object>();
                    dragonRuleParam.Add("dragon", PrivetorUtilities.DI18n.T("common.dragon-name." + dragonExp.type.ToLower()));
                    activityPrompt.text = PrivetorUtilities.DI18n.T("growthevent.dragonexp.regulation", dragonRuleParam);
                    currentSprite.spriteName = "dragonexp";
                    currentSpritePrompt.spriteName = dragonExp.type.ToLower();
                    (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T("growthevent.dragonexp.name", dragonRuleParam);
                    break;
                case "dragon_skill":
                    // Same 1-based lookup as the dragon case, but here the dragon's own name, not
                    // a localized one, goes into the texts.
                    GreatDragon dragonSkill = CityProxy.instance.City.GetDragonByType(DragonConstants.DRAGONS[int.Parse(data.target) - 1]);
                    Dictionary<string, object> skillParam = new Dictionary<string, object>();
                    skillParam.Add("dragon", dragonSkill.name.ToLower());
                    skillParam.Add("max_value", data.reward_max.ToString());
                    currentPresent.text = PrivetorUtilities.DI18n.T("growthevent.dragonskill.description", skillParam);
                    currentExpName.text = PrivetorUtilities.DI18n.T("growthevent.common.dragonskill");

                    Dictionary<string, object> skillRuleParam = new Dictionary<string, object>();
                    skillRuleParam.Add("dragon", dragonSkill.name);
                    activityPrompt.text = PrivetorUtilities.DI18n.T("growthevent.dragoneskill.regulation", skillRuleParam);
                    currentSprite.spriteName = "dragonskill";
                    currentSpritePrompt.spriteName = dragonSkill.type.ToLower();
                    (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T("growthevent.dragonskill.name", skillRuleParam);
                    break;
            }
        }
    }
}
