/*
 * Fills a list item for one armor set: four piece icons, a name with a worn count, and up to three
 * bonus tiers, each with up to two property rows. SetSetarmorUI is the entry point. It counts the
 * flagged pieces the dragon wears from this set, then pushes the config through the SetArmorInfo
 * setter and the count through UnsealCount, which colors each tier active or inactive. Tiers are
 * stacked top to bottom, and each tier with a first property pushes the next tier's root down.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SetArmorPart : ArmorPackItem
{
	public static string TypeName = "SetArmorPackItem";
    /// <summary>
    /// Declared with new, so it hides the member of the same name in ArmorPackItem; code typed as
    /// the base class sees the base member.
    /// </summary>
    public new Transform setArmorGroup;
    public Transform iconsAndSlotsRoot;
    public LoadTexture[] armorIcon;
    public UISprite[] armorWore;
    public UISprite[] propertyTitles1;
    public UILabel[] properties1;
    public UISprite[] propertyTitles2;
    public UILabel[] properties2;
    public UISprite[] propertyTitles3;
    public UILabel[] properties3;
    public UILabel setArmorName;
    public UISprite[] slotBg;
    public UILabel[] lSlots;
    private int slotCount;

    public Color activeColor;
    public Color unactiveColor;
    public Transform[] slotRoots;

    void Awake()
    {
        // Tier labels are numbered from 2: lSlots[0] gets n of 2, lSlots[1] gets 3 and lSlots[2]
        // gets 4.
        for (int i = 0; i < lSlots.Length; i ++)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("n", (i + 2).ToString());
            lSlots[i].text = PrivetorUtilities.DI18n.T("dragon.setarmor.npiece", dict);
        }
    }

    public override string Type {
        get { return TypeName; }
    }

    

    /// <summary>
    /// Pieces are checked in the fixed order body, helmet, tail, claw, matching icon and worn-mark
    /// indices 0 to 3. A piece counts only when the set flags it with 1 and the dragon's equipped
    /// piece in that slot has the same set id.
    /// </summary>
    public void SetSetarmorUI(SetArmorConfig setArmor, DragonArmor armor, DragonArmors armors)
    {
        // 激活图标
        int setArmorId = armor.set_armor_id;
        int i = 0;
        Shader shader = Shader.Find("Unlit/Transparent Colored");
        Shader shaderGray = Shader.Find("Unlit/Transparent Colored (Gray)");
        // A missing flags dictionary or key grays the icon and hides the worn mark, the same as a
        // flag other than 1.
        if (null != armor.set_armor_flags && armor.set_armor_flags.ContainsKey("body") && armor.set_armor_flags["body"] == 1)
        {
            // A flagged piece gets the normal shader even when it is not worn; only the worn mark
            // and the count depend on what is equipped.
            if (null != armors.body && setArmorId == armors.body.set_armor_id) i++;
            armorIcon[0].shader = shader;
            armorWore[0].gameObject.SetActive(null != armors.body && setArmorId == armors.body.set_armor_id);
        }
        else
        {
            armorIcon[0].shader = shaderGray;
            armorWore[0].gameObject.SetActive(false);
        }

        if (null != armor.set_armor_flags && armor.set_armor_flags.ContainsKey("helmet") && armor.set_armor_flags["helmet"] == 1)
        {
            if (null != armors.helmet && setArmorId == armors.helmet.set_armor_id) i++;
            armorIcon[1].shader = shader;
            armorWore[1].gameObject.SetActive(null != armors.helmet && setArmorId == armors.helmet.set_armor_id);
        }
        else
        {
            armorIcon[1].shader = shaderGray;
            armorWore[1].gameObject.SetActive(false);
        }

        if (null != armor.set_armor_flags && armor.set_armor_flags.ContainsKey("tail") && armor.set_armor_flags["tail"] == 1)
        {
            if (null != armors.tail && setArmorId == armors.tail.set_armor_id) i++;
            armorIcon[2].shader = shader;
            armorWore[2].gameObject.SetActive(null != armors.tail && setArmorId == armors.tail.set_armor_id);
        }
        else
        {
            armorIcon[2].shader = shaderGray;
            armorWore[2].gameObject.SetActive(false);
        }

        if (null != armor.set_armor_flags && armor.set_armor_flags.ContainsKey("claw") && armor.set_armor_flags["claw"] == 1)
        {
            if (null != armors.claw && setArmorId == armors.claw.set_armor_id) i++;
            armorIcon[3].shader = shader;
            armorWore[3].gameObject.SetActive(null != armors.claw && setArmorId == armors.claw.set_armor_id);
        }
        else
        {
            armorIcon[3].shader = shaderGray;
            armorWore[3].gameObject.SetActive(false);
        }
        
        // UnsealCount is one less than the pieces counted: 2 worn pieces give 1, which activates
        // the first tier, while 0 or 1 pieces leave every tier inactive.
        UnsealCount = i - 1;
        // Must run before the name line below, since SetArmorProperties also writes
        // setArmorName.text and the later write with the count suffix has to win; e.g. 2 counted
        // pieces end in "(2/4)".
        SetArmorInfo = setArmor;
        setArmorName.text = PrivetorUtilities.DI18n.T("setarmors.name.set." + setArmor.name) + "(" + i + "/4)";
    }

    public SetArmorConfig SetArmorInfo {
        set {
            SetArmorProperties(value);
        }
    }

    /// <summary>
    /// Each tier's first property decides whether the tier label shows, adds to slotCount and
    /// lowers the next tier's root by 30; the second property only shows or hides its own row.
    /// </summary>
    private void SetArmorProperties(SetArmorConfig setArmorInfo)
    {
        setArmorName.text = PrivetorUtilities.DI18n.T("setarmor.name." + setArmorInfo.name);
        
        armorIcon[0].spriteName = setArmorInfo.body.SpriteName;
        armorIcon[1].spriteName = setArmorInfo.helmet.SpriteName;
        armorIcon[2].spriteName = setArmorInfo.tail.SpriteName;
        armorIcon[3].spriteName = setArmorInfo.claw.SpriteName;
        
        // E.g. with root 0 at y 0, p2_a1 set and p3_a1 empty, both slotRoots[1] and slotRoots[2]
        // end at y -30; root 0 itself is never moved.
        Vector3 position = slotRoots[0].localPosition;
        float heightOffset = 30;
        slotCount = 0;
        if (string.IsNullOrEmpty(setArmorInfo.p2_a1))
        {
            propertyTitles1[0].gameObject.SetActive(false);
            properties1[0].gameObject.SetActive(false);
            lSlots[0].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles1[0].gameObject.SetActive(true);
            propertyTitles1[0].spriteName = setArmorInfo.p2_a1;
            properties1[0].gameObject.SetActive(true);
            properties1[0].text = GetPropertyString(setArmorInfo.p2_v1);
            lSlots[0].gameObject.SetActive(true);
            slotCount++;
            position.y -= heightOffset;
        }
        if (string.IsNullOrEmpty(setArmorInfo.p2_a2))
        {
            propertyTitles1[1].gameObject.SetActive(false);
            properties1[1].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles1[1].gameObject.SetActive(true);
            propertyTitles1[1].spriteName = setArmorInfo.p2_a2;
            properties1[1].gameObject.SetActive(true);
            properties1[1].text = GetPropertyString(setArmorInfo.p2_v2);
        }
        slotRoots[1].localPosition = position;

        if (string.IsNullOrEmpty(setArmorInfo.p3_a1))
        {
            propertyTitles2[0].gameObject.SetActive(false);
            properties2[0].gameObject.SetActive(false);
            lSlots[1].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles2[0].gameObject.SetActive(true);
            propertyTitles2[0].spriteName = setArmorInfo.p3_a1;
            properties2[0].gameObject.SetActive(true);
            properties2[0].text = GetPropertyString(setArmorInfo.p3_v1);
            lSlots[1].gameObject.SetActive(true);
            slotCount++;
            position.y -= heightOffset;
        }
        if (string.IsNullOrEmpty(setArmorInfo.p3_a2))
        {
            propertyTitles2[1].gameObject.SetActive(false);
            properties2[1].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles2[1].gameObject.SetActive(true);
            propertyTitles2[1].spriteName = setArmorInfo.p3_a2;
            properties2[1].gameObject.SetActive(true);
            properties2[1].text = GetPropertyString(setArmorInfo.p3_v2);
        }
        slotRoots[2].localPosition = position;

        // The third tier has no root after it, so it changes no position.
        if (string.IsNullOrEmpty(setArmorInfo.p4_a1))
        {
            propertyTitles3[0].gameObject.SetActive(false);
            properties3[0].gameObject.SetActive(false);
            lSlots[2].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles3[0].gameObject.SetActive(true);
            propertyTitles3[0].spriteName = setArmorInfo.p4_a1;
            properties3[0].gameObject.SetActive(true);
            properties3[0].text = GetPropertyString(setArmorInfo.p4_v1);
            lSlots[2].gameObject.SetActive(true);
            slotCount++;
        }
        if (string.IsNullOrEmpty(setArmorInfo.p4_a2))
        {
            propertyTitles3[1].gameObject.SetActive(false);
            properties3[1].gameObject.SetActive(false);
        }
        else
        {
            propertyTitles3[1].gameObject.SetActive(true);
            propertyTitles3[1].spriteName = setArmorInfo.p4_a2;
            properties3[1].gameObject.SetActive(true);
            properties3[1].text = GetPropertyString(setArmorInfo.p4_v2);
        }

    }

    public string GetPropertyString(DragonArmor.ArmorMultiplierData p)
    {
        // A positive absolute amount wins; otherwise the ratio is shown as a percentage, e.g. a of
        // 0 and p of 0.5 give "50%".
        if (p.a > 0) return p.a.ToString();
        return (p.p * 100) + "%";
    }

    /// <summary>
    /// Setter only: value 1 lights tier 1, 2 lights tiers 1 and 2, 3 or more lights all three, and
    /// 0 or below leaves all of them inactive.
    /// </summary>
    public int UnsealCount {
        set {
            if (value > 0)
            {
                SetSlotColor(lSlots[0], properties1, activeColor);
            }
            else
            {
                SetSlotColor(lSlots[0], properties1, unactiveColor);
            }

            if (value > 1)
            {
                SetSlotColor(lSlots[1], properties2, activeColor);
            }
            else
            {
                SetSlotColor(lSlots[1], properties2, unactiveColor);
            }

            if (value > 2)
            {
                SetSlotColor(lSlots[2], properties3, activeColor);
            }
            else
            {
                SetSlotColor(lSlots[2], properties3, unactiveColor);
            }
        }
    }

    private void SetSlotColor(UILabel title, UILabel[] values, Color color)
    {
        // The title is recolored inside the loop, so an empty values array leaves it untouched.
        for (int i = 0; i < values.Length; i++)
        {
            title.color = color;
            values[i].color = color;
        }
    }
}
