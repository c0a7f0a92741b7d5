/*
 * Fills formation slot widgets from a map of slot index to dragon name, lower-casing each name to
 * get its sprite name. SetDragons only touches listed slots. SetDragonsEx first hides every dragon
 * and level widget and gives each slot its empty sprite, then fills the listed slots, so unlisted
 * slots end up blank.
 */
using System.Collections.Generic;

public class DragonArenaConstants
{
    public static void SetDragons(LoadTexture[] texDragons, Dictionary<int, string> formation)
    {
        // Keys at or past the array length are skipped, and unlisted slots keep whatever sprite
        // they had.
        foreach (KeyValuePair<int, string> kvp in formation)
        {
            if (kvp.Key < texDragons.Length)
            {
                texDragons[kvp.Key].spriteName = kvp.Value.ToLower();
            }
        }
    }

    public static void SetDragonsEx(LoadTexture[] texDragons, LoadTexture[] texSlots, UITexture[] texLvs, UILabel[] lblLvs, Dictionary<int, string> formation)
    {
        foreach (LoadTexture dragon in texDragons)
        {
            dragon.gameObject.SetActive(false);
        }
        foreach (UITexture texLv in texLvs)
        {
            texLv.gameObject.SetActive(false);
        }

        for (int i = 0; i < texSlots.Length; ++i)
        {
            texSlots[i].spriteName = "formationslot" + i + "empty";
        }

        foreach (UILabel lblLv in lblLvs)
        {
            lblLv.gameObject.SetActive(false);
        }

        foreach (KeyValuePair<int, string> kvp in formation)
        {
            // Only texDragons' length is checked, so texSlots, texLvs and lblLvs must be at least
            // as long as it.
            if (kvp.Key < texDragons.Length)
            {
                int index = kvp.Key;
                string dragonName = kvp.Value.ToLower();
                int dragonLevel = DragonProxy.Instance.GetDragonLevel(kvp.Value);

                texDragons[index].spriteName = dragonName;
                texDragons[index].gameObject.SetActive(true);

                texSlots[index].spriteName = "formationslot" + index;

                texLvs[index].gameObject.SetActive(true);
                lblLvs[index].text = dragonLevel.ToString();
                lblLvs[index].gameObject.SetActive(true);
            }
        }
    }
}
