/*
 * A list cell that shows one troop's stats at one level beside the stats of the next level.
 * Assigning Data with an Info stores the troop in SeedTroopVO, which draws the troop's own level
 * first, then redraws with the Info's level, so the second draw is the one that stays. UpdateUI
 * fills the left column from the base troop manifest for level 0, or from the upgrade table for
 * higher levels. It fills the right column from the next level's entry, or hides that column past
 * the last upgrade level. UpdateArrow then marks each stat that rises. Start writes the localized
 * row titles once, whatever data arrives.
 */
using UnityEngine;
using PrivetorUtilities;

public class TroopUpgradeDetail : ListItem
{
    public static string TypeName = "TroopUpgradeDetail";
    public override string Type{ get { return TypeName; } }
    public UILabel leftTitle;
    public UILabel rightTitle;
    public UILabel lblCurrentDesc;

    public UILabel lblLifeTitle;
    public UILabel lblLifeLeft;
    public UILabel lblLifeRight;
    public UISprite lifeTip;

    public UILabel lblRangeTitle;
    public UILabel lblRangeLeft;
    public UILabel lblRangeRight;
    public UISprite rangeTip;

    public UILabel lblLoadTitle;
    public UILabel lblLoadLeft;
    public UILabel lblLoadRight;
    public UISprite loadTip;

    public UILabel lblDefenseTitle;
    public UILabel lblDefenseLeft;
    public UILabel lblDefenseRight;
    public UISprite defenseTip;

    public UILabel lblSpeedTitle;
    public UILabel lblSpeedLeft;
    public UILabel lblSpeedRight;
    public UISprite speedTip;

    public UILabel lblUpKeepTitle;
    public UILabel lblUpKeepLeft;
    public UILabel lblUpKeepRight;
    public UISprite upKeepTip;

    public UILabel lblRangedAttackTitle;
    public UILabel lblRangedAttackLeft;
    public UILabel lblRangedAttackRight;
    public UISprite rangedAttackTip;

    public UILabel lblMeleeAttackTitle;
    public UILabel lblMeleeAttackLeft;
    public UILabel lblMeleeAttackRight;
    public UISprite meleeAttackTip;

    public UILabel lblPowerTitle;
    public UILabel lblPowerLeft;
    public UILabel lblPowerRight;
    public UISprite powerTip;

    public UISprite[] upArrows;

    /// <summary>
    /// The troop being shown; UpdateUI reads it, so SeedTroopVO must run before any UpdateUI call.
    /// </summary>
    private TroopUpgradeVO vo;
    private int currentLevel;

    /// <summary>
    /// Hides every sprite in upArrows before any data arrives; SeedTroopVO and the last-level
    /// branch of UpdateUI hide them again.
    /// </summary>
    void Awake(){
        foreach(var item in upArrows){
            item.gameObject.SetActive(false);
        }
    }

    #region MUST OVERRIDE
    /// <summary>
    /// Seed the model to view, and update content on view
    /// the origin data type is object, for we have to downcast trueType
    /// </summary>
	public override object Data{
        get{
            return base.Data;
        }
        // The value is stored in the base even when it is not an Info; only an Info redraws the
        // cell, and SeedTroopVO must come first because UpdateUI reads vo.
        set{
            base.Data = value;
            var info = value as Info;
            if(info != null)
            {
                SeedTroopVO(info.vo);
                UpdateUI(info.level);
            }
        }
    }
    #endregion

    void Start(){
        lblLifeTitle.text = DI18n.T("common.life") + ": ";
        lblRangeTitle.text = DI18n.T("common.ranged") + ": ";
        lblLoadTitle.text = DI18n.T("common.load") + ": ";
        lblDefenseTitle.text = DI18n.T("common.defense") + ": ";
        lblSpeedTitle.text = DI18n.T("common.speed") + ": ";
        lblUpKeepTitle.text = DI18n.T("common.upkeep") + ": ";
        lblRangedAttackTitle.text = DI18n.T("common.ranged-attack") + ": ";
        lblMeleeAttackTitle.text = DI18n.T("common.melee-attack") + ": ";
        lblPowerTitle.text = DI18n.T("common.power") + ": ";
    }
    /// <summary>
    /// Keeps the troop, hides the arrows and draws its own level, so a cell seeded directly,
    /// without Data, still shows something.
    /// </summary>
    public void SeedTroopVO(TroopUpgradeVO vo){
        this.vo = vo;
        currentLevel = vo.level;
        foreach(var item in upArrows){
            item.gameObject.SetActive(false);
        }
        UpdateUI(currentLevel);
    }

    /// <summary>
    /// Draws level and level + 1. The title of whichever column equals the troop's own level gets
    /// the colour tag and the "current" note. For example, with vo.level 3, UpdateUI(3) highlights
    /// the left title and UpdateUI(2) highlights the right one. Any other level highlights neither
    /// and leaves the note hidden.
    /// </summary>
    public void UpdateUI(int level){
        var frontLevel = level;
        var backLevel = level + 1;
        string leftColor = string.Empty;
        string rightColor = string.Empty;
        var currentDesc = DI18n.T("dialogs.troopupgrade.currentlv");
        // Hidden first so the note shows only in the two matching cases below; a reused cell would
        // otherwise keep the note from its previous row.
        lblCurrentDesc.gameObject.SetActive(false);
        if(frontLevel == vo.level){
            leftColor = "[ffd991]";
            rightColor = string.Empty;
            lblCurrentDesc.gameObject.SetActive(true);
            lblCurrentDesc.text = leftColor + "(" + currentDesc + ")";
        }else if(backLevel == vo.level){
            leftColor = string.Empty;
            rightColor = "[ffd991]";
            lblCurrentDesc.gameObject.SetActive(true);
            lblCurrentDesc.text = rightColor + "(" + currentDesc + ")";
        }
        leftTitle.text = leftColor + DI18n.T("common.level-abbreviation") + frontLevel;
        rightTitle.text = rightColor + DI18n.T("common.level-abbreviation") + backLevel;

        // activeInHierarchy is also false when a parent is inactive, so the label is then not
        // attached even in a matching case.
        if(lblCurrentDesc.gameObject.activeInHierarchy)
            Utils.ConnectLabel((frontLevel == vo.level ? leftTitle : rightTitle), lblCurrentDesc, 5, false);
        int lv1Life = 0;
        int lv1Range = 0;
        int lv1Load = 0;
        int lv1Defense = 0;
        int lv1Speed = 0;
        int lv1Upkeep = 0;
        int lv1Ranged = 0;
        int lv1Melee = 0;
        int lv1Might = 0;

        int lv2Life = 0;
        int lv2Range = 0;
        int lv2Load = 0;
        int lv2Defense = 0;
        int lv2Speed = 0;
        int lv2Upkeep = 0;
        int lv2Ranged = 0;
        int lv2Melee = 0;
        int lv2Might = 0;
        // Level 0 is the unupgraded troop, so its stats come from the base manifest; higher levels
        // index troopInfo directly by level number.
        if(frontLevel == 0)
        {
            lv1Life = vo.troopManifest.life;
            lv1Range = vo.troopManifest.range;
            lv1Load = vo.troopManifest.load;
            lv1Defense = vo.troopManifest.defense;
            lv1Speed = vo.troopManifest.speed;
            lv1Upkeep = vo.troopManifest.upkeep;
            lv1Ranged = vo.troopManifest.ranged;
            lv1Melee = vo.troopManifest.melee;
            lv1Might = vo.troopManifest.might;
        }else
        {
            lv1Life = vo.upgradeManifest.troopInfo[frontLevel].stats.life;
            lv1Range = vo.upgradeManifest.troopInfo[frontLevel].stats.range;
            lv1Load = vo.upgradeManifest.troopInfo[frontLevel].stats.load;
            lv1Defense = vo.upgradeManifest.troopInfo[frontLevel].stats.defense;
            lv1Speed = vo.upgradeManifest.troopInfo[frontLevel].stats.speed;
            lv1Upkeep = vo.upgradeManifest.troopInfo[frontLevel].stats.upkeep;
            lv1Ranged = vo.upgradeManifest.troopInfo[frontLevel].stats.ranged;
            lv1Melee = vo.upgradeManifest.troopInfo[frontLevel].stats.melee;
            lv1Might = vo.upgradeManifest.troopInfo[frontLevel].stats.might;
        }
        lblLifeLeft.text = lv1Life.ToString();
        lblRangeLeft.text = lv1Range.ToString();
        lblLoadLeft.text = lv1Load.ToString();
        lblDefenseLeft.text = lv1Defense.ToString();
        lblSpeedLeft.text = lv1Speed.ToString();
        lblUpKeepLeft.text = lv1Upkeep.ToString();
        lblRangedAttackLeft.text = lv1Ranged.ToString();
        lblMeleeAttackLeft.text = lv1Melee.ToString();
        lblPowerLeft.text = lv1Might.ToString();

        // Past the last upgrade level there is no next column. For example, with
        // troopSwitchStat.level 5, UpdateUI(5) gives backLevel 6 > 5, so the right side is hidden.
        // The lv2 values stay 0, so UpdateArrow later hides every tip.
        if(backLevel > vo.upgradeManifest.troopSwitchStat.level)
        {
            foreach(var v in upArrows){
                v.gameObject.SetActive(false);
            }
            rightTitle.gameObject.SetActive(false);
            lblLifeRight.gameObject.SetActive(false);
            lblRangeRight.gameObject.SetActive(false);
            lblLoadRight.gameObject.SetActive(false);
            lblDefenseRight.gameObject.SetActive(false);
            lblSpeedRight.gameObject.SetActive(false);
            lblUpKeepRight.gameObject.SetActive(false);
            lblRangedAttackRight.gameObject.SetActive(false);
            lblMeleeAttackRight.gameObject.SetActive(false);
            lblPowerRight.gameObject.SetActive(false);
        }else
        {
            // Turned back on explicitly because the container reuses cells, and a cell last used
            // for the final level would still have these hidden.
            rightTitle.gameObject.SetActive(true);
            lblLifeRight.gameObject.SetActive(true);
            lblRangeRight.gameObject.SetActive(true);
            lblLoadRight.gameObject.SetActive(true);
            lblDefenseRight.gameObject.SetActive(true);
            lblSpeedRight.gameObject.SetActive(true);
            lblUpKeepRight.gameObject.SetActive(true);
            lblRangedAttackRight.gameObject.SetActive(true);
            lblMeleeAttackRight.gameObject.SetActive(true);
            lblPowerRight.gameObject.SetActive(true);

            lv2Life = vo.upgradeManifest.troopInfo[backLevel].stats.life;
            lv2Range = vo.upgradeManifest.troopInfo[backLevel].stats.range;
            lv2Load = vo.upgradeManifest.troopInfo[backLevel].stats.load;
            lv2Defense = vo.upgradeManifest.troopInfo[backLevel].stats.defense;
            lv2Speed = vo.upgradeManifest.troopInfo[backLevel].stats.speed;
            lv2Upkeep = vo.upgradeManifest.troopInfo[backLevel].stats.upkeep;
            lv2Ranged = vo.upgradeManifest.troopInfo[backLevel].stats.ranged;
            lv2Melee = vo.upgradeManifest.troopInfo[backLevel].stats.melee;
            lv2Might = vo.upgradeManifest.troopInfo[backLevel].stats.might;

            lblLifeRight.text = lv2Life.ToString();
            lblRangeRight.text = lv2Range.ToString();
            lblLoadRight.text = lv2Load.ToString();
            lblDefenseRight.text = lv2Defense.ToString();
            lblSpeedRight.text = lv2Speed.ToString();
            lblUpKeepRight.text = lv2Upkeep.ToString();
            lblRangedAttackRight.text = lv2Ranged.ToString();
            lblMeleeAttackRight.text = lv2Melee.ToString();
            lblPowerRight.text = lv2Might.ToString();
        }

        UpdateArrow(lifeTip,lblLifeRight,lv1Life,lv2Life);
        UpdateArrow(rangeTip,lblRangeRight,lv1Range,lv2Range);
        UpdateArrow(loadTip,lblLoadRight,lv1Load,lv2Load);
        UpdateArrow(defenseTip,lblDefenseRight,lv1Defense,lv2Defense);
        UpdateArrow(speedTip,lblSpeedRight,lv1Speed,lv2Speed);
        UpdateArrow(upKeepTip,lblUpKeepRight,lv1Upkeep,lv2Upkeep);
        UpdateArrow(rangedAttackTip,lblRangedAttackRight,lv1Ranged,lv2Ranged);
        UpdateArrow(meleeAttackTip,lblMeleeAttackRight,lv1Melee,lv2Melee);
        UpdateArrow(powerTip,lblPowerRight,lv1Might,lv2Might);
    }
    /// <summary>
    /// Only a strict increase shows the tip sprite and gives the right label the sprite's colour.
    /// Equal or lower values hide it and reset the label to lblLifeLeft's colour, so a rise in
    /// upkeep is flagged the same way as any other stat.
    /// </summary>
    private void UpdateArrow(UISprite upArrow,UILabel label,int leftValue,int rightValue)
    {
        if(rightValue > leftValue)
        {
            upArrow.gameObject.SetActive(true);
            label.color = upArrow.color;
        }else
        {
            upArrow.gameObject.SetActive(false);
            label.color = lblLifeLeft.color;
        }
    }
    /// <summary>
    /// Payload built per row by the container: the same vo for every row, with level set to the row
    /// index.
    /// </summary>
    public class Info{
        public TroopUpgradeVO vo;
        public int level;
    }
}
