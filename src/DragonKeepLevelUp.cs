/*
 * Fills a level-up panel comparing the dragon's stats at an earlier level with its current level.
 * Awake localizes the stat names and hides the exp row; UpdateUI reads both levels' templates,
 * writes old and new values into each properties row, shows gained experience only when positive
 * and passes the dragon on to the advancement list. An OK click is passed on as an event.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class DragonKeepLevelUp : MonoBehaviour
{
    public UILabel lblOriginLevel;
    public UILabel lblCurrentLevel;

    public DragonKeepLevelUpAdvItemList propertiesAdvGroup;

    public DragonKeepPropertiesItem lifeItem;
    public DragonKeepPropertiesItem defenseItem;
    public DragonKeepPropertiesItem meleeItem;
    public DragonKeepPropertiesItem rangedItem;
    public DragonKeepPropertiesItem rangeItem;
    public DragonKeepPropertiesItem speedItem;
    public DragonKeepPropertiesItem loadItem;
    public DragonKeepPropertiesItem powerItem;
    public DragonKeepPropertiesItem expItem;

    public UILabel lblOk;

    public UILabel lblExp;
    public UISprite expIco;

    private string lvAbbr;

    public event EventHandler OnClickOKHander;   

    public void Awake()
    {
        // The level prefix is cached once for both level labels.
        lvAbbr = DI18n.T("common.level-abbreviation");
        lifeItem.lblPropertiesName.text = DI18n.T("common.life") + ": ";
        defenseItem.lblPropertiesName.text = DI18n.T("common.defense") + ": ";
        meleeItem.lblPropertiesName.text = DI18n.T("common.melee-attack") + ": ";
        rangedItem.lblPropertiesName.text = DI18n.T("common.ranged-attack") + ": ";
        rangeItem.lblPropertiesName.text = DI18n.T("common.ranged") + ": ";
        speedItem.lblPropertiesName.text = DI18n.T("common.speed") + ": ";
        loadItem.lblPropertiesName.text = DI18n.T("common.load") + ": ";
        powerItem.lblPropertiesName.text = DI18n.T("common.power") + ": ";
        expItem.lblPropertiesName.text = "exp: ";
        lblOk.text = DI18n.T("common.ok");

        // The exp row is still filled in UpdateUI but stays hidden.
        expItem.gameObject.SetActive(false);

        propertiesAdvGroup.Init();
    }

    /// <summary>
    /// Both oldLevel and the current level are expected to have an entry in dragon.template; power
    /// is not read from the template but computed by the dragon for each level.
    /// </summary>
    public void UpdateUI(DragonDetailsVO dragon, int oldLevel, long exp=-1)
    {
        DragonLevelTemplateVO lvOld = dragon.template.Find(lv=>lv.level == oldLevel);
        DragonLevelTemplateVO lvNow = dragon.template.Find(lv => lv.level == dragon.CurrentLevel);
        lblOriginLevel.text = lvAbbr + oldLevel.ToString();
        lblCurrentLevel.text = lvAbbr + dragon.CurrentLevel.ToString();

        lifeItem.SetData(lvOld.life, lvNow.life);
        defenseItem.SetData(lvOld.defense, lvNow.defense);
        meleeItem.SetData(lvOld.melee, lvNow.melee);
        rangedItem.SetData(lvOld.ranged, lvNow.ranged);
        rangeItem.SetData(lvOld.range, lvNow.range);
        speedItem.SetData(lvOld.speed, lvNow.speed);
        loadItem.SetData(lvOld.load, lvNow.load);
        powerItem.SetData(dragon.Power(oldLevel), dragon.Power(dragon.CurrentLevel));
        expItem.SetData(lvOld.totalExp, lvNow.totalExp);

        //exp
        if (exp <=0)
        {
            // The default exp of -1, like zero, hides the experience icon and label.
            expIco.gameObject.SetActive(false);
            lblExp.gameObject.SetActive(false);
        }
        else
        {
            expIco.gameObject.SetActive(true);
            lblExp.gameObject.SetActive(true);

            // The bracketed hex code is NGUI colour markup tinting the number after the plus sign,
            // e.g. exp 120 shows the label, a plus, then 120 in that colour.
            lblExp.text = DI18n.T("common.exp") + "+[7A694C]"+exp;
        }

        propertiesAdvGroup.UpdateUI(dragon, oldLevel);
    }

    /// <summary>
    /// Raises OnClickOKHander when subscribed.
    /// </summary>
    private void OnClickOK()
    {
        if (OnClickOKHander != null)
        {
            OnClickOKHander(this, EventArgs.Empty);
        }
    }
}
