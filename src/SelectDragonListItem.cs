/*
 * Shows one dragon choice in the march dialog and decides whether that dragon may join a march of
 * the given type. Dragon_deployable needs level 8 or higher, a positive maximum life and life at
 * or above an injury threshold. It then allows PVP at once, rejects dragons that the AvA battle
 * lists as in use, and otherwise needs the dragon in the city or, for WALL_DEFENSE, on defense.
 * UpdateContent turns that verdict into an enabled checkbox with buff text, or a mask with red
 * text giving the reason.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class SelectDragonListItem : MonoBehaviour
{
    public UICheckbox checkBox;
    public LoadTexture image;
    public UILabel description;
    public UILabel buffDescription;
    public GreatDragon vo = null;
    public UISlicedSprite mask;

    void Start()
    {
        // With the parent as the radio root, sibling items act as one exclusive group.
        this.checkBox.radioButtonRoot = base.gameObject.transform.parent;
    }

    void Update()
    {

    }

    public bool Dragon_deployable(GreatDragon dragon, string marchType)
    {
        bool res = true;
        // The threshold falls one percent per level: maximum life 1000 at level 10 gives 900, so
        // life 850 is refused.
        double injuryProtected = dragon.maximum_life * (1.0f - 0.01f * (float)dragon.level);

        if (dragon.level >= 8 && dragon.maximum_life > 0 && (Convert.ToDouble(dragon.life) >= injuryProtected) && res == true)
        {

            if (MarchType.PVP == marchType)
            {
                return true;
            }
            var avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            // Clearing both flags on the shared dragon object makes UpdateContent show the
            // marching tip for a dragon that the battle is using.
            if (avaProxy.BattleDelegate.DragonsInUse.Contains(DragonConstants.DRAGON_IDS[dragon.type]))
            {
                dragon.is_in_city = false;
                dragon.is_in_defense = false;
                return false;
            }
            if (dragon.is_in_city)
                return true;
            // A dragon on wall defense may only go on a WALL_DEFENSE march.
            if (dragon.is_in_defense && marchType == MarchType.WALL_DEFENSE)
            {
                return true;
            }

            return false;
        }

        return false;
    }

    public void UpdateContent(GreatDragon dragon, string marchType)
    {
        vo = dragon;
        image.spriteName = vo.type.ToLower();
        description.text = vo.name;
        description.gameObject.SetActive(true);
        // The refused branch turns the text red, so each update first sets it back to black.
        buffDescription.color = Color.black;
        if (Dragon_deployable(vo, marchType))
        {
            checkBox.GetComponent<BoxCollider>().enabled = true;
            buffDescription.gameObject.SetActive(true);
            // On new servers DarkDragon and SilverDragon get other buff text, and this is checked
            // before the PVP and wall text.
            if (dragon.type == "DarkDragon" && ApplicationVO.IsNewServer())
            {
                buffDescription.text = DI18n.T("troops." + vo.type + ".buff-description-f");
            }
            else if (dragon.type == "SilverDragon" && ApplicationVO.IsNewServer())
            {
                buffDescription.text = DI18n.T("troops.silverdragon.buffdesc-f");
            }
            else if (MarchType.PVP == marchType || marchType == MarchType.WALL_DEFENSE)
            {
                buffDescription.text = DI18n.T("troops." + vo.type + ".info");
            }
            else
            {
                buffDescription.text = DI18n.T("troops." + vo.type + ".buff-description");
            }            
            mask.gameObject.SetActive(false);
        }
        else
        {
            mask.gameObject.SetActive(true);
            description.gameObject.SetActive(false);
            checkBox.GetComponent<BoxCollider>().enabled = false;
            buffDescription.color = Color.red;
            // Reasons are checked in order: low level, bad injury, marching, on the wall. Other
            // cases, such as zero maximum life, fall back to the low-level tip.
            if (vo.level < 8)
            {
                buffDescription.text = DI18n.T("dialogs.march.dragon.newtip");
            }
            else if (vo.IsInjuredBadly)
            {
                buffDescription.text = DI18n.T("dialogs.march.dragon-injured.tip");
            }
            else if (vo.is_in_city == false && vo.is_in_defense == false)
            {
                buffDescription.text = DI18n.T("dialogs.march.dragon-marching.tip");
            }
            else if (vo.is_in_city == false && vo.is_in_defense == true)
            {
                buffDescription.text = DI18n.T("dialogs.march.dragon-wall.tip");
            }
            else
            {
                buffDescription.text = DI18n.T("dialogs.march.dragon.newtip");
            }
        }
    }
}
