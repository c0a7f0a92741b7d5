/*
 * A list cell for one dragon armor. Setting Data fills the icon, a name coloured by rarity and up
 * to one row per armor property. Equip and Sell raise events whose body is the cell itself, so
 * listeners read Armor and ItemIndex back from the sender cell.
 */
using UnityEngine;

public class ArmorPackItem : ListItem
{
    public UISprite[] propertyTitles;
    public UILabel[] properties;
    public UILabel name;
    public LoadTexture icon;
    public UIImageButton btnSell;
    public UIImageButton btnEquip;

    /// <summary>
    /// Fallback name colours, indexed by rarity - 1, used only when the manifest has no rarity
    /// colour table.
    /// </summary>
    public Color[] qualityColor;

    private DragonArmor vo;

    public static string TypeName = "ArmorPackItem";
    public override string Type { get { return TypeName; } }

    public event System.EventHandler<ListItem.ItemEventArgs> OnEquip;
    public event System.EventHandler<ListItem.ItemEventArgs> OnSell;

    public override object Data
    {
        get
        {
            return vo;
        }
        set
        {
            vo = value as DragonArmor;
            icon.spriteName = vo.SpriteName;

            // An armor with no id is an empty slot: its name and equip button are hidden.
            if (vo.id == null || vo.id == string.Empty)
            {
                name.gameObject.SetActive(false);
                btnEquip.gameObject.SetActive(false);
            }
            else
            {
                name.text = vo.Name;
                // Manifest colours are looked up by the rarity number as a string, falling back to
                // the "0" entry. Without a manifest table, rarity 3 takes qualityColor[2], and a
                // rarity beyond the array takes qualityColor[0].
                ConstantsVO rarityColors = ManifestProxy.manifestVO.armor_rarity_colors;
                if (rarityColors != null)
                {
                    if (rarityColors.Contains(vo.rarity.ToString()))
                    {
                        name.color = NGUITools.ParseColor(rarityColors.GetString(vo.rarity.ToString()), 0);
                    }
                    else
                    {
                        name.color = NGUITools.ParseColor(rarityColors.GetString("0"), 0);
                    }
                }
                else if (vo.rarity - 1 >= qualityColor.Length)
                    name.color = qualityColor[0];
                else
                    name.color = qualityColor[vo.rarity - 1];

                name.gameObject.SetActive(true);
                btnEquip.gameObject.SetActive(true);
            }

            //properties

            System.Collections.Generic.List<DragonArmor.ArmorProperty> propertyVOList = vo.GetProperties();

            // Shows one label and icon per property and hides the rest. Example: with 3 slots and
            // 2 properties, the third slot is hidden.
            for (int i = 0; i < properties.Length; i++)
            {
                if (i >= propertyVOList.Count)
                {
                    properties[i].gameObject.SetActive(false);
                    propertyTitles[i].gameObject.SetActive(false);
                    continue;
                }
                
                properties[i].gameObject.SetActive(true);
                propertyTitles[i].gameObject.SetActive(true);

                properties[i].text = propertyVOList[i].effectString;
                propertyTitles[i].spriteName = propertyVOList[i].iconName;
            }            
        }
    }

    public DragonArmor Armor
    {
        get
        {
            return vo;
        }
    }

    /// <summary>
    /// The event body is this cell, which ArmorPack casts back to ArmorPackItem.
    /// </summary>
    private void Equip()
    {
        if (OnEquip != null)
        {
            OnEquip(this, new ListItem.ItemEventArgs(this));
        }
    }

    private void Sell()
    {
        if (OnSell != null)
        {
            OnSell(this, new ListItem.ItemEventArgs(this));
        }
    }
}
