/*
 * Draws one dragon slot in an enemy lineup. Reset hides the dragon, level background and level
 * label but leaves the slot sprite. SetData shows them, using the lower-cased dragon type as the
 * sprite and the level as text, and Fighted recolours the slot.
 */
using UnityEngine;
using PrivetorUtilities;

public class DragonArenaFightListDragonItem : MonoBehaviour {

    [AutoBind]
    public LoadTexture texDragon;

    [AutoBind]
    public UITexture texDragonLvlBg;

    [AutoBind]
    public UISprite sprDragonSlot;

    [AutoBind]
    public UILabel lblDragonLvl;

    public Color texDragonLvlBgFightedColor;
    public Color sprDragonSlotFightedColor;
    public Color texDragonFightedColor;
    public Color lblDragonLvlColor;

    public void Reset()
    {
        texDragon.gameObject.SetActive(false);
        texDragonLvlBg.gameObject.SetActive(false);
        lblDragonLvl.gameObject.SetActive(false);
    }
    public void SetData(string dragonType, int dragonLevel)
    {
        texDragon.gameObject.SetActive(true);
        texDragonLvlBg.gameObject.SetActive(true);
        lblDragonLvl.gameObject.SetActive(true);

        texDragon.spriteName = dragonType.ToLower();

        lblDragonLvl.text = dragonLevel.ToString();
    }

    public bool Fighted
    {
        // True applies the four colours set on this component. False puts all four widgets back to
        // white, so the look can be flipped either way on a reused row.
        set
        {
            if (value)
            {
                texDragonLvlBg.color = texDragonLvlBgFightedColor;
                sprDragonSlot.color = sprDragonSlotFightedColor;
                texDragon.color = texDragonFightedColor;
                lblDragonLvl.color = lblDragonLvlColor;
            }
            else
            {
                texDragonLvlBg.color = sprDragonSlot.color = texDragon.color = lblDragonLvl.color = Color.white;
            }
        }
    }
}
