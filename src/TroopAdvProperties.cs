/*
 * Fills seven stat rows, one DragonPropertiesItem per advanced attribute, with names looked up by
 * key through DI18n.T. Init writes only the names, InitInTroopDetails writes name and value into
 * the same name label, and UpdateUI hands each value to its row. A null AdvAttrs hides the whole
 * panel, and both data methods then return false.
 */
using UnityEngine;

public class TroopAdvProperties : MonoBehaviour
{
    public DragonPropertiesItem attack;
    public DragonPropertiesItem penetrate;
    public DragonPropertiesItem defense;
    public DragonPropertiesItem crit;
    public DragonPropertiesItem offset;
    public DragonPropertiesItem block;
    public DragonPropertiesItem destruct;

    /// <summary>
    /// Each label gets the looked-up text plus ": " and no value. The keys for penetrate, crit,
    /// offset and destruct are through, blast, clean and break.
    /// </summary>
    public void Init()
    {
        attack.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.attack"));
        penetrate.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.through"));
        defense.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.defense"));
        crit.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.blast"));
        offset.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.clean"));
        block.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.block"));
        destruct.lblPropertiesName.text = string.Format("{0}: ", PrivetorUtilities.DI18n.T("troopevolution.element.break"));        
    }

    /// <summary>
    /// The value follows the name behind the NGUI colour tag [fde2ac], so a row reads "name: 12"
    /// with the number tinted. A non-null call never calls SetActive, so a panel hidden by an
    /// earlier null call stays hidden.
    /// </summary>
    public bool InitInTroopDetails(adv.AdvAttrs advAttr)
    {
        if (advAttr == null)
        {
            this.gameObject.SetActive(false);
            return false;
        }
        attack.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.attack"), advAttr.attack);
        penetrate.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.through"), advAttr.penetrate);
        defense.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.defense"), advAttr.defense);
        crit.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.blast"), advAttr.crit);
        offset.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.clean"), advAttr.offset);
        block.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.block"), advAttr.block);
        destruct.lblPropertiesName.text = string.Format("{0}: [fde2ac]{1}", PrivetorUtilities.DI18n.T("troopevolution.element.break"), advAttr.destruct);
        return true;
    }

    public void HideTotalAndArmor()
    {
        attack.HideTotalAndArmor();
        penetrate.HideTotalAndArmor();
        defense.HideTotalAndArmor();
        crit.HideTotalAndArmor();
        offset.HideTotalAndArmor();
        block.HideTotalAndArmor();
        destruct.HideTotalAndArmor();
    }

    /// <summary>
    /// Activates the panel before each row's own UpdateUI runs, so a panel hidden by a null call
    /// shows again on the next valid call.
    /// </summary>
    public bool UpdateUI(adv.AdvAttrs advAttr, int level)
    {
        if (advAttr == null)
        {
            this.gameObject.SetActive(false);
            return false;
        }
        this.gameObject.SetActive(true);
        attack.UpdateUI(advAttr.attack);
        penetrate.UpdateUI(advAttr.penetrate);
        defense.UpdateUI(advAttr.defense);
        crit.UpdateUI(advAttr.crit);
        offset.UpdateUI(advAttr.offset);
        block.UpdateUI(advAttr.block);
        destruct.UpdateUI(advAttr.destruct);
        return true;
    }

}
