/*
 * Fills one list row for a troop's advancement with an icon, a name, a level badge placed just
 * after the name, a quality icon that depends on the advancement level, eight attribute icons with
 * their values, and a tier label. Init stores the troop data and its advancement record, which may
 * be null for a troop with no record. OnTroop later passes that same pair to whatever callback is
 * assigned to OnTroopAdv. Until Init has run, both stored values are null and OnTroop passes
 * nulls.
 */
using UnityEngine;

public class NewTroopAdvItem : ListItem {

    public UISprite[] attrSprites;
    public UILabel[] lblAttrValue;
    public UILabel troopName;
    public UILabel lblTroopLv;
    public UISprite troopLvIco;

    public Transform troopLvObj;

    public UILabel lblTie;

    public GameObject arrow;
    public LoadTexture troopIco;

    /// <summary>
    /// Invoked by OnTroop with the pair from the last Init; when it is null, OnTroop does nothing.
    /// </summary>
    public System.Action<TroopAdvVO, adv.TroopAdv> OnTroopAdv;

    string troopType;
    TroopAdvVO troopAdv;
    adv.TroopAdv attrAdv;

    /// <summary>
    /// Type returns this string, and NewTroopAdvList passes the same string to DequeueReusableItem
    /// when it looks for a row to reuse.
    /// </summary>
    public static string TypeName = "TroopAdvItem";
    public override string Type
    {
        get
        {
            return TypeName;
        }
    }

    public void Init(TroopAdvVO troopAdv, adv.TroopAdv attrAdv)
    {

        this.troopType = troopAdv.troopType;
        this.troopAdv = troopAdv;
        this.attrAdv = attrAdv;

        this.troopIco.spriteName = troopAdv.ico;
        this.troopName.text = troopAdv.troopName;

        // The badge is placed 25 units to the right of the name's measured on-screen width, so it
        // follows names of any length; only its x position changes.
        float lbl = PrivetorUtilities.Utils.GetUILabelScreenWidth( this.troopName);

        Vector3 pos = this.troopLvObj.transform.localPosition;
        pos.x = this.troopName.transform.localPosition.x + lbl + 25;

        this.troopLvObj.transform.localPosition = pos;

        this.arrow.SetActive(false);

        int startPosition = 1;
        if (attrAdv != null)
        {
            // Integer division raises the quality icon once every five levels: adv_lv 0–4 gives 1
            // and 5–9 gives 2, so adv_lv 7 gives 7/5+1 = 2. With no record the icon stays at 1.
            startPosition = (attrAdv.adv_lv / 5) + 1;
        }
        this.troopLvIco.spriteName="troop_quanlity_"+ startPosition;

        // The displayed level starts at one: adv_lv 0 shows 1, and a missing record also shows 1.
        this.lblTroopLv.text = (attrAdv == null ? 1 : attrAdv.adv_lv + 1).ToString();

        // The icons and the values below use the same index order. Offset uses the neutral icon,
        // block uses parry and destruct uses delparry. Both arrays need at least eight entries.
        this.attrSprites[0].spriteName = "troop_attr_life";
        this.attrSprites[1].spriteName = "troop_attr_attack";
        this.attrSprites[2].spriteName = "troop_attr_penetrate";
        this.attrSprites[3].spriteName = "troop_attr_defense";
        this.attrSprites[4].spriteName = "troop_attr_critical";
        this.attrSprites[5].spriteName = "troop_attr_neutral";
        this.attrSprites[6].spriteName = "troop_attr_parry";
        this.attrSprites[7].spriteName = "troop_attr_delparry";

        // With no record every attribute shows 0. The two leading spaces are part of each value's
        // text.
        this.lblAttrValue[0].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.life.ToString());
        this.lblAttrValue[1].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.attack.ToString());
        this.lblAttrValue[2].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.penetrate.ToString());
        this.lblAttrValue[3].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.defense.ToString());
        this.lblAttrValue[4].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.crit.ToString());
        this.lblAttrValue[5].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.offset.ToString());
        this.lblAttrValue[6].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.block.ToString());
        this.lblAttrValue[7].text = "  " + (attrAdv == null ? "0" : attrAdv.adv_attrs.destruct.ToString());

        this.lblTie.text = PrivetorUtilities.DI18n.T("troop.tier") +": "+ troopAdv.tier;
        
    }

    public void OnTroop()
    {
        if (OnTroopAdv != null)
        {
            OnTroopAdv(troopAdv, attrAdv);
        }
    }

}
