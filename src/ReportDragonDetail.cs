/*
 * Shows one dragon's picture, its name with its level, and the life it has left on a slider.
 */
using UnityEngine;

public class ReportDragonDetail : MonoBehaviour
{
    [AutoBind] public LoadTexture texDragon;
    [AutoBind] public UILabel lblDragonName;
    [AutoBind] public UISlider sldLife;

    public void SetData(ArenaProxy.ArenaReportVO.DragonStatus dragon)
    {
        texDragon.spriteName = dragon.type.ToLower();
        lblDragonName.text = dragon.name + " " + PrivetorUtilities.DI18n.T("common.level-abbreviation") + dragon.level;
        // Float division gives the fraction of life left; for example, 30 of 120 gives 0.25.
        sldLife.sliderValue = (float)dragon.life / (float)dragon.maximum_life;
    }
}
